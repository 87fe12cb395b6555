/*
 * Loads the player's cards, deck and items from the server, and holds the state of a card upgrade:
 * one base card and a fixed-length array of material item slots. ApiRequest queues three API calls
 * and waits for all of them. It then parses items, deck and cards in that order and stops at the
 * first error; items come first because CheckCanEvolution_ reads userItemModelList while flagging
 * each pooled card. After loading, a preset card id may pick the base card. load_flg marks
 * completion on both success and failure, and err holds the failing call's error code or zero.
 */
using AW_DataClasses;
using AW_MasterManager;
using QuavoVio;
using static QuavoVio.APIDefine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CardUpgradeModel : Model
{
	/// <summary>
	/// -1 means no preset; ApiRequest uses any other value once, after the pool is loaded.
	/// </summary>
	public int presetUserCardId = -1;

	private UserCardModel baseCard;

	private UserItemModel[] materialItems;

	public List<UserItemModel> userItemModelList;

	public UserDeck userDeck;

	/// <summary>
	/// Maps a loadApi value (0 deck, 1 card list, 2 item list) to the id that CallStack returned
	/// for that request.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	private UserCardModel[] _cardsPool;

	public bool forceClean { get; protected set; }

	public UserCardModel[] pool
	{
		get
		{
			return this._cardsPool;
		}
		set
		{
			this._cardsPool = value;
		}
	}

	public UserItemModel[] MaterialItems
	{
		get
		{
			return this.materialItems;
		}
		set
		{
			this.materialItems = value;
		}
	}

	public UserCardModel BaseCard
	{
		get
		{
			return this.baseCard;
		}
		set
		{
			this.baseCard = value;
		}
	}

	/// <summary>
	/// Distinct non-null materials, with duplicates removed by the HashSet using the item type's
	/// equality.
	/// </summary>
	public UserItemModel[] Exclude
	{
		get
		{
			HashSet<UserItemModel> hashSet = new HashSet<UserItemModel>(System.Linq.Enumerable.ToArray<UserItemModel>(System.Linq.Enumerable.Where<UserItemModel>(this.MaterialItems, (UserItemModel x) => x != null)));
			return System.Linq.Enumerable.ToArray<UserItemModel>(hashSet);
		}
	}

	/// <summary>
	/// Copies only the base card, the materials and forceClean, each model through its own copy
	/// constructor; pool, deck, item list and preset id keep their defaults. A null origin leaves
	/// every field unset, including materialItems.
	/// </summary>
	public CardUpgradeModel(CardUpgradeModel origin) : base(origin)
	{
		if (origin == null)
		{
			return;
		}
		this.baseCard = new UserCardModel(origin.baseCard);
		this.materialItems = Enumerable.ToArray<UserItemModel>(Enumerable.Select<UserItemModel, UserItemModel>(origin.materialItems, (UserItemModel x) => new UserItemModel(x)));
		this.forceClean = origin.forceClean;
	}

	public CardUpgradeModel(bool forceClean = true) : this(null, new UserItemModel[0], forceClean)
	{
	}

	/// <summary>
	/// There are always MAX_CARD_UPGRADE_MATERIALS slots: shorter input leaves trailing nulls and
	/// longer input is cut off. For example, two items given fill slots 0 and 1, and the rest are
	/// null.
	/// </summary>
	public CardUpgradeModel(UserCardModel baseCard, UserItemModel[] materialItems, bool forceClean = false)
	{
		this.forceClean = forceClean;
		this.baseCard = baseCard;
		this.materialItems = new UserItemModel[Constants.MAX_CARD_UPGRADE_MATERIALS];
		int i;
		for (i = 0; i < this.materialItems.Length; i++)
		{
			this.materialItems[i] = ((i >= materialItems.Length) ? null : materialItems[i]);
		}
	}

	/// <summary>
	/// A null entry leaves its slot as is, an entry with ItemId 0 clears the slot, and any other
	/// entry replaces it; materialCards must be no longer than the slot array or the index goes out
	/// of range.
	/// </summary>
	public void Update(UserCardModel baseCard, UserItemModel[] materialCards)
	{
		this.baseCard = baseCard;
		for (int i = 0; i < materialCards.Length; i++)
		{
			if (materialCards[i] != null)
			{
				if (materialCards[i].ItemId == 0)
				{
					this.materialItems[i] = null;
				}
				else
				{
					this.materialItems[i] = materialCards[i];
				}
			}
		}
	}

	/// <summary>
	/// Needs pool and userItemModelList loaded. A card can evolve when its group has a setting and
	/// it owns every material of the first setting in enumeration order as a CARD_UPGRADE item in
	/// at least the required count; e.g. needing 3 of item 10 passes with 5 owned and fails with 2.
	/// </summary>
	private void CheckCanEvolution_()
	{
		foreach (UserCardModel userCardModel in this.pool)
		{
			Dictionary<int, AW_MasterManager.CardEvolution> dictionary = MasterManager.Instanse.getEvolutionSetting(userCardModel.CardModel.EvolutionMastersGroupId, true) as Dictionary<int, AW_MasterManager.CardEvolution>;
			if (dictionary == null)
			{
				userCardModel.CanEvolution = false;
			}
			else
			{
				bool canEvolution = false;
				Dictionary<int, CardMaster> cardMaster = MasterManager.Instanse.CardMaster;
				foreach (KeyValuePair<int, AW_MasterManager.CardEvolution> keyValuePair in dictionary)
				{
					global::AW_MasterManager.CardEvolution value = keyValuePair.Value;
					foreach (KeyValuePair<int, int> material in value.evolution_material)
					{
						int key = material.Key;
						int requiredCount = material.Value;
						// Reset for each material, so one missing or short material ends the check
						// as false; a setting with no materials also leaves it false.
						canEvolution = false;
						foreach (UserItemModel userItemModel in this.userItemModelList)
						{
							if (key == userItemModel.ItemId && userItemModel.Type == ItemModel.ItemType.CARD_UPGRADE)
							{
								if (userItemModel.PossessionNumber >= requiredCount)
								{
									canEvolution = true;
								}
								break;
							}
						}
						if (!canEvolution)
						{
							break;
						}
					}
					// Ends after the first evolution entry, so later entries never affect the
					// result.
					break;
				}
				userCardModel.CanEvolution = canEvolution;
			}
		}
	}

	public override IEnumerator ApiRequest(Action callback = null)
	{
		this.load_flg = false;
		this.err = 0;
		int apiID = -1;
		APIManager.Instance.init(false);
		Dictionary<string, string> dictionary = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
		apiID = APIManager.Instance.CallStack(API_IDS.USER_CARD_LIST, dictionary);
		// Dictionary.Add throws on an existing key and loadId is never cleared, so each instance
		// can run this request only once.
		this.loadId.Add(1, apiID);
		dictionary = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
		apiID = APIManager.Instance.CallStack(API_IDS.USER_DECK, dictionary);
		this.loadId.Add(0, apiID);
		dictionary = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
		apiID = APIManager.Instance.CallStack(API_IDS.USER_ITEM_LIST, dictionary);
		this.loadId.Add(2, apiID);
		// Sends the queued calls; the loop below yields one frame at a time until all of them have
		// finished.
		APIManager.Instance.CallRun(null, true, true);
		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}
		// Each failure branch below sets load_flg and err, invokes the callback and ends the
		// coroutine, leaving the later data unparsed.
		int apiErr = APIManager.Instance.isErr(this.loadId[2]);
		if (apiErr == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(this.loadId[2]);
			List<object> userItemList = (List<object>)data["user_item_info_list"];
			this.userItemModelList = new List<UserItemModel>();
			foreach (object userItem in userItemList)
			{
				Dictionary<string, object> userItemData = (Dictionary<string, object>)userItem;
				UserItemModel item = new UserItemModel(userItemData);
				this.userItemModelList.Add(item);
			}
		}
		else
		{
			this.load_flg = true;
			this.err = apiErr;
			if (callback != null)
			{
				callback();
			}
			yield break;
		}
		apiErr = APIManager.Instance.isErr(this.loadId[0]);
		if (apiErr == 0)
		{
			Dictionary<string, object> deckData = APIManager.Instance.getData(this.loadId[0]);
			this.userDeck = new UserDeck(deckData);
		}
		else
		{
			this.load_flg = true;
			this.err = apiErr;
			if (callback != null)
			{
				callback();
			}
			yield break;
		}
		AW_DataClasses.UserCardList userCardList = null;
		apiErr = APIManager.Instance.isErr(this.loadId[1]);
		if (apiErr == 0)
		{
			Dictionary<string, object> cardListData = APIManager.Instance.getData(this.loadId[1]);
			userCardList = new AW_DataClasses.UserCardList(cardListData);
		}
		else
		{
			this.load_flg = true;
			this.err = apiErr;
			if (callback != null)
			{
				callback();
			}
			yield break;
		}
		if (userCardList == null)
		{
			this.load_flg = true;
			this.err = apiErr;
			if (callback != null)
			{
				callback();
			}
			yield break;
		}
		Dictionary<int, AW_DataClasses.UserCardList.CardList> userCards = userCardList.List;
		// Builds one model per entry; CardMaster is indexed by card_masters_id, so a card id
		// missing from the master data throws KeyNotFoundException.
		UserCardModel[] tempModelList = new UserCardModel[userCards.Count];
		int userCardCount = 0;
		foreach (KeyValuePair<int, AW_DataClasses.UserCardList.CardList> keyValuePair in userCards)
		{
			AW_DataClasses.UserCardList.CardList value = keyValuePair.Value;
			int overlap_count = value.overlap_count;
			AW_MasterManager.CardMaster card_master = new AW_MasterManager.CardMaster();
			card_master = MasterManager.Instanse.CardMaster[keyValuePair.Value.card_masters_id];
			CardModel cm = new CardModel(card_master, keyValuePair.Value.card_masters_id, overlap_count);
            UserCardModel temp = new UserCardModel
            {
                UserCardId = keyValuePair.Value.user_cards_id,
                CardId = keyValuePair.Value.card_masters_id,
                CardModel = cm,
                Exp = keyValuePair.Value.exp,
                CardSkillExp = keyValuePair.Value.skill_exp,
                Level = keyValuePair.Value.level,
                SkillLevel = keyValuePair.Value.skill_level,
                OverlapCount = overlap_count,
                CardList = keyValuePair.Value,
                FriendshipPoints = keyValuePair.Value.friendship
            };
            tempModelList[userCardCount]=temp;
			userCardCount++;
		}

		this.pool = tempModelList;
		// Must run after pool is assigned, since it iterates the pool.
		this.CheckCanEvolution_();
		if (this.presetUserCardId != -1)
		{
			// Matches by UserCardId; an unmatched id leaves baseCard unchanged, and the id is
			// reset either way so the preset applies to one load only.
			UserCardModel userCardModel = System.Linq.Enumerable.FirstOrDefault<UserCardModel>(this.pool, (UserCardModel x) => x.UserCardId == this.presetUserCardId);
			if (userCardModel != null)
			{
				this.baseCard = userCardModel;
			}
			this.presetUserCardId = -1;
		}
		
		// err is still 0 here, which marks success.
		this.load_flg = true;
		if (callback != null)
		{
			callback();
		}
		
		yield break;
	}

	private enum loadApi
	{
		deckInfo,
		getList,
		getItemList
	}
}
