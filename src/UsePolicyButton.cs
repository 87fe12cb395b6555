/*
 * Opens the use policy popup, whose close button goes back.
 */
using System.Collections.Generic;
using UnityEngine;

public class UsePolicyButton : MonoBehaviour {

	public void OnTransitionPolicy()
	{

		// 残ったリスナーの除去
		UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners ();

		// Because every OnTransitionEnd listener was just dropped, a MenuNavigateTo.Transition
		// still waiting for a back transition will not run.
		UISceneManager.Instance.LocalTransition (UIScene.Id.PopupUsePolicy,
			new PopupModel (PopupModel.TitleLabel.UsePolicy, string.Empty, " ",
				new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>()
				{
					{PopupModel.ComponentLabel.CloseBt,
						(controller, payload) => {UISceneManager.Instance.Back (true);}
					}
				}
			), true);
	}

}
