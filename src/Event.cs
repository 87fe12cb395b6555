/*
 * Base type for timed novel events, plus the factory that builds them. Parse turns one JSON
 * command into a concrete subclass, resolving numeric indices against the supplied image, dialogue
 * and audio arrays, and sets its timestamp. While the event runs, Update accumulates elapsed time
 * and calls Complete once it exceeds duration. Many subclasses do their one-time setup while
 * currentTime is still 0, that is, on their first Update.
 */
using System.Collections.Generic;
using System;
using FullSerializer;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

[Serializable]
public class Event {

	/// <summary>
	/// Seconds accumulated by Update; stays exactly 0 until the first Update, which is what
	/// subclasses check to run their setup.
	/// </summary>
	protected float currentTime;
	/// <summary>
	/// Shared counter across all events; each constructor takes the next value, so ids follow
	/// construction order starting at 0.
	/// </summary>
	protected static int MAX_ID = 0;

	public int id;
	public float timestamp;
	public float duration;
	//indicates whether an event is active or not
	public bool active;
	public bool skip;

	public Event() {
		id = MAX_ID++;
	}

	/// <summary>
	/// Expects a JSON object with a cmd string and a numeric timestamp. Index fields are used
	/// directly into the arrays, so an out-of-range index throws. A cmd matching no case leaves evt
	/// null, so setting the timestamp at the end throws.
	/// </summary>
	public static Event Parse(fsData cmdData, NovelImage[] imgSrc, NovelDialogue[] dlgSrc, NovelAudio[] sfxSrc, ShakeBox[] shakeBox, DigitalNovelPlayer player, Text nameplate) {
		Event evt = null;
		var cmdMap = cmdData.AsDictionary;
		string cmd = cmdMap ["cmd"].AsString;
		// Rebuilt on every call; Dictionary.Add throws if two entries in shakeBox share a type.
		Dictionary<EShakeBox, Transform> SBoxM = new Dictionary<EShakeBox, Transform>();

		foreach(var s in shakeBox) {
			SBoxM.Add (s.type, s.box);
		}

		// Always 0 here, so the timestamp equals the command's own value.
		float globalTimestamp = 0;
		
		switch (cmd) {
		case "ShowImg": {
			var transition = cmdMap ["transition"].AsDictionary;
			int img = (int) cmdMap ["img"].AsInt64;
			int layer = (int)cmdMap ["layer"].AsInt64;
			string type = transition ["type"].AsString;
			float t = (float) transition ["duration"].AsDouble;
			var trans = new ShowImgEvent.Transition (type, t);
			evt = new ShowImgEvent (img, imgSrc[img], layer, trans);
		} break;
		case "HideImg": {
			int img = (int) cmdMap ["img"].AsInt64;
			evt = new HideImgEvent (imgSrc[img]);
		} break;
		case "MoveImg": {
			int img = (int) cmdMap ["img"].AsInt64;
			Vector2 pos = new Vector2((float)cmdMap ["x"].AsDouble, (float)cmdMap ["y"].AsDouble);
			float t = (float) cmdMap ["duration"].AsDouble;
			evt = new MoveImgEvent (img, imgSrc[img], pos, t);
		} break;
		case "ScaleImg": {
			int img = (int) cmdMap ["img"].AsInt64;
			Vector2 size = new Vector2((float)cmdMap ["w"].AsDouble, (float)cmdMap ["h"].AsDouble);
			float t = (float) cmdMap ["duration"].AsDouble;
			evt = new ScaleImgEvent (img, imgSrc[img], size, t);
		} break;
		case "ChangeImg": {
			// Source index comes from the id field, unlike the img field used by the other image
			// commands.
			int img = (int) cmdMap ["id"].AsInt64;
			int next = (int) cmdMap ["next"].AsInt64;
			evt = new ChangeImgEvent (imgSrc[img], imgSrc[next]);
		} break;
		case "ShowDlg": {
			int text = (int) cmdMap ["dlg"].AsInt64;
			// A negative snd means the dialogue has no voice clip, and the ternary below then
			// passes null.
			int snd = dlgSrc[text].snd;
			Color c = Color.white;
			try {//json color editing is actually annoyingly hard/long, so this works without problems
				var color = cmdMap ["color"].AsDictionary;
				float r = (float) color ["r"].AsDouble;
				float g = (float) color ["g"].AsDouble;
				float b = (float) color ["b"].AsDouble;
				c = new Color(r,g,b);
			} catch (Exception e) {
				UnityEngine.Debug.LogWarning ("No color provided for text " + dlgSrc[text] + ", using white. " + e);
			} finally { //this finally is just so the evt variable is set correctly
				// Runs whether or not reading the colour threw, so a missing or malformed color
				// still yields an event, in white.
				evt = new ShowDlgEvent (text, dlgSrc[text], c, player.logOrigin, nameplate, snd >= 0 ? sfxSrc[snd] : null);
			}
		} break;
		case "WaitClick": {
			evt = new WaitForClickEvent (player);
		} break;
		case "MoveUV": {
			int img = (int) cmdMap ["img"].AsInt64;
			NovelImage targetImg = imgSrc [img];
			float speedX = (float) cmdMap ["speedX"].AsDouble;
			float speedY = (float) cmdMap ["speedY"].AsDouble;
			evt = new MoveUVEvent (targetImg, new Vector2(speedX, speedY));
		} break;
		case "PlaySound": {
			int snd = (int) cmdMap ["id"].AsInt64;
			bool loop = cmdMap ["loop"].AsString == "on";
			float volume = (float) cmdMap ["volume"].AsDouble;
			NovelAudio sound = sfxSrc [snd];

			evt = new PlaySoundEvent (sound, loop, volume);
		} break;
		case "StopSound": {
			int snd = (int) cmdMap ["id"].AsInt64;
			NovelAudio sound = sfxSrc [snd];

			evt = new StopSoundEvent (sound);
		} break;
		case "ChangeVolume": {
			int snd = (int) cmdMap ["id"].AsInt64;
			NovelAudio sound = sfxSrc [snd];
			float vol = (float) cmdMap ["volume"].AsDouble;
			float t = (float) cmdMap ["duration"].AsDouble;

			evt = new FadeToEvent (sound, vol, t);
		} break;
		case "Shake": {
			float strength = (float) cmdMap ["strength"].AsDouble;
			List<fsData> ADSR = null;
			try {
				ADSR = cmdMap ["adsr"].AsList;
			} catch(Exception) {}
			Transform box = null;
			// Any value other than both, img or txt leaves box null.
			switch(cmdMap ["box"].AsString) {
			case "both": box = SBoxM [EShakeBox.MainContainer]; break;
			case "img": box = SBoxM [EShakeBox.Image]; break;
			case "txt": box = SBoxM [EShakeBox.Text]; break;
			}

			// A missing frequency stays 0, which ShakeEvent treats as keeping its default of 50.
			float frequency = 0f;
			try {
				frequency = (float) cmdMap ["frequency"].AsDouble;
			} catch(Exception) {}

			float t = (float) cmdMap ["duration"].AsDouble;
			evt = new ShakeEvent ((RectTransform) box, strength, t, frequency);
		} break;
		case "SetBgColor": {
			var color = cmdMap ["color"].AsDictionary;
			float r = (float) color ["r"].AsDouble;
			float g = (float) color ["g"].AsDouble;
			float b = (float) color ["b"].AsDouble;
			Color c = new Color(r,g,b);
			float t = (float) cmdMap ["duration"].AsDouble;
			evt = new SetBGColorEvent (c, t);
		} break;
		case "Fade": {
			float alpha = (float) cmdMap ["alpha"].AsDouble;
			float t = (float) cmdMap ["duration"].AsDouble;
			GameObject target = null;
			// img may be an integer image index or the string txtbox, which fades the Text shake
			// box; anything else leaves target null.
			if(cmdMap ["img"].Type == fsDataType.Int64) {
				target = imgSrc [(int)cmdMap ["img"].AsInt64].gameObject;
			}else if(cmdMap ["img"].Type == fsDataType.String && cmdMap ["img"].AsString == "txtbox") {
				target = SBoxM [EShakeBox.Text].gameObject;
			}
			evt = new FadeEvent (target, alpha, t);
		} break;
		case "ButtonsIn": {
			evt = new ButtonsEvent (player, true);
		} break;
		case "ButtonsOut": {
			evt = new ButtonsEvent (player, false);
		} break;
		case "Marker": {
			evt = new MarkerEvent ();
		} break;
		}
		evt.timestamp = globalTimestamp + (float) cmdMap["timestamp"].AsDouble;
		return evt;
	}

	/// <summary>
	/// The comparison is strict: with duration 2 and steps of 1, currentTime is 2 after two
	/// updates, and Complete runs on the third. Duration 0 completes on the first update with a
	/// positive deltaTime, and nothing here stops Complete from being called again on later
	/// updates.
	/// </summary>
	public virtual void Update(float deltaTime) {
		currentTime += deltaTime;
		if (currentTime > duration) {
			Complete ();
		}
	}

	/// <summary>
	/// Only clears active; overrides do their own cleanup and usually call this last.
	/// </summary>
	public virtual void Complete() {
		active = false;
	}

	[Serializable]
	public enum EShakeBox {
		MainContainer, Image, Text
	}

	[Serializable]
	public class ShakeBox {
		public EShakeBox type;
		public Transform box;
	}
}
