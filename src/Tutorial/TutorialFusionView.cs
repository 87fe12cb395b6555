/*
 * Shows the material slots, exp and coin cost on the tutorial fusion screen, and decides whether
 * the start button can be pressed. Display fills the fusionCards slots in order from the selected
 * cards or, in the two-argument overload, from the selected items, then resets the remaining slots
 * to the empty sprite. Each card slot gets a long-tap listener that opens that card's details.
 * Listeners are cleared first, so repeated Display calls do not stack them.
 */
using System;
using System.Collections.Generic;
using AW_GameDefine;
using AW_GameInfoManager;
using static GameUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class TutorialFusionView : MonoBehaviour, IView<FusionModel>
    {
        public Sprite NoCardSelectedSprite;

        public GameObject cardPrefab;

        /// <summary>
        /// Each slot needs CardView and Image components. The one-argument Display indexes one slot
        /// per selected card, so more selections than slots throw; the two-argument one fills only
        /// up to the slot count.
        /// </summary>
        public GameObject[] fusionCards = new GameObject[10];
        public Text grantExp;
        public Text spendValue;

        public Button startFusion;

        public void Display(FusionModel data)
        {
            var toFusionSelectBase = GetComponentsInChildren<ToFusionSelectBase>();
            foreach (var fusionSelect in toFusionSelectBase)
            {
                fusionSelect.fusion = data;
            }

            int cardPos = 0;
            for (; cardPos < data.CardsSelected.Count; cardPos++)
            {
                // The index is passed in and the card copied to a local, so each long-tap listener
                // keeps its own card instead of the shared loop variable.
                Action<int> action = new Action<int>((int n) =>
                {
                    UserCardModel userCardModel = data.CardsSelected[n];
                    CardView cardView = fusionCards[n].GetComponent<CardView>();
                    cardView.OnLongTap.RemoveAllListeners();
                    cardView.OnLongTap.AddListener(() =>
                    {
                        CardUtils.GoToCharacterDetails(userCardModel);
                    });
                    cardView.Display(userCardModel.CardModel);
                });
                action(cardPos);
            }

            // Continues from where the filled slots stopped, so only the unused slots are cleared.
            for (; cardPos < fusionCards.Length; cardPos++)
            {
                fusionCards[cardPos].GetComponent<CardView>().OnLongTap.RemoveAllListeners();
                fusionCards[cardPos].GetComponent<Image>().sprite = NoCardSelectedSprite;
            }

            UpdateGrantExp(data.baseExp, null);
            UpdateSpendValue(data.spendValue, null);
        }

        public void Display(FusionModel data, bool isCards)
        {
            var toFusionSelectBase = GetComponentsInChildren<ToFusionSelectBase>();
            foreach (var fusionSelect in toFusionSelectBase)
            {
                fusionSelect.fusion = data;
            }

            int cardPos = 0;
            int count;
            int max = fusionCards.Length;

            if (isCards)
            {
                count = data.CardsSelected.Count;

                // Set Card
                for (; cardPos < max; cardPos++)
                {
                    CardView cardView = fusionCards[cardPos].GetComponent<CardView>();
                    cardView.OnLongTap.RemoveAllListeners();
                    if (cardPos < count)
                    {
                        // Declared inside the loop, so each listener captures its own card.
                        UserCardModel userCardModel = data.CardsSelected[cardPos];

                        cardView.OnLongTap.AddListener(() =>
                        {
                            CardUtils.GoToCharacterDetails(userCardModel);
                        });

                        cardView.Display(userCardModel.CardModel);
                    }
                    else
                    {
                        fusionCards[cardPos].GetComponent<Image>().sprite = NoCardSelectedSprite;
                    }
                }
            }
            else
            {
                count = data.CardsSelectedItem.Count;

                for (; cardPos < max; cardPos++)
                {
                    CardView cardView = fusionCards[cardPos].GetComponent<CardView>();
                    cardView.OnLongTap.RemoveAllListeners();
                    if (cardPos < count)
                    {
                        UserItemDisplayModel itemModel = data.CardsSelectedItem[cardPos];

                        // Item slots get no long-tap listener, only the cleared one.
                        cardView.Display(itemModel, true, false);
                    }
                    else
                    {
                        fusionCards[cardPos].GetComponent<Image>().sprite = NoCardSelectedSprite;
                    }
                }
            }


            // The campaign table depends on the player level from UserStatusManager and is passed
            // to both update methods.
            Dictionary<GameDefine.CampaignType, int> Camp = AW_GameInfoManager.GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);
            UpdateGrantExp(data.baseExp, Camp);
            UpdateSpendValue(data.spendValue, Camp);

            // Start is enabled only with a base card, at least one material in the active mode,
            // and money of at least spendValue; for example, money 1000 against spendValue 1200
            // keeps it disabled.
            float money = UserStatusManager.Instance.UserStatusModel.Money;

            bool toIntereact = false;

            if (isCards)
            {
                if (data.CardsSelected.Count > 0 && data.MainCardSelected != null &&
                    money >= data.spendValue)
                {
                    toIntereact = true;
                }
                else
                {
                    toIntereact = false;
                }
                startFusion.interactable = toIntereact;
            }
            else
            {
                if (data.CardsSelectedItem.Count > 0 && data.MainCardSelected != null &&
                    money >= data.spendValue)
                {
                    toIntereact = true;
                }
                else
                {
                    toIntereact = false;
                }
                startFusion.interactable = toIntereact;
            }

        }

        public void UpdateGrantExp(float exp, Dictionary<GameDefine.CampaignType, int> Camp =null)
        {
            // The cast truncates toward zero, so 12.9 shows as 12.
            int grantExp_ = (int)exp;
            this.grantExp.text = grantExp_.ToString();
        }

        public void UpdateSpendValue(float money, Dictionary<GameDefine.CampaignType, int> Camp = null)
        {
            // Truncated the same way, so a cost of 649.5 shows as 649.
            int money_ = (int)money;
            this.spendValue.text = money_.ToString();
        }

        public void Reset()
        {
        }
    }
}
