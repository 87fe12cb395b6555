/*
 * Builds the scrollable gacha drop-rate list from a loaded GachaOverviewListModel. Dispatch
 * scrolls to the top and calls Display, which clears the old rows and clones one
 * GachaOverviewNameView per line under itemOrigin. For each rarity key, in the order
 * RarityGroupList yields them, it writes a heading row, one row per card and a blank spacer row.
 * rateAllMode chooses between showing each card's own rate and showing only the rarity's summed
 * rate in its heading.
 */
using UnityEngine;
using UnityEngine.UI;

// ガシャ排出一覧クラス
public class GachaOverviewController : Controller<GachaOverviewListModel>, IView<GachaOverviewListModel>
{
    public GachaOverviewNameView itemTemplate;
    public Transform itemOrigin;
    public GameObject ScrollView;
    
    public bool rateAllMode;
    
    private void OnEnable()
    {

    }

    public override void Dispatch(GachaOverviewListModel data)
    {
        // A vertical normalized position of 1 is the top of a ScrollRect, so each new dispatch
        // starts at the first row.
        ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
        Display(data);
        
    }

    public void Display(GachaOverviewListModel data)
    {
        // A null model returns before the clear, so the rows already built stay on screen.
        if(data == null)
        {
            return;
        }
        
        //既存アイテム破棄
        Utils.CleanChildren(itemOrigin);
        
        //取得してきたデータでセル作成.
        foreach(int key in data.items.RarityGroupList.Keys)
        {
            // rateAllModeがtrue ⇒ 図鑑全体のカード排出率を表示する
            if(rateAllMode)
            {
                //カードレア度
                float total = 0;
                // The heading row is cloned before the card rows so it sits above them, but it is
                // filled in only after the loop, once the rarity total is known.
                GachaOverviewNameView overviewItem = Utils.Clone(itemTemplate, itemOrigin);
                
                foreach(GachaCardList.cardData card in data.items.RarityGroupList[key])
                {
                    GachaOverviewNameView item = Utils.Clone(itemTemplate, itemOrigin);
                    string cardName = string.Format("【{0}】{1}", card.name1, card.name2);
                    string prob = string.Empty;
                    item.Display(cardName, prob);
                    total += card.percent;
                }
                // Example: cards at 22.5 and 7.5 sum to 30, so the heading shows the rarity name
                // followed by 30.000％.
                string cardRarityName = string.Format("{0} {1:0.000}％", AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)key), System.Math.Round(total, 3));
                overviewItem.Display(cardRarityName);
                
                // Empty row that separates this rarity block from the next one.
                GachaOverviewNameView nullitem = Utils.Clone(itemTemplate, itemOrigin);
                nullitem.Display(string.Empty);
            }
            else
            {
                //カードレア度
                string cardRarityName = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)key);
                GachaOverviewNameView overviewItem = Utils.Clone(itemTemplate, itemOrigin);
                overviewItem.Display(cardRarityName);

                //各レア度のカード名と排出率一覧
                foreach(GachaCardList.cardData card in data.items.RarityGroupList[key])
                {
                    GachaOverviewNameView item = Utils.Clone(itemTemplate, itemOrigin);
                    string cardName = string.Format("【{0}】{1}", card.name1, card.name2);
                    // Each card shows its own rate rounded to three decimals, e.g. 22.5 becomes
                    // 22.500％.
                    string prob = string.Format("{0:0.000}％", System.Math.Round(card.percent, 3));
                    item.Display(cardName, prob);
                }

                GachaOverviewNameView nullitem = Utils.Clone(itemTemplate, itemOrigin);
                nullitem.Display(string.Empty);
            }
        }
    }
}
