/*
 * Describes one item gained in battle: a count, an item type id, an item id and an optional sprite
 * icon held through a Reference wrapper. The fields are private but serialized, so Unity can store
 * them, and read-only properties expose them.
 */
namespace MelnoZa
{
    [System.Serializable]
    public class BattleItemData
    {
        [UnityEngine.SerializeField]
        ELMERIA.Util.Reference<UnityEngine.Sprite> icon;

        [UnityEngine.SerializeField]
        int count;

        [UnityEngine.SerializeField]
        int itemTypeId;

        [UnityEngine.SerializeField]
        int itemId;

        /// <summary>
        /// This constructor does not set icon, so Icon yields null until SetIcon is called.
        /// </summary>
        public BattleItemData(int count, int itemTypeId, int itemId)
        {
            this.count = count;
            this.itemTypeId = itemTypeId;
            this.itemId = itemId;
        }

        public BattleItemData(UnityEngine.Sprite icon, int count, int itemTypeId, int itemId)
        {
            this.icon = new ELMERIA.Util.Reference<UnityEngine.Sprite>(icon);
            this.count = count;
            this.itemTypeId = itemTypeId;
            this.itemId = itemId;
        }

        public void SetIcon(ELMERIA.Util.Reference<UnityEngine.Sprite> icon)
        {
            this.icon = icon;
        }

        public UnityEngine.Sprite Icon
        {
            // A null reference gives a null sprite, and so does a reference whose value is null.
            get { return icon != null ? icon.value : null; }
        }

        public int Count
        {
            get { return count; }
        }

        public int ItemTypeId
        {
            get { return itemTypeId; }
        }

        public int ItemId
        {
            get { return itemId; }
        }
    }
}
