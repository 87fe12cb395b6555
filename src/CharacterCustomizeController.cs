/*
 * Shows and edits one slot of a deck: a main card at index 0, sub cards at indices 1 to 4, a big
 * portrait and an info panel, all read from the model's UserDeck and UserCardList. Dispatch must
 * run before any handler, because each handler reads the model it stores. The main card and sub
 * card taps open selection scenes and pass the index being edited. CommitCards saves through the
 * model's SetDeck coroutine, and SetEnd then routes on the result. clearFlag links the recommend
 * flow to the next Dispatch, so that one refresh can skip the Info.BeforeDisplay call.
 */
using AssetBundles;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AW_DataClasses;
using AW_MasterManager;
using QuavoVio;
using AW_Common;
using static QuavoVio.APIDefine;
using AW_API_PostCreate;

public class CharacterCustomizeController : Controller<CharacterCustomizeModel>
{
	public Button CancelSelectionAllButton;

	public PortraitView BigPortait;
    public DeckCardView MainCard;
    public DeckCardView[] SubCards;
	[SerializeField]
	private string CANCEL_SUBCARDS_MESSAGE = "サブカードを解除します。\r\nよろしいですか？";
    public DeckInfoView Info;

    private CharacterCustomizeModel model;
    /// <summary>
    /// Deck and slot from the last Dispatch. When they change, the Info panel's BeforeDisplay is
    /// called again for the new slot.
    /// </summary>
    private int beforeDeck;
    private int beforeSlot;
	/// <summary>
	/// When false, the next Dispatch skips one BeforeDisplay call and sets the flag back to true.
	/// NotClear clears it before a recommendation is applied.
	/// </summary>
	private bool clearFlag = true;

    void Start()
    {
        MainCard.OnPortraitSelection.AddListener(OnMainCardSelection);
        // Array entry i is bound to deck index i + 1, so SubCards[0] edits index 1. The lambda is
        // invoked at once so each listener keeps its own n.
        for (int i = 0; i < SubCards.Length; ++i)
        {
            var sub = SubCards[i];
            ((System.Action<int>)((int n) =>
            {
                sub.OnPortraitSelection.AddListener(() =>
                {
                    OnSubSelection(n);
                });
                sub.OnPlaceholderSelection.AddListener(() =>
                {
                    OnSubSelection(n);
                });
            }))(i + 1 );
        }
    }

    void OnDisable()
    {
        // Model may already be null if the object is disabled before any Dispatch.
        if (model == null)
        {
            return;
        }
        model.Clear();
        model = null;
    }

    public override void Dispatch(CharacterCustomizeModel model)
    {
        this.model = model;

        int main_user_card_id = model.user_decks.getDeckSlotIndexCard(
            model.deck_no,
            model.slot_no,
            0
			);

        // beforeDeck and beforeSlot start at 0, so on the first Dispatch this block runs only if
        // the deck or slot is not 0. The clearFlag block below covers that first call.
        if (this.beforeDeck != model.deck_no || this.beforeSlot != model.slot_no)
        {
            this.beforeDeck = model.deck_no;
            this.beforeSlot = model.slot_no;

            this.Info.BeforeDisplay(
                model.user_decks.getDeckSlotCard(this.beforeDeck, this.beforeSlot),
                model.user_cards,
                true);
        }

		if(this.clearFlag)
		{
			this.Info.BeforeDisplay(
				model.user_decks.getDeckSlotCard(this.beforeDeck, this.beforeSlot),
				model.user_cards,
				true);
		}
		else
		{
			this.clearFlag = true;
		}


        // A value of 0 or less means the slot has no main card, so the portrait and main card are
        // shown empty.
        if (main_user_card_id > 0)
        {
            int card_master_id = model.user_cards.List[main_user_card_id].card_masters_id;
            this.BigPortait.Display(card_master_id);
            this.MainCard.Display(
                card_master_id,
                0,
                main_user_card_id,
				false
				);
            // Listeners are replaced on every Dispatch so a long tap opens the details of the
            // current main card only once.
            this.MainCard.OnLongTap.RemoveAllListeners();
            this.MainCard.OnLongTap.AddListener(() =>
            {
                UISceneManager.Instance.Transition(
                    UIScene.Id.CharacterDetails,
                    new CharacterDetailsModel(
                        main_user_card_id,
                        false
					));
            });
        }
        else
        {
            this.BigPortait.Display(0);
            this.MainCard.Display(
                0,
                0,
                0,
                false
				);
        }

		ChangeActiveCancelSelectionAllButton_();

		DisplaySubCards_();

        this.Info.Display(
            model.user_decks.getDeckSlotCard(model.deck_no, model.slot_no),
            model.user_cards,
            model.user_decks.OnChange);
    }

