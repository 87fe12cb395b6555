/*
 * Builds a grid of GridCard clones from a CardsGridModel and maps taps and long taps back to user
 * card models. Display makes one clone of cardTemplate under cardsOrigin for each pool entry, so
 * cards[i] and model.pool[i] refer to the same card, and every lookup here depends on that index
 * match. A tap raises OnCardTap unless the card is listed in model.gray, and a long tap opens the
 * character details scene. Clear destroys the portraits and the child objects, and OnDisable also
 * unloads unused assets.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class CardsGrid : MonoBehaviour, IView<CardsGridModel>{
	protected GridCard[] cards;//現在のカード
	protected CardsGridModel model;

	public GridCard cardTemplate;
	public Transform cardsOrigin;

	public class OnCardTapEvent: UnityEvent<UserCardModel>{
		public bool retVal = true;
	}

	public OnCardTapEvent OnCardTap = new OnCardTapEvent();
    /// <summary>
    /// Cards are matched to gray by UserCardId, not by reference, and null entries in gray are
    /// skipped. Returning true tells GridCard.Tap to toggle its selection frame, so a grayed card
    /// neither raises the event nor toggles.
    /// </summary>
    public virtual bool CardSelected(GridCard c) {
        UserCardModel tappedCardModel = CardViewToModel(c);
		if (
			model.gray.Where(m => m == null ? false : m.UserCardId == tappedCardModel.UserCardId).Count() == 0
		) {//グレーになってたら返さない
			this.OnCardTap.Invoke(tappedCardModel);
			return true;//toggle
        } 
		return false;
	}

	/// <summary>
	/// Searches cards by reference for the view's index, then reads the pool entry at that same
	/// index; a card that is not in the current grid throws.
	/// </summary>
	protected UserCardModel CardViewToModel(GridCard c){
		int index = -1;
		for(int i = 0; i < cards.Length; i++){
			if(cards[i] == c){
				index = i;
				break;
			}
		}
		if(index < 0){
			throw new Exception("Could not find index of selected card!");
		}
        return model.pool[index];
	}

	/// <summary>
	/// Works in the opposite direction to CardViewToModel: it finds m by reference in model.pool,
	/// toggles the frame of the card at that index and returns the card; a model that is not in the
	/// pool throws.
	/// </summary>
	public GridCard SelectGridModel(UserCardModel m){
		int index = -1;
		for(int i = 0; i < model.pool.Length; i++){
			if(model.pool[i] == m){
				index = i;
				break;
			}
		}
		if(index < 0){
			throw new Exception("Could not find index of selected card!");
		}
		cards[index].ToggleSelectionFrame();
		return cards[index];
	}

    /// <summary>
    /// Uses the same lookup as SelectGridModel but does not toggle, and returns null instead of
    /// throwing when m is not in the pool.
    /// </summary>
    public GridCard GetGridModel(UserCardModel m){
		int index = -1;
		for(int i = 0; i < model.pool.Length; i++){
            if (model.pool[i] == m) {
                index = i;
				break;
			}
		}
		if(index < 0){
            return null;
		}
		return cards[index];
	}


    //引数で受け取った内容をセットする
    public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType){
        for(int i = 0; i < pool.Length; i++){
            UserCardModel m = pool[i];
            GridCard card = GetGridModel(m);
            // Models that are not shown in this grid are skipped.
            if(card == null){
                continue;
            }
            string paramValue = string.Empty;
            try{
                switch(paramType){
                    case ParamChanger.ParamType.Level:paramValue = m.Level.ToString();break;
                    case ParamChanger.ParamType.Hp:paramValue = m.Hp.ToString();break;
                    case ParamChanger.ParamType.Atk:paramValue = m.Attack.ToString();break;
                    case ParamChanger.ParamType.Def:paramValue = m.Defence.ToString();break;
                    case ParamChanger.ParamType.Vel:paramValue = m.Agility.ToString();break;
                    case ParamChanger.ParamType.FriendShip:paramValue = m.FriendshipPoints.ToString();break;
                    case ParamChanger.ParamType.Overlap:paramValue = m.OverlapCount.ToString();break;
                }
            }catch(Exception){//例外吐いた時は"0"を表示
                // Any exception thrown while reading a property shows "0". A paramType with no
                // case leaves the string empty, and GridCard.SetParamText hides the label for an
                // empty string.
                paramValue = "0";
            }

            card.SetParamText(paramValue);

        }
    }

	protected void LongTap(GridCard c){
		if(c == null){
			return;
		}
		UISceneManager.Instance.SetCheckpoint();
		var m = CardViewToModel(c);
        CharacterDetailsModel cDm = new CharacterDetailsModel(m.UserCardId, false);
		UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails,cDm,true,string.Empty);
	}

	public virtual void Display(CardsGridModel data){
		model = data;
		// The old clones are removed before the new ones are made; passing false keeps assets
		// loaded during an ordinary redraw.
		Clear(false);
		List<GridCard> tmp = new List<GridCard>();

        foreach (UserCardModel m in data.pool) {
			
			// The long-tap handler is registered on the clone itself, so LongTap maps that clone
			// back to m through its index.
			Action<GridCard> behaviour = (GridCard x) => {
                x.OnLongTap.AddListener(()=>{this.LongTap(x);});
                x.Display(m.CardModel);
			};
            GridCard c = cardTemplate.Clone<GridCard>(cardsOrigin);
			behaviour(c);
            for (int i = 0; i < model.gray.Length; i++) {
                if (model.gray[i].UserCardId == m.UserCardId) {
					c.GrayOut();
				}
			}
			tmp.Add(c);
            // Cards are numbered only when top has at least two entries, counting from 1 by
            // position in top: a card at top[2] shows 3, and a card not in top has its number
            // hidden.
            if (model.top != null) {
				//リストの要素数分、番号をふる
                if (model.top.Length > 1) {
					bool flg = false;
					for(int i=0;i<model.top.Length;i++){
                        if (model.top[i] == m) {
							c.SetNum(i+1);
							flg = true;
						}
					}
					if(!flg){
						c.UnsetNum();
					}
				}
            }
		}
        // cards is filled only after the loop finishes, in the same order as pool.
        cards = tmp.ToArray();
	}

	public void OnDisable(){
		Clear(true);
	}

	/// <summary>
	/// Passing true also calls Resources.UnloadUnusedAssets, which OnDisable does; Display passes
	/// false.
	/// </summary>
	public void Clear(bool flg = false){
		if(cards != null){
			foreach(var c in cards){
				// Each portrait is destroyed and nulled explicitly before the child objects are
				// destroyed.
				GameObject.Destroy(c.Portrait);
				c.Portrait = null;
			}
            cards = null;
            
		}
        for (int i = 0; i < cardsOrigin.childCount; i++) {
			GameObject.Destroy(cardsOrigin.GetChild(i).gameObject);
		}

        if (flg) {
            UnityEngine.Resources.UnloadUnusedAssets();
        }
	}



}
