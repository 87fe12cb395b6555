/*
 * Draws the material slots of the fusion screen and the experience granted and money cost, and
 * decides whether the start and recommend buttons can be pressed. Each Display call first passes
 * the model to every child ToFusionSelectBase. It then fills slots from the front with the
 * selected cards or items and resets the rest to the empty sprite. The cost shown and checked
 * against the player's money is the campaign-adjusted value returned by UpdateSpendValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FusionView : MonoBehaviour, IView<FusionModel>
{
    public Sprite NoCardSelectedSprite;
    public GameObject cardPrefab;
    public Text grantExp;
    public Text spendValue;
    public Button startFusion;
    public Button recommendButton;
    /// <summary>
    /// Material slots filled in index order; each needs both a CardView and an Image component.
    /// </summary>
    public GameObject[] fusionCards = new GameObject[10];

    public void Display(FusionModel data)
    {
        foreach (ToFusionSelectBase b in GetComponentsInChildren<ToFusionSelectBase>())
        {
            b.fusion = data;
        }
        // Slots are indexed by selection position, so CardsSelected.Count must not exceed
        // fusionCards.Length.
        for (int i = 0; i < data.CardsSelected.Count; i++)
        {
            // Each call gets its own model local, so every long-tap listener opens its own card.
            Action<int> proc = (int n) =>
                {
                    var model = data.CardsSelected[n];
                    CardView card = fusionCards[n].GetComponent<CardView>();
                    card.OnLongTap.RemoveAllListeners();
                    card.OnLongTap.AddListener(() =>
                   {
                       CardUtils.GoToCharacterDetails(model);
                   });
                    card.Display(model.CardModel);
                };
            proc(i);
        }

        for (int i = data.CardsSelected.Count; i < fusionCards.Length; i++)
        {
            fusionCards[i].GetComponent<CardView>().OnLongTap.RemoveAllListeners();
            fusionCards[i].GetComponent<Image>().sprite = NoCardSelectedSprite;
        }
        UpdateGrantExp(data.baseExp);
        UpdateSpendValue(data.spendValue);
    }

    /// <summary>
    /// isCards picks whether the slots show CardsSelected or CardsSelectedItem; item slots get no
    /// long-tap handler.
    /// </summary>
    public void Display(FusionModel data, bool isCards)
    {
        foreach (ToFusionSelectBase b in GetComponentsInChildren<ToFusionSelectBase>())
        {
            b.fusion = data;
        }
        int i = 0;
        int selectCnt = 0;
        int slotCnt = fusionCards.Length;
        if (isCards)
        {
            selectCnt = data.CardsSelected.Count;
            for (; i < slotCnt; i++)
            {
                CardView card = fusionCards[i].GetComponent<CardView>();
                // Every slot loses its old listeners first, so slots past the selection end up
                // with none.
                card.OnLongTap.RemoveAllListeners();
                if (i < selectCnt)
                {
                    var userCardData = data.CardsSelected[i];
                    card.OnLongTap.AddListener(() =>
                    {
                        CardUtils.GoToCharacterDetails(userCardData);
                    });
                    card.Display(userCardData.CardModel);
                }
                else
                {
                    fusionCards[i].GetComponent<Image>().sprite = NoCardSelectedSprite;
                }
            }
        }
        else
        {
            selectCnt = data.CardsSelectedItem.Count;
            for (; i < slotCnt; i++)
            {
                CardView card = fusionCards[i].GetComponent<CardView>();
                card.OnLongTap.RemoveAllListeners();
                if (i < selectCnt)
                {
                    var item = data.CardsSelectedItem[i];
                    card.Display(item, true, false);
                }
                else
                {
                    fusionCards[i].GetComponent<Image>().sprite = NoCardSelectedSprite;
                }
            }
        }
        // Campaigns depend on the player's level; they feed both the cost shown and the cost used
        // for the start-button check.
        var campains = AW_GameInfoManager.GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);
        UpdateGrantExp(data.baseExp, campains);
        int spendCost = UpdateSpendValue(data.spendValue, campains);



        var playerMoney = (float)UserStatusManager.Instance.UserStatusModel.Money;
        bool isStartEnable = false;
        if (isCards)
        {
            // Start needs at least one material, a base card, and enough money for the adjusted
            // cost.
            if (data.CardsSelected.Count > 0 && data.MainCardSelected != null && (playerMoney >= spendCost))
            {
                isStartEnable = true;
            }
            else
            {
                isStartEnable = false;
            }
            startFusion.interactable = isStartEnable;
        }
        else
        {
            if (data.CardsSelectedItem.Count > 0 && data.MainCardSelected != null && (playerMoney >= spendCost))
            {
                isStartEnable = true;
            }
            else
            {
                isStartEnable = false;
            }
            startFusion.interactable = isStartEnable;
        }

        if (data.MainCardSelected != null)
        {
            // Recommend is offered only while the base card is below its cap.
            if (data.MainCardSelected.Level < data.MainCardSelected.CardModel.MaxCardLevel)
            {
                recommendButton.interactable = true;
            }
            else
            {
                recommendButton.interactable = false;
            }
        }
        else
        {
            recommendButton.interactable = false;
        }
    }

    public void UpdateGrantExp(float exp, Dictionary<AW_GameDefine.GameDefine.CampaignType, int> Camp = null)
    {
        // The cast truncates, so 12.9 shows as 12.
        int resultExp = (int)exp;
        // EXPはここでは計算しない
        grantExp.text = resultExp.ToString();
    }

    /// <summary>
    /// Applies a CombineCardMoney campaign as a percentage and rounds half up: 333 at 50 gives
    /// 166.5 + 0.5 = 167. The text turns red when the player cannot afford the result, which is
    /// also returned.
    /// </summary>
    public int UpdateSpendValue(float money, Dictionary<AW_GameDefine.GameDefine.CampaignType, int> Camp = null)
    {
        int resultMoney = (int)money;
        if (Camp != null)
        {
            if (Camp.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineCardMoney))
            {
                resultMoney = (int)(money * Camp[AW_GameDefine.GameDefine.CampaignType.CombineCardMoney] / 100f + 0.5f);
            }
        }
        spendValue.text = resultMoney.ToString();
        if (UserStatusManager.Instance.UserStatusModel.Money < resultMoney)
        {
            spendValue.color = Color.red;
        }
        else
        {
            spendValue.color = Color.white;
        }
        return resultMoney;
    }

    public void Reset()
    {
    }

}
