/*
 * Reward screen view for IView; its Display method has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegionEventRewardView : MonoBehaviour, IView<LegionEventRewardModel>
{
	public void Display(LegionEventRewardModel d)
	{
	}
}
