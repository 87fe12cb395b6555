/*
 * Button handlers for a sort popup: OK does nothing, and Cancel steps the scene manager back one
 * scene.
 */
namespace UI.Panels.PresentBox
{
    using UnityEngine;

    public class PresentSortPopupButton : MonoBehaviour
    {
        public void OnClickButtonOk()
        {
        }
        public void OnClickButtonCancel()
        {
            UISceneManager.Instance.Back(true);
        }
    }
}
