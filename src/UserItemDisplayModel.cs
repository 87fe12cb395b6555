// One unit of a held item as the fusion screens list it: a held stack of N units is shown as N
// of these, each with its own running index.
public class UserItemDisplayModel : ItemModel
{
    private int index;
    private int itemId;

    public UserItemDisplayModel(int index, int id, int itemId, string name, string description, ItemType type)
    {
        this.index = index;
        this.itemId = itemId;
        Id = id;
        Name = name;
        Description = description;
        Type = type;
    }

    // The unit's place in the expanded list.
    public int Index
    {
        get { return index; }
    }

    // The user's item id (what the server is sent); Id is the item's master id.
    public int ItemId
    {
        get { return itemId; }
    }
}
