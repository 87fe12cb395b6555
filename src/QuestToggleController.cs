/*
 * Mirrors a Toggle onto a TabPanel: turning it on highlights the panel and turning it off lowers
 * it; the listener exists only once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class QuestToggleController : MonoBehaviour
{
    public TabPanel panel;
    public GameObject TutorialCharacterScenario;
    // Use this for initialization
    void Start()
    {
        var toggle = gameObject.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((bool value) =>
        {
            OnValueChanged(value);
        });
    }

    private void OnValueChanged(bool value)
    {
        // With no panel assigned, the tutorial check below is skipped too.
        if (!panel)
        {
            return;
        }
        if (value)
        {
            panel.Hilite();
        }
        else
        {
            panel.Lowlite();
        }

        // Checked on every change, on or off: the tutorial object is shown only for the panel
        // named CharQuestTab while the login manager's TutorialCharacterScenario is 0.
        if(panel.name == "CharQuestTab" && TutorialCharacterScenario != null && UserLoginManager.Instance.TutorialCharacterScenario == 0)
        {
            TutorialCharacterScenario.SetActive(true);
        }
    }
}
