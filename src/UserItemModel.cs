/*
 * Item model with an id, an owned count and a disposal price, built by copying another instance,
 * from an item list entry, or from a key-value dictionary.
 */
using System;
using System.Collections.Generic;


public class UserItemModel : ItemModel {
    public UserItemModel() { }
    public UserItemModel(UserItemModel origin) : base(origin) { 
        if(origin == null){return;}
        ItemId = origin.ItemId;
        PossessionNumber = origin.PossessionNumber;
        DisposalPrice = origin.DisposalPrice;
    }

    /// <summary>
    /// Sets the base fields directly and takes ItemId from user_item_id; DisposalPrice keeps its
    /// default of 0 because this entry does not supply one.
    /// </summary>
    public UserItemModel(AW_DataClasses.UserItemList.ItemBase data) {
        this.masterId = data.master_id;
        name = data.name; 
        description = data.description_text;
        this.type = (ItemType)data.item_type;
        ItemId = data.user_item_id;
        PossessionNumber = data.count;
    }

    /// <summary>
    /// Every key must be present, or the Dictionary indexer throws KeyNotFoundException, and the
    /// two text values must be strings for the casts to work. ItemId comes from masters_id here.
    /// </summary>
    public UserItemModel(Dictionary<string, object> data) {
        this.Type = (ItemType)Convert.ToInt32(data["item_type_masters_id"]);
        ItemId = Convert.ToInt32(data["masters_id"]);
        PossessionNumber = Convert.ToInt32(data["possession_number"]);
        DisposalPrice = Convert.ToInt32(data["disposal_price"]);
        Name = (string)data["item_name"];
        Description = (string)data["description_text"];
    }


    public int ItemId { get; protected set; }
    public int PossessionNumber{ get; protected set; }
    public int DisposalPrice{ get; protected set; }

    /// <summary>
    /// Subtracts lost exactly as given; nothing here keeps the result from going below zero.
    /// </summary>
    public void LostPossessionNum(int lost) {
        PossessionNumber -= lost;
    }
}
