/*
 * Mirrors the shared debug log into a scrolling list of Text rows, which are refreshed through the
 * log's callback while this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MelnoZa
{
	public class DebugLogField : MonoBehaviour
	{
		[SerializeField]
		public Text logText = null;
		[SerializeField]
		public Scrollbar scrollbar = null;
		[SerializeField]
		public ScrollRect scrollRect = null;
		[SerializeField]
		public RectTransform field = null;

		List<Text> textList = new List<Text>();

		void Awake()
		{
			// Clones copy the template's inactive state, and Apply activates a row only once it
			// holds an entry.
			logText.gameObject.SetActive(false);
			for(int i = 0; i < DebugLogTBC.Instance.Max(); i++)
			{
				Text obj = Instantiate(logText);
				obj.transform.SetParent(field.transform, false);
				obj.text = string.Empty;
				textList.Add(obj);
			}
		}

		void OnEnable()
		{
			DebugLogTBC.Instance.SetApplyCallback(Apply);
			Apply();
		}

		void OnDisable()
		{
			DebugLogTBC.Instance.SetApplyCallback(null);
		}

		public void Apply()
		{
			for(int i = 0; i < DebugLogTBC.Instance.Size(); i++)
			{
				textList[i].gameObject.SetActive(true);
				textList[i].text = DebugLogTBC.Instance.GetString(i);
			}

			// Scrolling waits one frame so the new text is in place first; 0 is the bottom of a
			// vertical ScrollRect.
			StartCoroutine(NormalizePosition());
		}

		System.Collections.IEnumerator NormalizePosition()
		{
			yield return null;
			scrollRect.verticalNormalizedPosition = 0f;
		}
	}
}
