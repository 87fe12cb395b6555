/*
 * Loads the profile screen's data from the server and flattens it into the Stone, UserInfo,
 * MainCard and SubCard values that ProfileController shows. ApiRequest queues four calls (profile,
 * deck, status and card list), runs them together and waits. It then checks the results in the
 * order deck, card list, status, profile. The first error stops processing with err set, load_flg
 * true and the callback invoked. On success, __setUserProf builds all fields from the profile
 * response plus the deck, card list and selected deck number. The callback, if given, runs on
 * every exit path.
 */
using System;
using AssetBundles;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プロフィール画面
/// </summary>
public class ProfileModel : Model
{
    public Stone stone;
    public UserInfo user_info;
    public MainCard main_card;
    public List<SubCard> sub_card;
    

    /// <summary>
    /// The deck's main card: names, card and skill levels, the four computed stats, and the kill
    /// and ability names.
    /// </summary>
    public struct MainCard
    {
        public string name1;
        public string name2;
        public int card_masters_id;
        public int cardLevel;
        public int skillLevel;
        public int hp;
        public int atk;
        public int def;
        public int spd;
        public string skill_name;
        public string ability_name;
    }

    public struct Stone
    {
        public int paidStone;
        public int freeStone;
    }

    /// <summary>
    /// One non-main card from the selected deck, keyed by its deck slot number.
    /// </summary>
    public struct SubCard
    {
        public int slotNo;
        public int card_masters_id;
        public int cardLevel;
    }

    public struct UserInfo
    {
        public string registrationData;
        public int group;

        public string userName;
        public int userLevel;
        public int exp;
        public int expNeed;
        public int money;
        public int gashaPoint;
        public int staminaNow;
        public int staminaMax;

        public int battleStaminaNow;
        public int battleStaminaMax;

        public string introductionComment;
        public int friendLimit;
        public int friendCount;
        
    }

    /// <summary>
    /// Maps a loadApi value to the request id returned by CallStack. It is cleared before each
    /// fetch, so the four Adds never meet a duplicate key.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;

