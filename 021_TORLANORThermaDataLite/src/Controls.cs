namespace TORLANOR.ThermaDataLite.Controls
{
}
