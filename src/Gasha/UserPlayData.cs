using System;
using System.Collections.Generic;

namespace Gasha {
	/// <summary>
	/// [U[vCf[^
	/// </summary>
	public class UserPlayData  {
        public int id;
		public int user_masters_id;
		public int gacha_masters_id; // Ko
		public int use_count; 		// jg
		public int continue_use_count; // A
		public int todays_use_count; // jg
		public int todays_continuity_use_count; // um

		/// <summary>
		/// Inits the by dictionary.
		/// </summary>
		/// <param name="data">Data.</param>
		public UserPlayData( Dictionary<string, object> data ) {
            id = Convert.ToInt32(data["id"]);
			user_masters_id = Convert.ToInt32(data["user_masters_id"]);
			gacha_masters_id = Convert.ToInt32(data["gacha_masters_id"]);
			use_count = Convert.ToInt32(data["use_count"]);
			continue_use_count = Convert.ToInt32(data["continuity_use_count"]); // 連続実行可能かの制限の参照
			todays_use_count = Convert.ToInt32(data["todays_use_count"]); // 本日ガチャの回数
			todays_continuity_use_count = Convert.ToInt32(data["todays_continuity_use_count"]); // 本日連続ガチャの回数
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public UserPlayData() {
			id = 0;
			user_masters_id = 0;
			gacha_masters_id = 0;
			use_count = 0;
			continue_use_count = 0;
			todays_use_count = 0;
			todays_continuity_use_count = 0;
        }
	}
}
