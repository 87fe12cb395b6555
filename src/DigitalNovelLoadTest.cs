/*
 * Load passes the input field's text to the novel player's Load and sets the player active once
 * OnLoad fires. Any exception thrown there has its message shown in errorText. RestartScene
 * reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DigitalNovelLoadTest : MonoBehaviour {
	public DigitalNovelPlayer dnp;
	public InputField text;
	public Text errorText;

	public void Load() {
		try {
			Debug.Log (text.text);
			dnp.OnLoad.RemoveListener(ActivatePlayer);
			dnp.OnLoad.AddListener(ActivatePlayer);
			dnp.Load (text.text);
		} catch (System.Exception e) {
			errorText.text = e.Message;
			Debug.LogError (e);
		}
	}

	private void ActivatePlayer() {
		dnp.active = true;
	}

	public void RestartScene() {
		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
