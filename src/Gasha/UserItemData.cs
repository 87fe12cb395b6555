/*
 * Holds how many of one item a user owns, identified by item_type_masters_id plus masters_id,
 * which is the pair that BoxGachaMasterData.UpdateSpendValueCount matches on.
 */
using System.Collections.Generic;

using System;

namespace Gasha {
	/// <summary>
	/// ユーザーアイテムデータ
	/// </summary>
	public class UserItemData  {
        public int id;
		public int user_masters_id;
		public int item_type_masters_id;
		public int masters_id;
		public int possession_number;

		/// <summary>
		/// Every key must be present; Convert.ToInt32 maps null to 0 and throws on non-numeric
		/// text.
		/// </summary>
		public void init (Dictionary<string, object> data) {
			this.id                    = Convert.ToInt32(data["id"]);
			this.user_masters_id       = Convert.ToInt32(data["user_masters_id"]);
			this.item_type_masters_id = Convert.ToInt32(data["item_type_masters_id"]);
			this.masters_id            = Convert.ToInt32(data["masters_id"]);
            this.possession_number     = Convert.ToInt32(data["possession_number"]);
		}
    }
}