	//サブカードを配置
	private void DisplaySubCards_()
	{
		// Indices 1 to 4 map to SubCards[0] to SubCards[3], so the array needs at least four
		// entries.
		for (int id = 1; id <= 4; id++)
		{
			int user_card_id = model.user_decks.getDeckSlotIndexCard(
				model.deck_no,
				model.slot_no,
				id
				);
			if (user_card_id < 1)
			{
				// For an empty index the third argument is the deck index itself, not a user card
				// id.
				SubCards[id - 1].Display(
					0,
					0,
					id,
					false
					);
			}
			else
			{
				int card_master_id = model.user_cards.List[user_card_id].card_masters_id;
				SubCards[id - 1].Display(
					card_master_id,
					0,
					user_card_id,
					false
					);
				SubCards[id - 1].OnLongTap.RemoveAllListeners();
				// user_card_id is declared inside the loop, so each long tap handler keeps the
				// card of its own index.
				SubCards[id - 1].OnLongTap.AddListener(() =>
				{
					UISceneManager.Instance.Transition(
						UIScene.Id.CharacterDetails,
						new CharacterDetailsModel(
							user_card_id,
							false
						));
				});
			}
		}
	}

	/// <summary>
	/// サブカード全て解除ボタンのinteractableを変化させる
	/// </summary>
	private void ChangeActiveCancelSelectionAllButton_()
	{
		var deckSlotCardDic = model.user_decks.getDeckSlotCard(model.deck_no, model.slot_no);

		if (deckSlotCardDic == null)
		{
			CancelSelectionAllButton.interactable = false;
			return;
		}

		// The button is enabled when any sub index key exists, whatever card id it holds.
		if (deckSlotCardDic.ContainsKey(1) ||
			deckSlotCardDic.ContainsKey(2) ||
			deckSlotCardDic.ContainsKey(3) ||
			deckSlotCardDic.ContainsKey(4)   )
		{
			CancelSelectionAllButton.interactable = true;
		}
		else
		{
			CancelSelectionAllButton.interactable = false;
		}
	}

    void OnMainCardSelection()
    {
        UISceneManager.Instance.LocalTransition(UIScene.Id.MainCharSelection,
            new MainCharSelectionModel(model.user_decks, model.user_cards, model.deck_no, model.slot_no, 0)
            );
    }

    void OnSubSelection(int i)
    {
        // Index 0 opens main card selection and 1 to 4 open a sub card index, in the same
        // selection scene.
        UISceneManager.Instance.LocalTransition(UIScene.Id.MainCharSelection,
            new MainCharSelectionModel(model.user_decks, model.user_cards, model.deck_no, model.slot_no, i)
            );
    }

	/// <summary>
	/// 出陣メンバーのサブカード全て選択ボタンを押下
	/// </summary>
	public void OnSubsSelection()
    {
        // Index -1 tells the selection model that all sub cards are picked together in the
        // multiple selection scene.
        UISceneManager.Instance.LocalTransition(
            UIScene.Id.MultipleSubSelection,
            new MainCharSelectionModel(
                model.user_decks,
                model.user_cards,
                model.deck_no,
                model.slot_no,
                -1)
			);
    }

