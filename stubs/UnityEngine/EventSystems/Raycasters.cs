// Stand-in for Unity's raycasters (BaseRaycaster, UnityEngine.UI.GraphicRaycaster): components that mark
// a canvas as touchable; the stand-in has no geometry to cast against.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : EventSystems.BaseRaycaster
    {
    }
}
