/*
 * Tutorial loading screen: each enable shows a random tip from a JSON text asset and hides the
 * tutorial top and navigation bars, and Load passes the battle-load model to the controller's
 * MainStart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FullSerializer;
namespace Tutorial
{
		public class TutorialUISceneMainLoad : TutorialUIScene
		{
				public BattleLoadModel model;
				public TutorialMainLoadController controller;
				/// <summary>
				/// Parsed from Tips once and cached; InitTips returns early after that.
				/// </summary>
				string[] tips;
				public TextAsset Tips;
				public Text TipsText;

				public override void Load (IModel data)
				{
						model = (BattleLoadModel)data;
						controller.MainStart (model);
				}

				private void OnEnable ()
				{
						InitTips ();
						ShowRandomTip ();
						Transform TopBar_t = transform.parent.transform.Find ("Tutorial Top bar");
						if (TopBar_t != null) {
								var bar = TopBar_t.gameObject;
								if (bar != null) {
										bar.SetActive (false);
								}
						}
						Transform NavigationBar_t = transform.parent.transform.Find ("Tutorial Navigation bar");
						if (NavigationBar_t != null) {
								var bar = NavigationBar_t.gameObject;
								if (bar != null) {
										bar.SetActive (false);
								}
						}
				}

				private void ShowRandomTip ()
				{
						// Random.Range with int bounds excludes the upper bound, giving an index
						// from 0 to Length − 1; at least one tip is needed.
						TipsText.text = GameUtils.NormalizeCarriageReturns (tips [Random.Range (0, tips.Length)]);
				}

				private void InitTips ()
				{
						if (tips != null) {
								return;
						}
						// Expects a JSON object whose "tips" member is a list of strings.
						fsData fsData = fsJsonParser.Parse (Tips.text);
						List<string> temp = new List<string> ();
						foreach (fsData rawTip in fsData.AsDictionary ["tips"].AsList) {
								temp.Add (rawTip.AsString);
						}
						this.tips = temp.ToArray ();
				}
		}
}
