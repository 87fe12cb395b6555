/*
 * Ties the drop-rate overview scene to its data and computes per-card drop rates. RequestScene
 * stores the model and runs its ApiRequest coroutine, reporting OnLoadComplete when done; Load
 * hands a model to the controller. GachaCardList turns the server response into groups of cards
 * with priorities, then into lists of card names and percentages keyed by rarity. A card's rate is
 * its group's share of all group priority times its own share of that group's card priority.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// ガシャ排出一覧(シーンクラス)
public class GachaOverviewScene : UIScene
{
    // コントローラー
    public GachaOverviewController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((GachaOverviewListModel)data);
    }

    public override void RequestScene(IModel data)
    {
        model = (GachaOverviewListModel)data;
        // The coroutine runs on UISceneManager rather than on this scene object.
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(() => OnLoadComplete()));
    }
}


//ガシャ図鑑、カード名一覧クラス
public class GachaCardList
{
    // gacha_card_priority_masters_group_id ⇒ グループ情報
    private Dictionary<int, cardGroupInfo> _group_list;
    // レアリティ ⇒ カード名
    private Dictionary<int, List<cardData>> _rarity_group_list;
    //全グループのプライオリティ合算値
    private int _total_group_priority;

    /// <summary>
    /// Null when the constructor got null data or no group_priority_info_list; otherwise its keys
    /// are added in descending rarity order.
    /// </summary>
    public Dictionary<int, List<cardData>> RarityGroupList
    {
        get { return _rarity_group_list;}
    }

    public struct cardData
    {
        public string name1;
        public string name2;
        public float percent;
    }

    public struct cardInfo
    {
        public int masters_id;
        public string name1;
        public string name2;
        public int rarity;
        public int level;
        public int priority;
    };

    public struct cardGroupInfo
    {
        public int priority; //この枠の排出率計算用。
        /// <summary>
        /// Sum of the priorities of every card in the group, used as the denominator for a card's
        /// share.
        /// </summary>
        public int total_card_priority;
        public List<cardInfo> cardList;
    };

    public GachaCardList(Dictionary<string, object> data)
    {

        // The early returns here leave both dictionaries null; the empty-list return below leaves
        // them allocated but empty.
        if (data == null)
        {
            return;
        }

        if( ! data.ContainsKey("group_priority_info_list") )
        {
            return;
        }
        _group_list = new Dictionary<int, cardGroupInfo>();
        _rarity_group_list = new Dictionary<int, List<cardData>>();
        
        List<object> groupPriorityList = (List<object>)data["group_priority_info_list"];

        if (groupPriorityList.Count < 1)
        {
            return;
        }

        _total_group_priority = 0;

        foreach( object groupPriority in groupPriorityList)
        {
            Dictionary<string, object> groupInfo = (Dictionary<string, object>) groupPriority;

            // A group without a card list is skipped, and its priority is not added to the total.
            if (!groupInfo.ContainsKey("card_priority_info_list"))
            {
                continue;
            }

            List<object> cardPriorityList = (List<object>)groupInfo["card_priority_info_list"];

            //   group_total_priority計算
            cardGroupInfo group_info = new cardGroupInfo();
            group_info.priority = System.Convert.ToInt32(groupInfo["priority"]);
            group_info.cardList = new List<cardInfo>();
            int group_pt = 0;

            foreach (object cardPriority in cardPriorityList)
            {
                Dictionary<string, object> cardInfo = (Dictionary<string, object>)cardPriority;

                cardInfo card_info;
                card_info.masters_id = System.Convert.ToInt32(cardInfo["card_masters_id"]);
                card_info.name1 = cardInfo["name_01"].ToString();
                card_info.name2 = cardInfo["name_02"].ToString();
                card_info.rarity = System.Convert.ToInt32(cardInfo["rarity_type_masters_id"]);
                card_info.level = System.Convert.ToInt32(cardInfo["level"]);
                card_info.priority = System.Convert.ToInt32(cardInfo["priority"]);

                group_info.cardList.Add(card_info);

                group_pt += card_info.priority;
            }
            
            group_info.total_card_priority = group_pt;

            // Dictionary.Add throws if the response repeats a group id.
            _group_list.Add(System.Convert.ToInt32(groupInfo["gacha_card_priority_masters_group_id"]), group_info);


            _total_group_priority += group_info.priority;
        }
        if (_group_list.Count < 1)
        {
            return;
        }
        
        Dictionary<int, List<cardData>> tmpList = new Dictionary<int, List<cardData>>();

        foreach( int key in _group_list.Keys)
        {
            if(_group_list[key].cardList.Count < 1)
            {
                continue;
            }
            foreach( cardInfo card in _group_list[key].cardList)
            {
                List<cardData> tmpCardList = new List<cardData>();
                // Appends the card to its rarity's list: an existing list is taken out and added
                // back with the new card, otherwise a new list is started.
                if(tmpList.ContainsKey(card.rarity))
                {
                    tmpCardList = tmpList[card.rarity];
                    tmpList.Remove(card.rarity);
                }

                cardData card_data;
                card_data.name1 = card.name1;
                card_data.name2 = card.name2;
                // The rate needs every group's priority, so it is computed only after all groups
                // are parsed; one rarity can collect cards from several groups.
                card_data.percent = calcCardProbagility(key, card.priority);

                tmpCardList.Add(card_data);

                tmpList.Add(card.rarity, tmpCardList);
            }
        }

        if(tmpList.Count > 0)
        {
            //レア度で降順にソート
            List<int> keyList = tmpList.Keys.ToList();
            // An ascending sort followed by a reverse puts the highest rarity first, e.g. keys 3,
            // 5, 4 become 5, 4, 3.
            keyList.Sort();
            keyList.Reverse();

            foreach(int key in keyList)
            {
                _rarity_group_list.Add(key, tmpList[key]);
            }
        }
    }

    // 入力した、gacha_card_priority_masters_groupの
    // 総排出率を算出
    public float calcGroupProbability(int group_id)
    {
        // Returns the group's percentage of all group priority; an unknown id gives 0.
        if(!_group_list.ContainsKey(group_id))
        {
            return 0;
        }

        int groupPriority = _group_list[group_id].priority;
        
        return groupPriority / (float)_total_group_priority * 100;
    }

    public float calcCardProbagility(int group_id, int card_priority)
    {
        if(!_group_list.ContainsKey(group_id))
        {
            return 0;
        }

        int groupPriority = _group_list[group_id].priority;

        // Example: groups with priority 30 and 70 (total 100); the first holds cards of priority 1
        // and 3 (total 4); the priority-3 card gets 30/100/4*3*100 = 22.5 percent.
        return groupPriority / (float)_total_group_priority / (float)_group_list[group_id].total_card_priority * (float)card_priority * 100;
    }
}
