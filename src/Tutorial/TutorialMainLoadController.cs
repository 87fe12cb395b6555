/*
 * Runs the load that ends the tutorial and hands control to the main game. MainStart either queues
 * a user-login request through the API manager or, when the model carries an error code, goes
 * straight to loading. A successful login passes the returned data to the login-bonus and
 * game-info managers before loading begins. Loading then chains three coroutines on the asset
 * bundle manager: LoadingProcess tracks the additive Loading scene and tears down tutorial state,
 * Process waits for the main scene and its UI, and SceneChange unloads Loading and fades in. The
 * shared err flag makes SceneChange skip the transition to the Download scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;

namespace Tutorial
{
		public class TutorialMainLoadController : Controller<BattleLoadModel>
		{
				/// <summary>
				/// Response of the login call, read only in CompleteUserLogin, which passes it to
				/// the login-bonus and game-info managers.
				/// </summary>
				private Dictionary<string, object> login_data;
				/// <summary>
				/// Reset to 0 by MainStart and then driven by LoadingProcess from the bundle
				/// manager's scene-load progress.
				/// </summary>
				public Slider bar;
				private BattleLoadModel model;
				public bool load_once;
				[System.Serializable]
				public class OnProcessEvent : UnityEngine.Events.UnityEvent<float>
				{
				}

				/// <summary>
				/// Raised once per frame of LoadingProcess with the raw progress value, before
				/// values above 0.89 are shown as full.
				/// </summary>
				public OnProcessEvent OnProcess;
				public UnityEngine.Events.UnityEvent OnNavigate;
				/// <summary>
				/// Index returned by CallStack for the login request, -1 until MainStart queues it;
				/// CompleteUserLogin uses it to look up this request's error code and data.
				/// </summary>
				int load_userlogin = -1;
				/// <summary>
				/// When true, SceneChange neither transitions to the Download scene nor waits for
				/// that transition; set by MainStart for an error model and by both popup buttons.
				/// </summary>
				public bool err;

				public override void Dispatch (BattleLoadModel data)
				{
				}

				public void MainStart (BattleLoadModel data)
				{
						model = data;
						bar.value = 0;
						// A null model counts as no error, so login goes ahead; for example
						// model.err == 3 takes the else branch and loads without logging in.
						if (model == null || model.err == 0) {
								UserLoginManager.Instance.TutorialEnd = 1;
								Dictionary<string,string> param;
								int user_id = UserLoginManager.Instance.UserId;
								string uuid = UserLoginManager.Instance.UUid;
								QuavoVio.APIManager.Instance.init (false);
								param = AW_API_PostCreate.PostCreate.PostUserCommon (user_id, uuid);
								// CallStack only queues the request; CallRun sends it and calls
								// CompleteUserLogin when it finishes.
								load_userlogin = QuavoVio.APIManager.Instance.CallStack (QuavoVio.APIDefine.API_IDS.USER_LOGIN, param);
								QuavoVio.APIManager.Instance.CallRun (CompleteUserLogin);
						} else {
								err = true;
								// On this path the login-bonus and game-info managers are not
								// initialized, because the login call is never made.
								AssetBundles.AssetBundleManager.Instance.LoadScene ("Loading", "Loading", UnityEngine.SceneManagement.LoadSceneMode.Additive);
								AssetBundles.AssetBundleManager.Instance.StartCoroutine (LoadingProcess ());
						}
				}

				private void CompleteUserLogin ()
				{
						// isErr returns 0 on success; code 99 goes to the maintenance popup and
						// any other nonzero code to the generic error popup.
						if (QuavoVio.APIManager.Instance.isErr (load_userlogin) != 0) {
								if (QuavoVio.APIManager.Instance.isErr (load_userlogin) == 99) {
										Maintenance ();
								} else {
										Error (QuavoVio.APIManager.Instance.isErr (load_userlogin));
								}
						} else {
								login_data = QuavoVio.APIManager.Instance.getData (load_userlogin);
								AW_LoginBonusManager.LoginBonusManager.Instance.init (login_data);
								AW_GameInfoManager.GameInfoManager.Instance.init (login_data);
								// The Loading scene is added additively, so the Tutorial scene
								// stays loaded until LoadingProcess unloads it.
								AssetBundles.AssetBundleManager.Instance.LoadScene ("Loading", "Loading", UnityEngine.SceneManagement.LoadSceneMode.Additive);
								AssetBundles.AssetBundleManager.Instance.StartCoroutine (LoadingProcess ());
						}
				}

				private IEnumerator LoadingProcess ()
				{
						while (!AssetBundles.AssetBundleManager.Instance.SceneLoadDone) {
								bar.value = AssetBundles.AssetBundleManager.Instance.SceneLoadProgress;
								OnProcess.Invoke (bar.value);
								// For example, a reported progress of 0.9 shows as a full bar,
								// though the next frame overwrites it with the reported value
								// again.
								if (bar.value > 0.89f) {
										bar.value = 1;
								}
								yield return new WaitForEndOfFrame ();
						}
						// Unity Tutorial Resource clear.
						TutorialUISceneManager.Instance.Destroy ();
						// Tutorial managers are torn down only after Loading has finished, so the
						// loading screen covers the teardown.
						TutorialBootManager.Instance.Destroy ();
						UnityEngine.SceneManagement.SceneManager.UnloadScene ("Tutorial");

						// Resources
						AssetBundles.AssetBundleManager.Instance.CleanCache ();
						// KillAll(true) completes running tweens before killing them, so their end
						// states are applied before assets are unloaded.
						DG.Tweening.DOTween.KillAll (true);
						Resources.UnloadUnusedAssets ();
						GameSceneManager.Instance.OnFadeOut (false, GameSceneManager.FadeColor.Black, 0, null);
						GameSceneManager.Instance.CheckAndApplyScene ();
						// Next Scene Load.
						AssetBundles.AssetBundleManager.Instance.LoadScene ("main", "main", UnityEngine.SceneManagement.LoadSceneMode.Single);
						// Running the coroutine on the bundle manager ties it to that object
						// rather than to this controller, which belongs to the tutorial UI being
						// torn down.
						AssetBundles.AssetBundleManager.Instance.StartCoroutine (Process ());
				}

				private IEnumerator Process ()
				{
						while (!AssetBundles.AssetBundleManager.Instance.SceneLoadDone) {
								yield return new WaitForEndOfFrame ();
						}
						// Waits one frame at a time until the main scene's UI scene manager has
						// registered at least one current scene.
						while (UISceneManager.Instance.currentScenes.Count == 0) {
								yield return null;
						}
						// EndConnectRecov in SceneChange closes this on both the normal and the
						// error path.
						UISceneManager.Instance.StartConnectRecov (1);
						AssetBundles.AssetBundleManager.Instance.StartCoroutine (SceneChange ());
				}

				private IEnumerator SceneChange ()
				{
						bool next = false;
						if (!err) {
								// The listener is added before Transition is called, so the end
								// event cannot be missed; it removes every listener on the event,
								// not just itself.
								UISceneManager.Instance.OnTransitionEnd.AddListener ((UIScene s) => {
										UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners ();
										UISceneManager.Instance.EndConnectRecov ();
										next = true;
								});
						}
						UnityEngine.SceneManagement.SceneManager.UnloadScene ("Loading");
						AssetBundles.AssetBundleManager.Instance.CleanCache ();
						DG.Tweening.DOTween.KillAll (true);
						Resources.UnloadUnusedAssets ();
						if (!err) {
								UISceneManager.Instance.Transition (UIScene.Id.Download, null, true);
								// Spins one frame at a time until the transition-end listener sets
								// next.
								while (!next) {
										yield return null;
								}
								GameSceneManager.Instance.CheckAndApplyScene ();
								GameSceneManager.Instance.OnFadeIn (true, GameSceneManager.FadeColor.Black, 0.5f, null);
						} else {
								// With no transition to wait for, connect recovery is closed right
								// away.
								UISceneManager.Instance.EndConnectRecov ();
								GameSceneManager.Instance.CheckAndApplyScene ();
								GameSceneManager.Instance.OnFadeIn (true, GameSceneManager.FadeColor.Black, 0.5f, null);
						}
				}

				public void Error (int e)
				{
						var sceneManagerInstance = TutorialUISceneManager.Instance;
						var scene = TutorialUIScene.Id.ErrorPopup;
						int title_label = (int)PopupModel.TitleLabel.DEFINE;
						// The error code is used as an index into CONNECT_ERROR_STRING and also
						// formatted into the text, so it must fall within that table.
						string msg = string.Format (AW_GameDefine.GameDefine.CONNECT_ERROR_STRING [e], e);
						// OK sets err and still loads the main scene, so the player gets past the
						// failed login without the Download transition.
						var buttonCallbacks = new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
										{
												PopupModel.ComponentLabel.OkBt,
												(PopupController controller, PopupModel.Payload payload) => {
														err = true;
														AssetBundles.AssetBundleManager.Instance.LoadScene ("Loading", "Loading", UnityEngine.SceneManagement.LoadSceneMode.Additive);
														AssetBundles.AssetBundleManager.Instance.StartCoroutine (LoadingProcess ());
												}
										}
								};
						MaintenancePopupModel m = new MaintenancePopupModel (
								                          (PopupModel.TitleLabel)title_label,
								                          msg,
								                          buttonCallbacks);
						sceneManagerInstance.LocalTransition (scene, (IModel)m, true);
				}

				public void Maintenance ()
				{
						var sceneManagerInstance = TutorialUISceneManager.Instance;
						var scene = TutorialUIScene.Id.MaintenancePopup;
						int title_label = (int)PopupModel.TitleLabel.MAINTENANCE;
						// Unlike Error, the text comes straight from the API manager's maintenance
						// message.
						string msg = QuavoVio.APIManager.Instance.MaintenanceMsg;
						var buttonCallbacks = new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
										{
												PopupModel.ComponentLabel.CloseBt,
												(PopupController controller, PopupModel.Payload payload) => {
														// Same continuation as the Error popup's OK button:
														// mark err and load on.
														err = true;
														AssetBundles.AssetBundleManager.Instance.LoadScene ("Loading", "Loading", UnityEngine.SceneManagement.LoadSceneMode.Additive);
														AssetBundles.AssetBundleManager.Instance.StartCoroutine (LoadingProcess ());
												}
										}
								};
						MaintenancePopupModel m = new MaintenancePopupModel (
								                          (PopupModel.TitleLabel)title_label,
								                          msg,
								                          buttonCallbacks);
						sceneManagerInstance.LocalTransition (scene, (IModel)m, true);
				}
		}
}
