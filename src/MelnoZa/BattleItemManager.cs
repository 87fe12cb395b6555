/*
 * Collects the item data gained in battle into a list and keeps a DropItemCounter display in step
 * with that list.
 */
namespace MelnoZa
{
    public class BattleItemManager : UnityEngine.MonoBehaviour
    {
        public DropItemCounter counter;
        public System.Collections.Generic.List<BattleItemData> itemDataStorage = new System.Collections.Generic.List<BattleItemData>();

        public void AddItem(BattleItemData itemData, bool effect)
        {
            itemDataStorage.Add(itemData);
            
            // With effect the counter is raised by one; without it the counter is set to the
            // stored total, for example 3 after the third item.
            if(effect)
            {
                counter.AddItemCount();
            }
            else
            {
                counter.SetItemCount(itemDataStorage.Count);
            }
        }

        public System.Collections.Generic.List<BattleItemData> GetItemList()
        {
            // Returns the stored list itself, so changes made by callers change the stored items.
            return itemDataStorage;
        }
    }
}
