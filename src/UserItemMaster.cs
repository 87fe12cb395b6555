/*
 * Holds the user's items as an array and finds one by item id; the copy constructor builds a new
 * model for each item.
 */
using System.Collections.Generic;

using System.Linq;

public class UserItemMaster:Model, IMasterModel<UserItemModel> {
    public UserItemMaster(UserItemMaster origin) : base(origin) { 
        if(origin == null){return;}
        UserItems = origin.UserItems.Select(x => new UserItemModel(x)).ToArray();
	}
    private Dictionary<string, int> sendArgs = new Dictionary<string, int>();


    public UserItemModel[] UserItems{get;protected set;}

    /// <summary>
    /// First throws InvalidOperationException when no item has that id; if several match, the first
    /// in array order is returned.
    /// </summary>
    public UserItemModel GetById(int id) {
        return UserItems.Where(x => x.ItemId == id).First();
    }

}
