/*
 * Button handlers for one-time tutorial hints. Each plays the OK sound, destroys the hint object
 * it is attached to, and sets its own tutorial flag on the login manager to 1. Unity defers
 * Destroy to the end of the frame, so the flag assignment after it still runs. To add a hint, give
 * its handler its own flag in the same three steps.
 */
using UnityEngine;

public class TutorialButtonClick : MonoBehaviour {

	public void OnClickTutorialCharacterUpgrade()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialCharacterUpgrade = 1;
	}

	public void OnClickTutorialCharacterPushLimit()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialCharacterPushLimit = 1;
	}

	public void OnClickTutorialAddArmorFusion()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialAddArmorFusion = 1;
	}

	public void OnClickTutorialAddArmorUpgrade()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialAddArmorUpgrade = 1;
	}

	public void OnClickTutorialCharacterCustomize()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialCharacterCustomize = 1;
	}

	public void OnClickTutorialCharacterScenario()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		Destroy(this.gameObject);
		UserLoginManager.Instance.TutorialCharacterScenario = 1;
	}
}
