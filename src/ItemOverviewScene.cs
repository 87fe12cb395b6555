// アイテム一覧 (ItemOverview): the player's items, a copy of itemTemplate each with the item's name and count; a
// tap asks whether to use the item (ItemUseConf), whose result comes back to this list.
using UnityEngine;
using UnityEngine.UI;
using AW_DataClasses;

public class ItemOverviewScene : UIScene
{
    public Transform listParent;
    public Button itemTemplate;

    public override void RequestScene(IModel data)
    {
        model = new ItemOverviewModel();
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }

    public override void Load(IModel data)
    {
        listParent.CleanChildren();
        foreach (UserItemList.ItemBase item in ((ItemOverviewModel)model).items.All())
        {
            Button row = itemTemplate.Clone(listParent);
            row.GetComponentInChildren<Text>(true).text = item.name + " ×" + item.count;
            PopupItemUseConfModel use = new PopupItemUseConfModel(item);
            row.onClick.AddListener(() => UISceneManager.Instance.LocalTransition(UIScene.Id.ItemUseConf, use));
        }
    }
}