        int id = -1;
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);

        loadId.Clear();

        // ユーザー情報
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserProfile(userId, uuId, 0);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData, null);
        loadId.Add((int)loadApi.userProfile, id);

        postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK, postData);
        loadId.Add((int)loadApi.userDeck, id);

        postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_STATUS, postData);
        loadId.Add((int)loadApi.userProf, id);

        postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_CARD_LIST, postData);
        loadId.Add((int)loadApi.userCard, id);

        QuavoVio.APIManager.Instance.CallRun(null);

        while (QuavoVio.APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        err = 0;
        // The deck is checked first because its data is needed later by __setUserProf. Each
        // failing branch exits, so userDeck and userCardList are always assigned before use.
        var apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.userDeck]);
        int main_deck_no = 0;

        //UserDeck
        AW_DataClasses.UserDeck userDeck;
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.userDeck]);
            userDeck = new AW_DataClasses.UserDeck(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        //UserCardList
        apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.userCard]);
        AW_DataClasses.UserCardList userCardList;
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.userCard]);
            userCardList = new AW_DataClasses.UserCardList(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        //UserStatus
        apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.userProf]);
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.userProf]);
            Dictionary<string, object> userStatus = (Dictionary<string, object>)data["user_status"];
            // select_deck_no picks which deck's slots become the sub cards.
            main_deck_no = Convert.ToInt32(userStatus["select_deck_no"]);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        //UserProf
        apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.userProfile]);
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.userProfile]);
            // Runs only after the deck, card list and status results all succeeded.
            this.__setUserProf(data, userDeck, userCardList, main_deck_no);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Reads the nested dictionaries user_master, user_detail_info, user_stone and
    /// user_card_detail_info. A missing key throws from the Dictionary indexer, and a value of the
    /// wrong type throws from the cast or from Convert.
    /// </summary>
    private void __setUserProf(Dictionary<string, object> data, AW_DataClasses.UserDeck userDeck, AW_DataClasses.UserCardList userCardList, int mainDeckNo)
    {
        Dictionary<string, object> user_master = (Dictionary<string, object>)data["user_master"];
        Dictionary<string, object> user_card_detail_info = (Dictionary<string, object>)data["user_card_detail_info"];
        Dictionary<string, object> user_detail_info = (Dictionary<string, object>)data["user_detail_info"];
        Dictionary<string, object> user_stone = (Dictionary<string, object>)data["user_stone"];
        
        // Stored as the raw datetime string; Display cuts it down to the date part.
        user_info.registrationData = (string)user_master["register_datetime"];
        user_info.group = Convert.ToInt32(user_master["group_type"]);

        stone.paidStone = Convert.ToInt32(user_stone["possession_value"]);
        stone.freeStone = Convert.ToInt32(user_stone["possession_value_free"]);

        user_info.userName = (string)user_detail_info["name"];                                  // ユーザー名
        user_info.userLevel = Convert.ToInt32(user_detail_info["level"]);
        user_info.exp = Convert.ToInt32(user_detail_info["exp"]);
        user_info.expNeed = Convert.ToInt32(user_detail_info["need_exp"]);
        user_info.money = Convert.ToInt32(user_detail_info["money"]);
        user_info.gashaPoint = Convert.ToInt32(user_detail_info["gacha_point"]);
        user_info.staminaNow = Convert.ToInt32(user_detail_info["now_stamina"]);
        user_info.staminaMax = Convert.ToInt32(user_detail_info["max_stamina"]);

        user_info.battleStaminaNow = Convert.ToInt32(user_detail_info["now_battle_stamina"]);
        user_info.battleStaminaMax = Convert.ToInt32(user_detail_info["max_battle_stamina"]);

        user_info.introductionComment = (string)user_detail_info["introduction_comment"];
        user_info.friendLimit = Convert.ToInt32(user_detail_info["friend_limit"]);
        user_info.friendCount = Convert.ToInt32(user_detail_info["friend_count"]);
       

        Dictionary<string, object> user_card = (Dictionary<string, object>)user_card_detail_info["user_card"];
        Dictionary<string, object> card_master = (Dictionary<string, object>)user_card_detail_info["card_master"];
        Dictionary<string, object> card_kill_master = (Dictionary<string, object>)user_card_detail_info["card_kill_master"];
        Dictionary<string, object> card_ability_master = (Dictionary<string, object>)user_card_detail_info["card_ability_master"];

        // The main card comes from user_card_detail_info, not from the deck. Each stat is computed
        // by CardUtils.CalculationStatus from the master's initial and max values, the card level,
        // the max card level and the card's friendship point.
        main_card.card_masters_id = Convert.ToInt32(user_card["card_masters_id"]);
        main_card.name1 = (string)card_master["name_01"];
        main_card.name2 = (string)card_master["name_02"];
        main_card.cardLevel = Convert.ToInt32(user_card_detail_info["card_level"]);
        main_card.skillLevel = Convert.ToInt32(user_card_detail_info["skill_level"]);
        main_card.hp = CardUtils.CalculationStatus(
            Convert.ToInt32(card_master["initial_hp"]),
            Convert.ToInt32(card_master["max_hp"]),
            main_card.cardLevel,
            Convert.ToInt32(card_master["max_card_level"]),
            Convert.ToInt32(user_card["friendship_point"])
        );

        main_card.atk = CardUtils.CalculationStatus(
            Convert.ToInt32(card_master["initial_attack"]),
            Convert.ToInt32(card_master["max_attack"]),
            main_card.cardLevel,
            Convert.ToInt32(card_master["max_card_level"]),
            Convert.ToInt32(user_card["friendship_point"])
        );

        main_card.def = CardUtils.CalculationStatus(
            Convert.ToInt32(card_master["initial_defense"]),
            Convert.ToInt32(card_master["max_defense"]),
            main_card.cardLevel,
            Convert.ToInt32(card_master["max_card_level"]),
            Convert.ToInt32(user_card["friendship_point"])
        );

        main_card.spd = CardUtils.CalculationStatus(
            Convert.ToInt32(card_master["initial_agility"]),
            Convert.ToInt32(card_master["max_agility"]),
            main_card.cardLevel,
            Convert.ToInt32(card_master["max_card_level"]),
            Convert.ToInt32(user_card["friendship_point"])
        );

        main_card.skill_name = (string)card_kill_master["name"];
        // The ability master may be null, in which case ability_name is null and Display shows
        // only the padding before it.
        if (card_ability_master != null)
        {
            main_card.ability_name = (string)card_ability_master["name"];
        }
        else
        {
            main_card.ability_name = null;
        }

        // サブカード
        Dictionary<int, int> mainCardList = userDeck.getMainCard(mainDeckNo);
        sub_card = new List<SubCard>();
        foreach (int key in mainCardList.Keys)
        {
            if (key == 1) {
                continue;
            }

            SubCard single;
            single.cardLevel = userCardList.List[mainCardList[key]].level;
            single.card_masters_id = userCardList.List[mainCardList[key]].card_masters_id;
            single.slotNo = key;
            sub_card.Add(single);
        }
    }

    /// <summary>
    /// Values used as keys in loadId; userProf holds the USER_STATUS call that supplies the
    /// selected deck number.
    /// </summary>
    private enum loadApi
    {
        userProfile = 0,
        userDeck = 1,
        userCard = 2,
        userProf = 3,
    }
}
