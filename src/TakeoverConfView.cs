/*
 * Shows the model's transfer ID in a single label on the confirm screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeoverConfView : MonoBehaviour
{
	public Text takeoverId;

	public TakeoverConfView()
	{
	}

	public void Display(TakeoverModel data)
	{
		takeoverId.text = data.takeoverId;
	}
}
