/*
 * Builds a plain card list from a PushLimitsSelectModel's pool. Each card gets a cloned prefab,
 * named with its user card id, and a long tap on it opens character details. The selection-frame
 * methods find cards by parsing those names back to ids.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

public class PushLimitsSelectMaterialView : MonoBehaviour, IView<PushLimitsSelectModel>
{
	public GameObject cardPrefab;
	public Transform origin;

    List<GameObject> cardsList_ = new List<GameObject>();

	public void Display(PushLimitsSelectModel data)
	{
		Clear();

        foreach (UserCardModel i in data.cardPool)
		{
            // The card is passed in as a parameter, so each long-tap closure captures its own
            // card.
            System.Action<UserCardModel> func = (UserCardModel userCard) =>
			{
				GameObject cardGo = Utils.CloneObject(cardPrefab, origin);
                // The name holds the id so the selection methods can parse it back; any other name
                // would make int.Parse throw.
                cardGo.name = userCard.UserCardId.ToString();
                CardView card_view = cardGo.GetComponent<CardView>();
                card_view.Display(userCard.CardModel);
                Debug.Log("BOUND LISTENER TO CARD LONG TAP");
				card_view.OnLongTap.AddListener(
					() =>
					{
						CardUtils.GoToCharacterDetails(userCard);
					}
				);
				cardsList_.Add(cardGo);
			};

			func(i);
		}
    }

    public void setSelectionFrameToCard(int id, bool state)
    {
        foreach(var gameObject in cardsList_)
        {
            if(int.Parse(gameObject.name) == id)
            {
                setSelectionFrameStatus(gameObject, state);
            }
        }
    }

    /// <summary>
    /// Turns the frame on for the matching id and off for every other card.
    /// </summary>
    public void setSelectionMainCard(int id)
    {
        foreach(var gameObject in cardsList_)
        {
            if(int.Parse(gameObject.name) == id)
            {
                setSelectionFrameStatus(gameObject, true);
            }
            else
            {
                setSelectionFrameStatus(gameObject, false);
            }
        }
    }
    
    void setSelectionFrameStatus(GameObject go, bool state)
    {
        // Passing true includes inactive children, so a hidden frame can be found and turned back
        // on; every descendant named SelectionFrame is toggled.
        var components = go.GetComponentsInChildren<Component>(true);
        foreach(var component in components)
        {
            if(component != null && component.gameObject.name == "SelectionFrame")
            {
                component.gameObject.SetActive(state);
            }
        }
    }

	/// <summary>
	/// Destroys every card object from the last Display, then empties the list.
	/// </summary>
	void Clear()
	{
		foreach(var card in cardsList_)
		{
			Destroy(card);
		}
		cardsList_.Clear();
	}
}
