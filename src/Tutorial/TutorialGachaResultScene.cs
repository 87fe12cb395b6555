/*
 * Tutorial result scene: Load casts its data to GachaResultListModel and hands it to the
 * controller's Dispatch.
 */
namespace Tutorial
{
	using UnityEngine;

	public class TutorialGachaResultScene : TutorialUIScene 
	{
		public TutorialGachaResultController controller;
		
		/// <summary>
		/// データ設定
		/// </summary>
		public override void Load( IModel data )
		{
			controller.Dispatch( (GachaResultListModel)data );
		}
		
	}
}
