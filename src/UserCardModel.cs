/*
 * Represents one card a user owns. Progress counters and levels are kept in fields, the card's
 * master data in a CardModel, and a CardList record backs the stat and obtain-date properties. The
 * copy constructor gives the copy its own CardModel but takes the CardList as is. Hp, Attack,
 * Defence, Agility and Obtain have empty setters, so those values change only by assigning a
 * different CardList.
 */
using UnityEngine;
using System;

[Serializable]
public class UserCardModel : Model{
    private CardModel cardModel;

    private int cardId;
    private int friendshipPoints;
    private int exp;
    private int overlapCount;
    private int cardSkillExp;
    private int userCardId;
    private int level;
    private int skillLevel;
    private bool detailLoaded;
    private AW_DataClasses.UserCardList.CardList cardList;
    private bool canEvolution;

	public UserCardModel(UserCardModel origin):base(origin)
	{
		if(origin == null) return;

		// A new CardModel is built from the source's one through CardModel's copy constructor, so
		// the copy holds a separate CardModel instance.
		cardModel = new CardModel(origin.cardModel);
		cardId = origin.cardId;
	    friendshipPoints = origin.friendshipPoints;
		exp = origin.exp;
		overlapCount = origin.overlapCount;
		cardSkillExp = origin.cardSkillExp;
		userCardId = origin.userCardId;
		level = origin.level;
		skillLevel = origin.skillLevel;
		detailLoaded = origin.detailLoaded;
		// Unlike cardModel, cardList is assigned directly rather than rebuilt.
		cardList = origin.CardList;
		canEvolution = origin.canEvolution;
	}

    public UserCardModel()
    {
    }

    public int CardId
    {
        get
        {
            return cardId;
        }
        set
        {
            cardId = value;
        }
    }

	public int UserCardId
	{
		get
		{
			return userCardId;
		}
		set
		{
			userCardId = value;
		}
	}

    public int FriendshipPoints
    {
        get
        {
            return friendshipPoints;
        }
        set
        {
            friendshipPoints = value;
        }
    }

    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            exp = value;
        }
    }

    public int OverlapCount
    {
        get
        {
            return overlapCount;
        }
        set
        {
	        overlapCount = value;
        }
    }

    public int CardSkillExp
    {
        get { return cardSkillExp; }
        set { cardSkillExp = value; }
    }

    public CardModel CardModel
    {
        get
        {
            return cardModel;
        }
        set
        {
            cardModel = value;
        }
    }

    /// <summary>
    /// Level and SkillLevel are stored in this object's own fields and are not derived from
    /// CardList.
    /// </summary>
    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public int SkillLevel
    {
        get
        {
            return skillLevel;
        }
        set
        {
            skillLevel = value;
        }
    }

    public int Hp
    {
        // Returns the hp field of the current CardList; a value written to Hp is discarded.
        get { return cardList.hp; }
        set { }
    }

    public int Attack
    {
        get { return cardList.atk; }
        set { }
    }

    public int Defence
    {
        get { return cardList.def; }
        set { }
    }

    public int Agility
    {
        get { return cardList.spd; }
        set { }
    }

    public string Obtain
    {
        // The obtain date is returned as the raw get_date string, without parsing.
        get { return cardList.get_date; }
        set { }
    }

	public AW_DataClasses.UserCardList.CardList CardList
	{
		get
		{
			return cardList;
		}

		set
		{
			cardList = value;
		}
	}

	public bool CanEvolution
	{
		get { return canEvolution; }

		set { canEvolution = value;  }
	}
}
