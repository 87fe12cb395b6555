using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the model's transfer ID and password into two serialized labels and keeps a reference to
/// the model it was given.
/// </summary>
public class TakeoverSettingFinishView : MonoBehaviour
{
	TakeoverSettingModel data_;
	[SerializeField] Text takeover_id;
	[SerializeField] Text takeover_pass;

	public TakeoverSettingFinishView()
	{
	}

	public void Display(TakeoverSettingModel data)
	{
		data_ = data;
		takeover_id.text = data.takeoverId;
		takeover_pass.text = data.takeoverPassword;
	}
}
