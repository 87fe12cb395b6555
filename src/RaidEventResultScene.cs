/*
 * Scene wrapper for the raid result screen. RequestScene casts the incoming data to the result
 * model and starts its status refresh, and Load passes the data on to the controller.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using AssetBundles;
using Audio;

public class RaidEventResultScene : UIScene
{
	#region template methods
	public RaidEventResultController controller;
	#endregion

	public override void Load (IModel data)
	{
		controller.Dispatch ((RaidEventResultModel)data);
	}

	public override void RequestScene (IModel data)
	{
		model = (RaidEventResultModel)data;

		UISceneManager.Instance.StartCoroutine (model.ApiRequest (OnLoadComplete));
	}
}
