/// <summary>
/// Menu NavigateTo Component. Must be attached to any button with a navigation scene. Handles HUD button highlights.
/// </summary>
public class MenuNavigateTo : NavigateTo
{
	public void OnClick ()
	{
		// Transition is subscribed before Back so that it runs when the back transition finishes.
		// It unsubscribes itself first, so it fires once per click.
		UISceneManager.Instance.OnTransitionEnd.AddListener (Transition);
		UISceneManager.Instance.Back (true);
	}

	public void Transition (UIScene uiScene)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (Transition);
		// If the target scene is already on top, stop here instead of navigating to it again.
		if (UISceneManager.Instance.currentScenes.Count > 0) {
			UIScene.Id id = UISceneManager.Instance.currentScenes.Peek ();
			if (scene == id) {
				return;
			}
		}

		// Takeover opens as a popup whose OK and Cancel both just go back; any other scene goes
		// through NavigateTo's Navigate.
		if (this.scene == UIScene.Id.Takeover) {
			// チェックポイント記録
			UISceneManager.Instance.SetCheckpoint ();

			// 引き継ぎ診断
			UISceneManager.Instance.Transition (
				UIScene.Id.Takeover,
				new TakeoverModel (PopupModel.TitleLabel.Takeover, string.Empty, string.Empty,
					new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> () {
						{ 
							PopupModel.ComponentLabel.OkBt,
							(controller1, payload1) => {
								UISceneManager.Instance.Back (true);
							}
						}, 
						{ 
							PopupModel.ComponentLabel.CancelBt,
							(controller1, payload1) => {
								UISceneManager.Instance.Back (true);
							}
						}
					}
				)
			);
		} else {
			Navigate ();
		}
	}
}