    public void OnBack()
    {
        // OnChange marks unsaved edits. OK leaves and drops them, and Cancel only closes the
        // popup.
        if (model.user_decks.OnChange)
        {
            UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessageQuestion,
                new PopupModel(
                    PopupModel.TitleLabel.Confirmation,
                    "デッキが保存されていません。", "編集を破棄して戻りますか？",
                    new Dictionary<PopupModel.ComponentLabel,
                    System.Action<PopupController, PopupModel.Payload>>()
                        {
                            {PopupModel.ComponentLabel.OkBt, (controller, payload) =>
                                {
									ToBack();
                                }},
                            {PopupModel.ComponentLabel.CancelBt, (c,p)=>
                                {
									UISceneManager.Instance.Back(true);
                                }}
                        }), true);
        }
        else
		{
			ToBack();
        }
    }

    public void ToBack()
    {
        // Returns to party formation, passing the same deck so it stays selected.
        UISceneManager.Instance.Back(
            UIScene.Id.CharacterCustomize,
			new PartyFormationMainModel(model.deck_no),
            true,
            false,
            false,
            false
			);
    }

	/// <summary>
	/// Runs as the callback of model.SetDeck. The checks run in order, so a required master update
	/// or a changed takeover id comes before the API error is read. Error 0 leaves the screen,
	/// error 99 goes to GameUtils.Maintenance, and any other code is shown through GameUtils.Error.
	/// </summary>
	public void SetEnd()
    {
		if(MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty
			&& UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
		}
		else if (model.getErr() == 0)
		{
			ToBack();
		}
		else if (model.getErr() == 99)
		{
			GameUtils.Maintenance();
		}
		else
		{
			//他のエラー文を表示する
			GameUtils.Error(model.getErr());
		}
    }

    public void OnRecommend()
    {
        UISceneManager.Instance.LocalTransition(
            UIScene.Id.PartyFormationRecommended,
            new PatyRcommendModel(new Dictionary<PatyRcommendModel.ComponentLabel, System.Action<int, int>>(){
					          {
							PatyRcommendModel.ComponentLabel.OkBt,
                                (RecommendType,Attribute)=>{
                                    // NotClear runs before RecomendTask because RecomendTask ends
                                    // with a Dispatch, and that Dispatch must skip the
                                    // BeforeDisplay call.
                                    NotClear();
                                    RecomendTask(RecommendType,Attribute);
                         }}
            }), true);
    }

    public void RecomendTask(int RecommendType, int Attribute)
    {
        Debug.Log("RecommendType:" + RecommendType);
        Debug.Log("Attribute:" + Attribute);
        // The cards from getIgnore are passed to Recommend with the chosen type and attribute. The
        // result is written into this slot before the popup is closed and the screen is redrawn.
        List<int> deck_ucards = model.user_decks.getIgnore(model.deck_no, model.slot_no);
        List<UserCardList.CardList> cards = model.user_cards.Recommend(Utils.getRecommendType(RecommendType), Attribute, deck_ucards);
        model.user_decks.setRecommendCard(model.deck_no, model.slot_no, cards);
        UISceneManager.Instance.Back(true);
        Dispatch(model);
    }

    public void CommitCards()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		// With no unsaved edits the screen is left without an API call.
		if (!model.user_decks.OnChange)
		{
			ToBack();
			return;
		}

        Dictionary<int, int> SaveDates = model.user_decks.getDeckSlotCard(model.deck_no, model.slot_no);
        bool flag = false;

        // flag ends true when the slot would be saved without a main card. For {1:5} (no key 0),
        // the sub card at index 1 sets flag to true. For {0:3, 1:5}, a positive main card forces
        // false and stops the loop, in any key order. A zero at index 0 does not stop the loop.
        foreach (int i in SaveDates.Keys)
        {
            if (SaveDates[i] > 0)
            {
                if (i == 0)
                {
                    flag = false;
                    break;
                }
                else
                {
                    flag = true;
                }
            }
        }

        // Slot 1 is also refused when it has no main card key at all, even if it has no sub cards.
        // Empty later slots still reach SetDeck.
        if (!SaveDates.ContainsKey(0) && model.slot_no == 1)
        {
            flag = true;
        }

		if (flag)
        {

            UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessageClose,
                new PopupModel(
                    PopupModel.TitleLabel.Confirmation,
                    "メインカードが設定されていません。", "　",
                    new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
					            {
                                    PopupModel.ComponentLabel.CloseBt,(controller, payLoad)
                        =>{ UISceneManager.Instance.Back(true); }
                       }
                    }), true);
            return;
        }
        else
        {
            // Set back to true so the Dispatch after the save calls BeforeDisplay again.
            clearFlag = true;
            StartCoroutine(model.SetDeck(SetEnd));
        }
    }

	public void NotClear()
	{
		this.clearFlag = false;
	}

	/// <summary>
	/// サブカード全解除ボタンを押下
	/// </summary>
	public void CancelSubCardSelectionAll()
	{
		if(model == null)
		{
			return;
		}

		string title = CANCEL_SUBCARDS_MESSAGE;
		string selectText = "";
		var popupModel = new PopupModel(
			PopupModel.TitleLabel.None,
			title,
			selectText,
			new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>() {
				{ PopupModel.ComponentLabel.OkBt, (controller, payload) => {
					// The popup is closed first, and then the sub cards are removed.
					UISceneManager.Instance.Back(true);
					CancelSubCardSelectionAll_();
					} },
				{ PopupModel.ComponentLabel.CancelBt, (Controller, payload) => {
					UISceneManager.Instance.Back(true);
					} }
			});

		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessageQuestion,
			popupModel,
			true
		);
	}

	/// <summary>
	/// サブカード全解除ボタンを押下
	/// </summary>
	private void CancelSubCardSelectionAll_()
	{
		if(model == null)
		{
			return;
		}

		var deckSlotCardDic = model.user_decks.getDeckSlotCard(model.deck_no, model.slot_no);

		if (deckSlotCardDic == null)
		{
			return;
		}

		// Each sub index is passed to setCard with the card it holds now. Index 0 is skipped, so
		// the main card stays.
		foreach (var item in deckSlotCardDic)
		{
			int id = item.Key;
			int userCardId = item.Value;

			if (id == 0)
			{
				continue;
			}
			model.user_decks.setCard(model.deck_no, model.slot_no, id, userCardId);
		}
		DisplaySubCards_();

		this.Info.Display(
			model.user_decks.getDeckSlotCard(model.deck_no, model.slot_no),
			model.user_cards,
			model.user_decks.OnChange
		);

		// Set directly rather than through ChangeActiveCancelSelectionAllButton_, because every
		// sub index has just been handled.
		CancelSelectionAllButton.interactable = false;
	}
}
