using UnityEngine;
using UnityEngine.UI;

public class NovelDbgTime : MonoBehaviour {
	private Text text;

	public DigitalNovelPlayer novelPlayer;

	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		text.text = novelPlayer.CurrentTime.ToString ("F2");
	}
}
