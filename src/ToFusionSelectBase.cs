/*
 * Holds the fusion model and opens the base-card selection scene in single-selection mode.
 */
using UnityEngine;

public class ToFusionSelectBase : MonoBehaviour 
{
	public Model fusion;
	public void SingleSelectionCard()
	{
		(fusion as FusionModel).isAllowMultipleSelection = false;
		UISceneManager.Instance.LocalTransition(UIScene.Id.FusionSelectBase, fusion, true, string.Empty);
	}

	public void MultipleCardSelection()
	{
	}
}
