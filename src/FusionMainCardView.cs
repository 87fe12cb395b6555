/*
 * Fills the base-card panel of the fusion screen. It shows the card's current level and stats next
 * to the level, stats and skill level it would reach after fusion, and shows arrows when a level
 * would rise. The three Display overloads differ in where the after-fusion level comes from:
 * experience estimated from baseExp, experience summed from the chosen material cards or items, or
 * levels already given by the caller. The first two also pass the model to a child
 * ToFusionSelectBase and rebind the long-tap. With no card selected, the texts show placeholders
 * and the arrows are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FusionMainCardView : MonoBehaviour, IView<FusionModel>
{
    public Image mainCardPortrait;
    public Sprite NoCardSelectedSprite;
    public GameObject cardPrefab;
    public CardView userCard;

    //Status
    public Text currentLevel;
    public Text currentLevelSlash;
    public Text currentLevelMax;
    public Text currentHp;
    public Text currentAtk;
    public Text currentDef;
    public Text currentVel;

    public Text nextLevel;
    public Text nextLevelSlash;
    public Text nextLevelMax;
    public Text nextHp;
    public Text nextAtk;
    public Text nextDef;
    public Text nextVel;

    public Text specialMove;
    public Text specialLevel;

    /// <summary>
    /// Arrows switched on or off together by DisplayArrow_ to mark that the card level would rise.
    /// </summary>
    public List<GameObject> arrowList;
    /// <summary>
    /// Single indicator for a skill-level rise; the first Display overload never changes it.
    /// </summary>
    public GameObject skillArrow;

    /// <summary>
    /// Estimates the after-fusion level from the main card's stored Exp plus baseExp rounded to the
    /// nearest integer, then clamps it to MaxCardLevel; the skill line here shows the card's
    /// current skill level, not a predicted one.
    /// </summary>
    public void Display(FusionModel data)
    {
        var base_ = GetComponentInChildren<ToFusionSelectBase>();
        base_.fusion = data;
        // Clearing before adding keeps repeated Display calls from stacking handlers; the lambda
        // reads data.MainCardSelected at tap time, not when it is bound.
        userCard.OnLongTap.RemoveAllListeners();

        userCard.OnLongTap.AddListener(() =>
        {
            CardUtils.GoToCharacterDetails(data.MainCardSelected);
        });

        //Normal fusion
        if (data.MainCardSelected == null)
        {
            //Top
            mainCardPortrait.sprite = NoCardSelectedSprite;
            //Cards status
            currentLevel.text = "???";
            currentHp.text = "???";
            currentAtk.text = "???";
            currentDef.text = "???";
            currentVel.text = "???";
            nextLevel.text = "???";
            nextHp.text = "???";
            nextAtk.text = "???";
            nextDef.text = "???";
            nextVel.text = "???";
            specialMove.text = String.Empty;
            specialLevel.text = "Lv";

            DisplayArrow_(false);
        }
        else
        {
            //Cards status
            userCard.Display(data.MainCardSelected.CardModel);

            int currentLevelVal = data.MainCardSelected.Level;
            // A stored level above the cap is shown as the cap and the stat lookup is given
            // MaxCardLevel instead, logging the mismatch.
            if (currentLevelVal > data.MainCardSelected.CardModel.MaxCardLevel)
            {
                currentLevelVal = data.MainCardSelected.CardModel.MaxCardLevel;
                Debug.Log("Level exceeds limit value.....FusionMainCardView.cs");
            }
            currentLevel.text = currentLevelVal.ToString();
            CardUtils.CardStat currentStats = CardUtils.GetStatsForLevel(data.MainCardSelected, currentLevelVal);
            currentHp.text = currentStats.hp.ToString();
            currentAtk.text = currentStats.atk.ToString();
            currentDef.text = currentStats.def.ToString();
            currentVel.text = currentStats.agi.ToString();

            // Example: Exp 900 and baseExp 149.6 give 900 + 150 = 1050 passed to
            // CalculateCardLevel; a result above the cap is cut back to MaxCardLevel below.
            var nextLevelVal = CardUtils.CalculateCardLevel(data.MainCardSelected.CardModel, data.MainCardSelected.Exp + Mathf.RoundToInt(data.baseExp));
            //Max Level Check
            if (nextLevelVal > data.MainCardSelected.CardModel.MaxCardLevel)
            {
                nextLevelVal = data.MainCardSelected.CardModel.MaxCardLevel;
            }
            var nextStats = CardUtils.GetStatsForLevel(data.MainCardSelected, nextLevelVal);
            nextLevel.text = nextLevelVal.ToString();
            nextHp.text = nextStats.hp.ToString();
            nextAtk.text = nextStats.atk.ToString();
            nextDef.text = nextStats.def.ToString();
            nextVel.text = nextStats.agi.ToString();
            if (data.MainCardSelected.CardModel.Skill != null)
            {
                specialMove.text = data.MainCardSelected.CardModel.Skill.Name;
                specialLevel.text = "Lv" + data.MainCardSelected.SkillLevel.ToString();
            }
            else
            {
                specialMove.text = String.Empty;
                specialLevel.text = String.Empty;
            }
            // Arrows appear only when the clamped next level is strictly above the clamped current
            // level; equal levels, including both at the cap, hide them.
            DisplayArrow_((currentLevelVal < nextLevelVal));
        }
    }

    /// <summary>
    /// isCard chooses the experience source: true sums the material cards in CardsSelected, false
    /// sums the material items in CardsSelectedItem. Both the card level and the skill level are
    /// looked up from the summed totals through the master manager and then clamped to their caps.
    /// </summary>
    public void Display(FusionModel data, bool isCard)
    {
        var base_ = GetComponentInChildren<ToFusionSelectBase>();
        base_.fusion = data;
        userCard.OnLongTap.RemoveAllListeners();
        userCard.OnLongTap.AddListener(() =>
        {
            CardUtils.GoToCharacterDetails(data.MainCardSelected);
        });

        //Normal fusion
        if (data.MainCardSelected == null)
        {
            //Top
            mainCardPortrait.sprite = NoCardSelectedSprite;
            //Cards status
            currentLevel.text = "???";
            currentLevelMax.text = "???";
            currentHp.text = "???";
            currentAtk.text = "???";
            currentDef.text = "???";
            currentVel.text = "???";
            nextLevel.text = "???";
            nextLevelMax.text = "???";
            nextHp.text = "???";
            nextAtk.text = "???";
            nextDef.text = "???";
            nextVel.text = "???";
            specialMove.text = String.Empty;
            specialLevel.text = "Lv";

            DisplayArrow_(false);
            DisplaySkillArrow_(false);
        }
        else
        {
            //Cards status
            userCard.Display(data.MainCardSelected.CardModel);

            int currentLevelVal     = data.MainCardSelected.Level;
            // Kept unclamped for the skill-arrow comparison at the end.
            int currentSkillLevel   = data.MainCardSelected.SkillLevel;
            int currentMaxLevelVal  = data.MainCardSelected.CardModel.MaxCardLevel;

            if (currentLevelVal > data.MainCardSelected.CardModel.MaxCardLevel)
            {
                currentLevelVal = data.MainCardSelected.CardModel.MaxCardLevel;
                Debug.Log("Level exceeds limit value.....FusionMainCardView.cs");
            }
            currentLevel.text    = currentLevelVal.ToString();
            currentLevelMax.text = currentMaxLevelVal.ToString();
            CardUtils.CardStat currentStats = CardUtils.GetStatsForLevel(data.MainCardSelected, currentLevelVal);
            currentHp.text  = currentStats.hp.ToString();
            currentAtk.text = currentStats.atk.ToString();
            currentDef.text = currentStats.def.ToString();
            currentVel.text = currentStats.agi.ToString();
            //Update Level
            int nextLevelVal  = 1;
            int nextSkillLevel = 1;
            if (isCard)
            {
                // Totals are absolute experience, not a gain: materials worth 300 on a card
                // already holding 1200 give 1500, which geLevelCard maps to a level.
                int sumGainExp    = (int)UISceneFusion.GetExp(data.CardsSelected) + data.MainCardSelected.Exp;
			    nextLevelVal      = AW_MasterManager.MasterManager.Instanse.geLevelCard(sumGainExp);
                // SKILL
                int sumGainSklExp = (int)UISceneFusion.GetSkillExp(data.MainCardSelected, data.CardsSelected) + data.MainCardSelected.CardSkillExp;
                nextSkillLevel    = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(sumGainSklExp);
            } else {
                int sumGainExp    = (int)UISceneFusion.GetItemExp(data.CardsSelectedItem) + data.MainCardSelected.Exp;
			    nextLevelVal      = AW_MasterManager.MasterManager.Instanse.geLevelCard(sumGainExp);
                // SKILL
                int sumGainSklExp = (int)UISceneFusion.GetItemSkillExp(data.CardsSelectedItem) + data.MainCardSelected.CardSkillExp;
                nextSkillLevel    = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(sumGainSklExp);
            }
            //Max Level Check
            if (nextLevelVal > data.MainCardSelected.CardModel.MaxCardLevel)
            {
                nextLevelVal = data.MainCardSelected.CardModel.MaxCardLevel;
            }

            // The skill cap applies only when the card has a skill; without one nextSkillLevel
            // stays unclamped, is not displayed, but still feeds the skill-arrow check.
            if (data.MainCardSelected.CardModel.Skill != null)
            {
                if(nextSkillLevel > data.MainCardSelected.CardModel.Skill.MaxLevel)
                {
                    nextSkillLevel = data.MainCardSelected.CardModel.Skill.MaxLevel;
                }
            }

            var nextStats = CardUtils.GetStatsForLevel(data.MainCardSelected, nextLevelVal);
            nextLevel.text    = nextLevelVal.ToString();
            nextLevelMax.text = currentMaxLevelVal.ToString();
            nextHp.text       = nextStats.hp.ToString();
            nextAtk.text      = nextStats.atk.ToString();
            nextDef.text      = nextStats.def.ToString();
            nextVel.text      = nextStats.agi.ToString();
            if (data.MainCardSelected.CardModel.Skill != null)
            {
                specialMove.text  = data.MainCardSelected.CardModel.Skill.Name;
                // Unlike the first overload, the label shows the predicted skill level rather than
                // the current one.
                specialLevel.text = "Lv" + nextSkillLevel.ToString();
            }
            else
            {
                specialMove.text = String.Empty;
                specialLevel.text = String.Empty;
            }
            DisplayArrow_((currentLevelVal < nextLevelVal));
            DisplaySkillArrow_((currentSkillLevel < nextSkillLevel));
        }
    }

    /// <summary>
    /// Shows a before/after comparison from levels the caller has already worked out, clamping them
    /// to the card's caps; it neither sets a ToFusionSelectBase nor rebinds the long-tap.
    /// </summary>
    public void Display(UserCardModel userCardModel, int fusionedLevel, int fusionedSkillLevel, bool isCard)
    {
        // This overload displays the card by CardId rather than by CardModel.
        userCard.Display(userCardModel.CardId);
        int currentLevelVal     = userCardModel.Level;
        int currentSkillLevel   = userCardModel.SkillLevel;
        int currentMaxLevelVal  = userCardModel.CardModel.MaxCardLevel;
        if (currentLevelVal > userCardModel.CardModel.MaxCardLevel)
        {
            currentLevelVal = userCardModel.CardModel.MaxCardLevel;
            Debug.Log("Level exceeds limit value.....FusionMainCardView.cs");
        }
        //Update Stats
        currentLevel.text    = currentLevelVal.ToString();
        currentLevelMax.text = currentMaxLevelVal.ToString();
        CardUtils.CardStat currentStats = CardUtils.GetStatsForLevel(userCardModel, currentLevelVal);
        currentHp.text       = currentStats.hp.ToString();
        currentAtk.text      = currentStats.atk.ToString();
        currentDef.text      = currentStats.def.ToString();
        currentVel.text      = currentStats.agi.ToString();
        //Update Next Level
        int nextLevelVal  = fusionedLevel;
        int nextSkillLevel = fusionedSkillLevel;
        //Max Level Check
        if (nextLevelVal > userCardModel.CardModel.MaxCardLevel)
        {
            nextLevelVal = userCardModel.CardModel.MaxCardLevel;
        }

        if (userCardModel.CardModel.Skill != null)
        {
            if (nextSkillLevel > userCardModel.CardModel.Skill.MaxLevel)
            {
                nextSkillLevel = userCardModel.CardModel.Skill.MaxLevel;
            }
        }

        var nextStats = CardUtils.GetStatsForLevel(userCardModel, nextLevelVal);
        nextLevel.text    = nextLevelVal.ToString();
        nextLevelMax.text = currentMaxLevelVal.ToString();
        nextHp.text       = nextStats.hp.ToString();
        nextAtk.text      = nextStats.atk.ToString();
        nextDef.text      = nextStats.def.ToString();
        nextVel.text      = nextStats.agi.ToString();
        if (userCardModel.CardModel.Skill != null)
        {
            specialMove.text  = userCardModel.CardModel.Skill.Name;
            specialLevel.text = "Lv" + nextSkillLevel.ToString();
        }
        else
        {
            specialMove.text  = String.Empty;
            specialLevel.text = String.Empty;
        }
        DisplayArrow_((currentLevelVal < nextLevelVal));
        DisplaySkillArrow_((currentSkillLevel < nextSkillLevel));
    }

    /// <summary>
    /// Every arrow in the list gets the same state; an empty list leaves nothing to change.
    /// </summary>
    void DisplayArrow_(bool isLevelUp)
    {
        for (int i = 0; i < arrowList.Count; i++)
        {
            arrowList[i].SetActive(isLevelUp);
        }
    }

    void DisplaySkillArrow_(bool isLevelUp)
    {
        skillArrow.SetActive(isLevelUp);
    }

    public void Reset()
    {
    }
}
