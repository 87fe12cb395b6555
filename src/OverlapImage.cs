/*
 * Shows or hides the two stacked images of one count slot: the back image marks a usable slot and
 * the front image marks a filled one.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlapImage : MonoBehaviour {

	/// <summary>
	/// 重ね上限用image
	/// </summary>
	public Image backImage;

	/// <summary>
	/// 重ね数を表示するimage
	/// </summary>
	public Image frontImage;

	public void SetBackImage(bool isOn)
	{
		backImage.gameObject.SetActive(isOn);
	}

	public void SetFrontImage(bool isOn)
	{
		frontImage.gameObject.SetActive(isOn);
	}
}
