// Namespaces the summary's files import and no part holds (MultiLogStatistics uses no type of it).
namespace MSDataViewer.Annotations { }
