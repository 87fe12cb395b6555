/*
 * Holds one card row as public fields that init fills from a key-value dictionary, plus a
 * userCards array that GetById searches. The copy constructor copies the scalar fields and builds
 * a new UserCardModel for each entry in userCards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UserCardsModel : Model
{
    public int id;
    public int user_masters_id;
    public int card_masters_id;
    public int friendship_point;
    public int exp;
    public int overlap_count;
    public int card_skill_exp;
    public int lock_flag;
    public int del_flag;
    public string created;
    public UserCardModel[] userCards;

    public UserCardsModel()
    { }

    public UserCardsModel(UserCardsModel origin) : base(origin)
    {
        if (origin == null) return;

        id = origin.id;
        user_masters_id = origin.user_masters_id;
        card_masters_id = origin.card_masters_id;
        friendship_point = origin.friendship_point;
        exp = origin.exp;
        overlap_count = origin.overlap_count;
        card_skill_exp = origin.card_skill_exp;
        lock_flag = origin.lock_flag;
        del_flag = origin.del_flag;
        created = origin.created;

        // origin.userCards must not be null here, since LINQ's Select throws ArgumentNullException
        // on a null source.
        userCards = origin.userCards.Select(x => new UserCardModel(x)).ToArray();
    }

    public override void init(Dictionary<string, object> data)
    {
        // Every key read below must be present, or the indexer throws KeyNotFoundException.
        // Convert.ToInt32 accepts boxed numbers or numeric strings, so 12L and "12" both give 12.
        // userCards is not touched by init.
        id = System.Convert.ToInt32(data["id"]);
        user_masters_id = System.Convert.ToInt32(data["user_masters_id"]);
        card_masters_id = System.Convert.ToInt32(data["card_masters_id"]);
        friendship_point = System.Convert.ToInt32(data["friendship_point"]);
        exp = System.Convert.ToInt32(data["exp"]);
        overlap_count = System.Convert.ToInt32(data["overlap_count"]);
        card_skill_exp = System.Convert.ToInt32(data["card_skill_exp"]);
        lock_flag = System.Convert.ToInt32(data["lock_flag"]);
        del_flag = System.Convert.ToInt32(data["del_flag"]);
        created = (string)data["created"];
    }
    
    public UserCardModel GetById(int id)
    {
        // Matches on UserCardId, not CardId. It returns the first match when ids repeat and null
        // when nothing matches.
        return userCards.FirstOrDefault(m => m.UserCardId == id);
    }
}
