// The layer group a Kit.UI panel belongs to (IPanel.SetLayerGroup / GetLayerGroup). The callers name
// no group, so none is listed here.
namespace Kit.UI
{
    public enum LayerGroup
    {
    }
}
