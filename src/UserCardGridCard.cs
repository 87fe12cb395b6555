/*
 * Grid card for one user character card. Display loads the portrait sprite asynchronously and sets
 * the main or sub marker. The other helpers toggle the parameter label, the number badge and the
 * selection frame. ShowCardDetails saves a checkpoint and then opens the details screen with the
 * card's model. The marker and badge setters do nothing for objects that are not assigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using AssetBundles;

public class UserCardGridCard : GridCardBase<MainCharSelectionModel> 
{
	[SerializeField] protected GameObject num;
	[SerializeField] protected GameObject sub;
	[SerializeField] protected GameObject main;

	public enum DispType
	{
		None = 0,
		Main,
		Sub,
	};

	public void Display( int card_id, DispType flg)
	{
		// 画像読み込み
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		loader.parentName = Utility.GetBundlePath( Utility.PathList.CARD_PATH );
		loader.childrenName = PortraitPath( card_id );

		loader.LoadCompCallbackSprite = delegate(Sprite asset) {
			// A null or destroyed sprite leaves the previous portrait in place instead of clearing
			// it.
			if( asset )
			{
				Portrait.sprite = asset;
			}
		};
		
		AssetBundleManager.Instance.LoadAssetStorage( loader );

		// メイン・サブ・どちらでもない
		switch( flg )
		{
		case DispType.Main :
			SetMain();
			break;
		case DispType.Sub :
			SetSub();
			break;
		// None, or any value outside the enum, hides both markers.
		default :
			UnSetMainSub();
			break;
		}
	}

	public void SetParamText( string valueText )
	{
		paramText.text = valueText;
		// An empty string hides the whole parameter object, and any other text shows it.
		if ( valueText == string.Empty ) {
			paramObj.gameObject.SetActive( false );
		} else {
			paramObj.gameObject.SetActive( true );
		}
	}

	public string PortraitPath ( int card_id )
	{
		return CardPaths.WholeCard( card_id );
	}

	private void SetMain()
	{
		if( main != null )  main.SetActive( true );
		if( sub != null )   sub.SetActive( false );
	}

	private void SetSub()
	{
		if( main != null )  main.SetActive( false );
		if( sub != null )   sub.SetActive( true );
	}

	private void UnSetMainSub()
	{
		if( main != null )  main.SetActive( false );
		if( sub != null )   sub.SetActive( false );
	}

	public void SetNum( int i )
	{
		// 数字描画不要
		if(num == null)
		{
			return;
		}
		// The badge must be activated first, because GetComponentInChildren skips inactive objects
		// by default.
		num.SetActive(true);
		// The number is written into the first Text found under the badge.
		num.GetComponentInChildren<Text>().text = i.ToString();
	}

	public void UnsetNum()
	{
		// 数字が登録されていることだけ確認
		if(num == null)
		{
			return;
		}

		num.SetActive(false);
	}

	public void ResetGrayTop()
	{
		// 選択中前景固定解除
		if( SelectFrame != null )
		{
			// The frame is optional, but Trigger is used without a null check.
			SelectFrame.gameObject.SetActive(false);
		}
		// タッチ操作有効化
		Trigger.interactable = true;
	}

	public void ShowCardDetails()
	{
		// 現状の場所をチェックポイントとして保存
		UISceneManager.Instance.SetCheckpoint();

		// 遷移
		UISceneManager.Instance.LocalTransition(UIScene.Id.CharacterDetails, model, true, string.Empty);
	}
}
