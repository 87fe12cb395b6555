// アイテム売却 (ItemSell): the player's items that sell, a row each (ItemSellListItem) whose quantity the quantity
// popup (PopupSelectItem) sets; the sell button takes the chosen items and their total to the confirmation
// (ItemSellConfirm), which sells them and comes back here.
using System.Linq;
using UnityEngine;
using AW_DataClasses;

public class ItemSellScene : UIScene
{
    public Transform listParent;
    public ItemSellListItem itemTemplate;
    public ItemSellController controller;

    public override void RequestScene(IModel data)
    {
        model = new ItemOverviewModel();
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }

    public override void Load(IModel data)
    {
        listParent.CleanChildren();
        foreach (UserItemList.ItemBase item in ((ItemOverviewModel)model).items.All().Where(i => i.price > 0))
        {
            ItemSellListItem row = itemTemplate.Clone(listParent);
            row.controller_ = controller;
            row.Display(item);
        }
    }

    /// <summary>The chosen items, each with its quantity, and what they sell for in all.</summary>
    public ItemSellConfirmModel Selection()
    {
        ItemSellListItem[] rows = listParent.GetComponentsInChildren<ItemSellListItem>().Where(r => r.SellValue > 0).ToArray();
        return new ItemSellConfirmModel(rows.Select(r => new ItemSellSelectItemModel(r.Item, r.SellValue)).ToArray(), rows.Sum(r => r.Item.price * r.SellValue));
    }

    public void OnSell()
    {
        ItemSellConfirmModel selection = Selection();
        if (selection.models_ != null)
        {
            UISceneManager.Instance.Transition(UIScene.Id.ItemSellConfirm, selection);
        }
    }
}
