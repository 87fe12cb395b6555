/*
 * Holds one user-owned card record, which init copies field by field from a string-keyed
 * dictionary whose keys match the field names.
 */
using System.Collections.Generic;

using System;

namespace Gasha {
	/// <summary>
	/// Ux[Jh[^
	/// </summary>
	public class UserCardData  {
        public int id;
		public int user_masters_id;
		public int card_masters_id;
		public int friendship_point;
		public int exp;
		public int overlap_count;
		public int card_skill_exp;
		public int lock_flag;
		public int del_flag;
		public string created;

		/// <summary>
		/// Each key must exist, or the indexer throws; numeric values go through Convert.ToInt32,
		/// which turns null into 0.
		/// </summary>
		public void init (Dictionary<string, object> data) {
			this.id = Convert.ToInt32(data["id"]);
			this.user_masters_id = Convert.ToInt32(data["user_masters_id"]);
			this.card_masters_id = Convert.ToInt32(data["card_masters_id"]);
			this.friendship_point = Convert.ToInt32(data["friendship_point"]);
			this.exp = Convert.ToInt32(data["exp"]);
			this.overlap_count = Convert.ToInt32(data["overlap_count"]);
			this.card_skill_exp = Convert.ToInt32(data["card_skill_exp"]);
			this.lock_flag = Convert.ToInt32(data["lock_flag"]);
			this.del_flag = Convert.ToInt32(data["del_flag"]);
			// created is kept as the raw string, with no date parsing.
			this.created = (string)data["created"];
		}
    }
}
