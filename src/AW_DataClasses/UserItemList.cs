using System;
using System.Collections.Generic;
using System.Linq;
using I = AW_TableDefines.USER_ITEM_LIST_DEFINE;

namespace AW_DataClasses
{
	/// <summary>
	/// The player's items from an item list answer (keys of AW_TableDefines.USER_ITEM_LIST_DEFINE), grouped by
	/// item type and keyed by item master id.
	/// </summary>
	public class UserItemList
	{
		public struct ItemBase{
			public int user_item_id;
			public int master_id;
			public int item_type;
			public string name;
			public string description_text;
			public int price;
			public int count;
		}

		private Dictionary<int, Dictionary<int, ItemBase>> _items = new Dictionary<int, Dictionary<int, ItemBase>>();

		public UserItemList(Dictionary<string, object> data)
		{
			object list;
			if (data == null || !data.TryGetValue(I.USER_ITEM_INFO_LIST, out list) || !(list is List<object>))
			{
				return;
			}
			foreach (object obj in (List<object>)list)
			{
				var src = (Dictionary<string, object>)obj;
				var item = new ItemBase();
				item.user_item_id     = Convert.ToInt32(src[I.ID]);
				item.master_id        = Convert.ToInt32(src[I.MASTERS_ID]);
				item.item_type        = Convert.ToInt32(src[I.ITEM_TYPE_MASTERS_ID]);
				item.count            = Convert.ToInt32(src[I.POSSESSION_NUMBER]);
				item.name             = src.ContainsKey(I.ITEM_NAME) ? Convert.ToString(src[I.ITEM_NAME]) : string.Empty;
				item.description_text = src.ContainsKey(I.DESCRIPTION_TEXT) ? Convert.ToString(src[I.DESCRIPTION_TEXT]) : string.Empty;
				item.price            = src.ContainsKey(I.DISPOSAL_PRICE) ? Convert.ToInt32(src[I.DISPOSAL_PRICE]) : 0;
				if (!_items.ContainsKey(item.item_type))
				{
					_items[item.item_type] = new Dictionary<int, ItemBase>();
				}
				_items[item.item_type][item.master_id] = item;
			}
		}

		/// <summary>Every item, by item type, then by master id.</summary>
		public IEnumerable<ItemBase> All()
		{
			return _items.OrderBy(t => t.Key).SelectMany(t => t.Value.OrderBy(i => i.Key).Select(i => i.Value));
		}

		/// <summary>The items of one item type by master id; null when the player has none of that type.</summary>
		public Dictionary<int, ItemBase> getItem(int item_type)
		{
			Dictionary<int, ItemBase> items;
			return _items.TryGetValue(item_type, out items) ? items : null;
		}
	}
}
