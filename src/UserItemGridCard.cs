using AssetBundles;

// One item of a grid of the user's items: its picture comes from the items bundle by its kind and
// master id.
public class UserItemGridCard : GridCardBase<UserItemModel>
{
    protected override string PortraitPath(UserItemModel data, out Utility.BundleList list)
    {
        list = Utility.BundleList.Items;
        return data == null ? string.Empty : CardPaths.ItemMaterial((int)data.Type, data.Id);
    }
}
