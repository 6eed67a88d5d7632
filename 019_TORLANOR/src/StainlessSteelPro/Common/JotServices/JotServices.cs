// StatusDialog imports this namespace of the add-in; none of its types came with the part and none is used.
namespace TORLANOR.StainlessSteelPro.Common.JotServices
{
}
