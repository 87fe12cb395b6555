/*
 * Holds the list, set in the inspector, that pairs each ParamType with the label ParamChanger
 * shows for it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボタンの画像となるクラス.
/// </summary>
public class ParamChangerImage : MonoBehaviour {
	[Serializable]
	public class Data{
		public ParamChanger.ParamType type;
		public string text;
	}

	public List<Data> data = new List<Data>();
}
