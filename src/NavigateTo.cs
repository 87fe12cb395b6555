using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// NavigateTo Component: sits on a footer toggle (or a button) and moves the UI to its scene. A footer
/// toggle that is switched on by a tap navigates (FootterNavigateTo.ToggleNavigate hands on here); a
/// script can switch the footer highlight to this toggle and move to any scene of its tab with
/// ToggleNavigateSwitchToggleFromScript.
/// </summary>
public class NavigateTo : MonoBehaviour
{
    public UIScene.Id scene;
    public string option = string.Empty;

    // Set while a script switches the toggle on, so that the switch itself does not navigate.
    private bool switchingFromScript = false;

    public void Navigate()
    {
        UISceneManager.Instance.Transition(scene, null, true, option);
    }

    /// <summary>Navigates when this footer toggle has just been switched on by the player.</summary>
    public void ToggleNavigate()
    {
        Toggle toggle = GetComponent<Toggle>();
        if (switchingFromScript || (toggle != null && !toggle.isOn))
        {
            return;
        }
        Navigate();
    }

    /// <summary>Whether a tap on this toggle moves to another scene (not the one on top now).</summary>
    public bool IsToggleNavigateButton()
    {
        UISceneManager manager = UISceneManager.Instance;
        return manager == null || manager.currentScenes.Count == 0 || manager.currentScenes.Peek() != scene;
    }

    /// <summary>
    /// Moves to the scene with the data and option; with switchToggle the footer highlight moves to this
    /// toggle first. A shop navigation sets a checkpoint, so that leaving the shop comes back to the
    /// screen it was called from; clearCheckpoint drops an older checkpoint first.
    /// </summary>
    public void ToggleNavigateSwitchToggleFromScript(UIScene.Id id, IModel data = null, bool switchToggle = true, string option = "", bool isShopNavigate = false, bool clearCheckpoint = false)
    {
        Toggle toggle = GetComponent<Toggle>();
        if (switchToggle && toggle != null && !toggle.isOn)
        {
            switchingFromScript = true;
            toggle.isOn = true;
            switchingFromScript = false;
        }
        if (clearCheckpoint)
        {
            UISceneManager.Instance.ClearCheckpoint();
        }
        if (isShopNavigate)
        {
            UISceneManager.Instance.SetCheckpoint();
        }
        UISceneManager.Instance.Transition(id, data, true, option);
    }
}
