/*
 * Close-button handler that steps the scene manager back one scene.
 */
using UnityEngine;

public class PopupUsePolicyButtonController : MonoBehaviour
{
    public void OnClickCloseButton()
    {
        UISceneManager.Instance.Back(true);
    }
}
