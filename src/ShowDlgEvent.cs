/*
 * Types out one dialogue line. The first update hides sibling dialogue texts, sets the speaker,
 * plays any voice clip and logs the line. Each later update reveals more letters until the whole
 * text is shown. Duration is infinite, so it ends only through Complete or, when fast-forwarding,
 * by dropping duration to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowDlgEvent : Event {
	public NovelDialogue targetText;
	Text text;
	Color color;
	string dlgText;
	NovelAudio snd;
	public float letterInterval = 0.05f; //time between different letters appearing
	bool first = true;
	int dialogueID;
	NovelLog log;//for the message log
	Text speakerText;
	public bool skipped; //this is set to true if the text is skipped

	public ShowDlgEvent(int dlgID, NovelDialogue text, Color c, NovelLog log, Text speakerText, NovelAudio snd) : base() {
		dialogueID = dlgID;
		targetText = text;
		this.text = targetText.GetComponent<Text>();
		this.text.color = color = c;
		dlgText = text.text;
		duration = Mathf.Infinity;
		this.log = log;
		this.speakerText = speakerText;
		this.snd = snd;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			// Every other NovelDialogue under the same parent is made transparent, so only this
			// line is visible.
			var others = targetText.transform.parent.gameObject.GetComponentsInChildren<NovelDialogue> ();
			foreach (var o in others) {
				if (o != targetText) {
					o.gameObject.GetComponent<Text> ().color = Color.clear;
				}
			}

			targetText.GetComponent<Text> ().color = color;
			speakerText.text = targetText.speaker;
			speakerText.color = color;

			if (snd != null) {
				snd.Play (1);
				DigitalNovelPlayer.Instance.CurrentDialogueAudio = snd;
			}else {
				DigitalNovelPlayer.Instance.CurrentDialogueAudio = null;
			}
			log.Add (targetText);
		}
		if (skipped) {
			// Setting duration to 0 lets the base.Update below complete the event in this same
			// call.
			if (DigitalNovelPlayer.Instance.fastforwarding) {
				duration = 0;
			} else if (first) {
				DigitalNovelPlayer.Instance.DlgFullyShown ();
				first = false;
			}
			text.text = dlgText;
		} else {
			// currentTime is read before this update's delta is added: at 0 one letter shows, and
			// at 0.12 floor(2.4)+1 gives three. An empty text gives 0 and is marked shown at once.
			int l = Mathf.Min (Mathf.FloorToInt (currentTime / letterInterval) + 1, dlgText.Length);
			text.text = dlgText.Substring (0, l);
			if (l == dlgText.Length) {
				skipped = true;
			}
		}
		base.Update(deltaTime);
	}

	/// <summary>
	/// Stops the voice clip, hides the text and nameplate, and tells the player the dialogue is
	/// done.
	/// </summary>
	public override void Complete() {
		if (snd != null) {
			snd.Stop ();
		}
		text.color = Color.clear;
		speakerText.color = Color.clear;

		DigitalNovelPlayer.Instance.DlgCompleted ();
		base.Complete ();
	}
}
