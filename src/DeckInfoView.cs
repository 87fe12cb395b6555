/*
 * Fills a card information panel with four status values, skill, ability and an attribute icon.
 * Display(DeckInfoModel) takes stats from CardUtils, merging sub cards when they are present, and
 * shows "???" placeholders when there is no main card. BeforeDisplay and the dictionary overload
 * of Display both combine a deck slot's cards with CardUtils.CalculateAvaterParam. They write to
 * the before_ or after_ text fields, along with the difference from the stats of the card stored
 * under key 0. The attribute icon loads asynchronously through AssetBundleManager, so its sprite
 * appears only when the loader callback fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AssetBundles;



public class DeckInfoView : MonoBehaviour, IView<DeckInfoModel>
{
    /// <summary>
    /// Combined status written by BeforeDisplay as four newline-separated values.
    /// </summary>
    public Text before_Status;
    // 強化時加算ステータス
    public Text befor_Add_Status;
    /// <summary>
    /// Written by both Display overloads; the model overload includes stat labels, the dictionary
    /// overload prints bare numbers.
    /// </summary>
    public Text after_Status;
    // 選択時加算ステータス
    public Text after_Add_Status;
    public Text skillName;
    public Text skillDescription;
    /// <summary>
    /// Hidden when there is no data; it is shown again only from a loader callback that received a
    /// non-null sprite.
    /// </summary>
    public Image skillAttribute;
    public Text skillLevel;
    public Text abilityName;
    public Text abilityDescription;
    /// <summary>
    /// Hidden and shown together with the after object, depending on the isChange argument of the
    /// dictionary Display overload.
    /// </summary>
    public Text arrow;
    public GameObject after;

    /// <summary>
    /// Writes only after_Status, never after_Add_Status, so any earlier bonus text stays as it was.
    /// </summary>
    public void Display( DeckInfoModel data)
    {
        if( data.MainUserCard != null )
        {
            CardUtils.CardStat stats;
            // With sub cards, the shown stats are the main card's final stats after CardUtils
            // applies the subs; otherwise they are the card's own stats.
            if( data.SubUserCards != null )
            {
                stats = CardUtils.GetFinalStatsForMain( data.MainUserCard, data.SubUserCards);
            }
            else
            {
                stats = CardUtils.GetStatsForCard( data.MainUserCard );
            }
            var format = "ＨＰ: {0} \n攻撃力:{1}\n防御力:{2}\n素早さ:{3}";
            after_Status.text = string.Format( format, stats.hp, stats.atk, stats.def, stats.agi );
            // A card model without a skill gets "???" in all three skill fields, including the
            // level.
            if( data.MainUserCard.CardModel.Skill != null )
            {
                skillName.text = data.MainUserCard.CardModel.Skill.Name;
                skillDescription.text = data.MainUserCard.CardModel.Skill.Description;
                skillLevel.text = string.Format( "Lv.{0}", data.MainUserCard.SkillLevel );
            }
            else
            {
                skillName.text = "???";
                skillDescription.text = "???";
                skillLevel.text = "???";
            }

            if( data.MainUserCard.CardModel.CardAbility != null )
            {
                abilityName.text = data.MainUserCard.CardModel.CardAbility.Name;
                abilityDescription.text = data.MainUserCard.CardModel.CardAbility.Description;
            }
            else
            {
                abilityName.text = "???";
                abilityDescription.text = "???";
            }
            // 属性の表示
            ChildrenAssetLoader mci_loader_add = new ChildrenAssetLoader();
            mci_loader_add.parentName = Utility.GetBundlePath (Utility.PathList.TYPE_PATH);
            
            // The icon's asset name comes from the card model's attribute type id inside the type
            // bundle path.
            mci_loader_add.childrenName = CardPaths.Type( data.MainUserCard.CardModel.AttributeTypeId );
            // If the load yields no sprite, the icon keeps whatever sprite and active state it had
            // before.
            mci_loader_add.LoadCompCallbackSprite = (Sprite asset) => {
                if( asset )
                {
                    skillAttribute.gameObject.SetActive( true );
                    skillAttribute.sprite = asset;
                }
            };
            AssetBundleManager.Instance.LoadAssetStorage (mci_loader_add);
        }
        else
        {
            // No main card: every field gets a placeholder and the attribute icon is hidden right
            // away, without a load.
            var format = "ＨＰ: ??? \n攻撃力:???\n防御力:???\n素早さ:???";
            after_Status.text = format;
            skillName.text = "???";
            skillDescription.text = "???";
            skillLevel.text = "???";
            abilityName.text = "???";
            abilityDescription.text = "???";
            // 属性隠す
            skillAttribute.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// With addparam false, befor_Add_Status keeps its previous text; only the combined totals are
    /// rewritten.
    /// </summary>
    public void BeforeDisplay(Dictionary<int,int> user_card_ids, AW_DataClasses.UserCardList user_cards, bool addparam=true)
    {
        // A null result means there is nothing to combine, and the panel shows zeros; otherwise
        // keys 1 to 4 are printed as HP, attack, defense and speed.
        Dictionary<int, int> avater_param = CardUtils.CalculateAvaterParam(user_card_ids, user_cards);
        // case param#0
        if(avater_param == null)
        {    
            var format = "{0}\n{1}\n{2}\n{3}";
            var format_add = "+{0}\n+{1}\n+{2}\n+{3}";
            before_Status.text = string.Format(format,0,0,0,0);
            // 強化時加算ステータス
            befor_Add_Status.text = string.Format(format_add,0,0,0,0);
            skillAttribute.gameObject.SetActive(false);
        }else{
            // view update
            var format = "{0}\n{1}\n{2}\n{3}";
            var format_add = "+{0}\n+{1}\n+{2}\n+{3}";
            // The key 0 entry of user_card_ids selects the base card; a missing key throws
            // KeyNotFoundException. For example, a total HP of 1200 with a base hp of 1000 prints
            // "+200".
            int hp = user_cards.List[user_card_ids[0]].hp;
            int atk = user_cards.List[user_card_ids[0]].atk;
            int def = user_cards.List[user_card_ids[0]].def;
            int spd = user_cards.List[user_card_ids[0]].spd;

            before_Status.text = string.Format(format, avater_param[1], avater_param[2], avater_param[3], avater_param[4]);

            if(addparam){
                befor_Add_Status.text = string.Format(format_add, avater_param[1] - hp, avater_param[2] - atk, avater_param[3] - def, avater_param[4] - spd );
            }

        }
    }
    public void Display( Dictionary<int,int> user_card_ids, AW_DataClasses.UserCardList user_cards, bool isChange )
    {
        // スキル、アビリティ、ステータスの反映
        Dictionary<int, int> avater_param = CardUtils.CalculateAvaterParam(user_card_ids, user_cards);

        // Both markers are hidden first, so each call resets them before isChange decides whether
        // to show them.
        arrow.gameObject.SetActive(false);
        after.SetActive(false);
        if(isChange)
        {
            arrow.gameObject.SetActive(true);
            after.SetActive(true);
        }
        // case param#0
        if(avater_param == null)
        {    
            // The null case clears every field, including the bonus line to "+0" four times and
            // the attribute icon.
            var format = "{0}\n{1}\n{2}\n{3}";
            var format_add = "+{0}\n+{1}\n+{2}\n+{3}";
            after_Status.text = string.Format(format,0,0,0,0);
            skillName.text = "???";
            skillDescription.text = "???";
            skillLevel.text = "???";
            abilityName.text = "???";
            abilityDescription.text = "???";
            after_Add_Status.text = string.Format(format_add,0,0,0,0);
            skillAttribute.gameObject.SetActive(false);
        }else{
            // view update
            var format = "{0}\n{1}\n{2}\n{3}";
            var format_add = "+{0}\n+{1}\n+{2}\n+{3}";
            int hp = user_cards.List[user_card_ids[0]].hp;
            int atk = user_cards.List[user_card_ids[0]].atk;
            int def = user_cards.List[user_card_ids[0]].def;
            int spd = user_cards.List[user_card_ids[0]].spd;

            after_Status.text = string.Format(format, avater_param[1], avater_param[2], avater_param[3], avater_param[4]);
            after_Add_Status.text = string.Format(format_add, avater_param[1] - hp, avater_param[2] - atk, avater_param[3] - def, avater_param[4] - spd );
            //now->after Skill
            int skill_id = user_cards.List[user_card_ids[0]].skill_id;
            // Ids of zero or less mean the card has no skill or ability, and the matching fields
            // get placeholders.
            int ability_id = user_cards.List[user_card_ids[0]].ability_id;
            int attribute = user_cards.List[user_card_ids[0]].attribute;

            if(skill_id > 0 ){
                // Skill Name
                skillName.text = AW_MasterManager.MasterManager.Instanse.SkillMaster[skill_id].name.Replace("＿","\n");
                // A full-width underscore in the master text becomes a line break, so long names
                // and descriptions can span lines.
                skillDescription.text = AW_MasterManager.MasterManager.Instanse.SkillMaster[skill_id].description_text.Replace("＿","\n");
                // Skill Lv
                skillLevel.text = string.Format("Lv.{0}",user_cards.List[user_card_ids[0]].skill_level);
                

            }else{
                skillName.text = "???";
                skillDescription.text = "???";
                skillLevel.text = "???";
            }
            // Abl Name
            if(ability_id > 0 ){
                // Unlike a missing skill, a missing ability shows a "none" label and a sentence
                // rather than "???".
                abilityName.text = AW_MasterManager.MasterManager.Instanse.AbilityMaster[ability_id].name.Replace("＿","\n");
                abilityDescription.text =AW_MasterManager.MasterManager.Instanse.AbilityMaster[ability_id].description_text.Replace("＿","\n");
            }else{
                abilityName.text = 
                    "なし";
                abilityDescription.text = "アビリティがありません。";

            }
            
            // Skill Attribute
            ChildrenAssetLoader mci_loader_add = new ChildrenAssetLoader();
            // The attribute comes from the base card's data here, not from a card model as in the
            // other overload.
            mci_loader_add.parentName = Utility.GetBundlePath (Utility.PathList.TYPE_PATH);
            
            mci_loader_add.childrenName = CardPaths.Type( attribute );
            mci_loader_add.LoadCompCallbackSprite = (Sprite asset) => {
                if( asset )
                {
                    skillAttribute.gameObject.SetActive( true );
                    skillAttribute.sprite = asset;
                }
            };
            AssetBundleManager.Instance.LoadAssetStorage (mci_loader_add);
            
        }
        
    }


}
