/*
 * Fills the base-card panel of the tutorial fusion screen. Both Display overloads hand the model
 * to the child ToFusionSelectBase. When no base card is chosen they fill every stat with ???;
 * otherwise they show the first party member's stats from the tutorial data. The two-argument
 * overload also shows the after-fusion stats from tutorial_data.after_fusion_status when at least
 * one non-null card is selected, and toggles the level-up arrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static GameUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class TutorialFusionMainCardView : MonoBehaviour, IView<FusionModel>
    {
        public Image mainCardPortrait;
        public Sprite NoCardSelectedSprite;

        public GameObject cardPrefab;

        public CardView userCard;

        public Text currentLevel;
        public Text currentHp;
        public Text currentAtk;
        public Text currentDef;
        public Text currentVel;

        public Text nextLevel;
        public Text nextHp;
        public Text nextAtk;
        public Text nextDef;
        public Text nextVel;

        public Text specialMove;
        public Text specialLevel;

        /// <summary>
        /// Level-up indicators, shown or hidden together by DisplayArrow_.
        /// </summary>
        public List<GameObject> arrowList;

        /// <summary>
        /// Current stats always come from party_data[0] rather than from the selected card, so the
        /// tutorial data needs at least one party entry. This overload leaves the next-stat fields
        /// as they were when a card is selected.
        /// </summary>
        public void Display(FusionModel data)
        {
            // A ToFusionSelectBase must exist under this object, or this assignment throws
            // NullReferenceException.
            GetComponentInChildren<ToFusionSelectBase>().fusion = data;
            if (data.MainCardSelected == null)
            {
                mainCardPortrait.sprite = NoCardSelectedSprite;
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

                specialMove.text = string.Empty;
                specialLevel.text = "Lv";
            }
            else
            {
                TutorialData tData = TutorialBootManager.Instance.tutorial_data;

                userCard.Display(data.MainCardSelected.CardModel);

                currentLevel.text = tData.party_data[0].status.level.ToString();
                currentHp.text = tData.party_data[0].status.hp.ToString();
                currentAtk.text = tData.party_data[0].status.atk.ToString();
                currentDef.text = tData.party_data[0].status.def.ToString();
                currentVel.text = tData.party_data[0].status.spd.ToString();

                specialMove.text = tData.party_data[0].skill_name;
                specialLevel.text = tData.party_data[0].skill_level.ToString();
            }
        }

        public void Display(FusionModel data, bool isCard)
        {
            GetComponentInChildren<ToFusionSelectBase>().fusion = data;
            if (data.MainCardSelected == null)
            {
                mainCardPortrait.sprite = NoCardSelectedSprite;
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

                specialMove.text = string.Empty;
                specialLevel.text = "Lv";
                DisplayArrow_(false);
            }
            else
            {
                TutorialData tData = TutorialBootManager.Instance.tutorial_data;

                userCard.Display(data.MainCardSelected.CardModel);

                currentLevel.text = tData.party_data[0].status.level.ToString();
                currentHp.text = tData.party_data[0].status.hp.ToString();
                currentAtk.text = tData.party_data[0].status.atk.ToString();
                currentDef.text = tData.party_data[0].status.def.ToString();
                currentVel.text = tData.party_data[0].status.spd.ToString();

                userCard.Display(data.MainCardSelected.CardModel);
                int currentLevel_ = tData.party_data[0].status.level;
                currentLevel.text = currentLevel_.ToString();
                // nextExp actually holds a level: 1 with no materials, otherwise the after-fusion
                // level. Arrows show only when the current level is below it; for example, current
                // 5 and after-fusion 7 shows them, while with no materials any level of 1 or more
                // hides them.
                int nextExp = 1;
                
                // Null entries are skipped, so a list holding only nulls counts as no selection.
                if ( data.CardsSelected.Where(x => x != null).Count() > 0 )
                {
                    nextExp = tData.after_fusion_status.level;
                    nextLevel.text = tData.after_fusion_status.level.ToString();
                    nextHp.text = tData.after_fusion_status.hp.ToString();
                    nextAtk.text = tData.after_fusion_status.atk.ToString();
                    nextDef.text = tData.after_fusion_status.def.ToString();
                    nextVel.text = tData.after_fusion_status.spd.ToString();
                }
                else
                {
                    nextLevel.text = "???";
                    nextHp.text = "???";
                    nextAtk.text = "???";
                    nextDef.text = "???";
                    nextVel.text = "???";
                }
                specialMove.text = tData.party_data[0].skill_name;
                specialLevel.text =  "Lv" + tData.party_data[0].skill_level.ToString();

                DisplayArrow_(currentLevel_ < nextExp);
            }
        }

        /// <summary>
        /// Every arrow gets the same active state.
        /// </summary>
        private void DisplayArrow_(bool isLevelUp)
        {
            for (int i = 0; i < arrowList.Count; i++)
            {
                arrowList[i].SetActive(isLevelUp);
            }
        }

        public void Reset()
        {
        }
    }
}
