/*
 * Scene wrapper: Load casts the passed IModel to TakeoverModel for the controller, and
 * RequestScene completes loading at once without requests.
 */
using UnityEngine;

using Audio;

/// <summary>
/// 引継ぎシーン
/// </summary>
public class TakeoverScene : UIScene
{
    public TakeoverController controller;

    /// <summary>
    /// シーンが読み込まれた
    /// </summary>
    public override void Load(IModel data)
    {
        controller.Dispatch((TakeoverModel)data);
    }
	
	public override void RequestScene(IModel data)
    {
		TakeoverModel tmpData = new TakeoverModel(null);
		
        OnLoadComplete();
    }
}
