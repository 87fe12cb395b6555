/*
 * Holds a user's point totals for one event point master, which init reads from a dictionary that
 * includes a nested timestamp object.
 */
using System.Collections.Generic;
using System;
namespace Gasha {
	/// <summary>
	/// [U[CxgyR[`[^
	/// </summary>
	public class UserEventPoint  {
        public int id;
		public int user_masters_id;
		public int event_point_masters_id;
		public int now_point;
		public int accumulation_point;
		public string date;
		public int timezone_type;
		public string timezone;

		public void init (Dictionary<string, object> data) {

			this.id = Convert.ToInt32(data["id"]);
			this.user_masters_id = Convert.ToInt32(data["user_masters_id"]);
			this.event_point_masters_id = Convert.ToInt32(data["event_point_masters_id"]);
			this.now_point = Convert.ToInt32(data["now_point"]);
			this.accumulation_point = Convert.ToInt32(data["accumulation_point"]);

			// last_accumulation_datetime must be a nested Dictionary<string, object> with date,
			// timezone_type and timezone keys; the cast throws otherwise, and date stays a raw
			// string.
			Dictionary<string, object> data2 = (Dictionary<string, object>)data["last_accumulation_datetime"];
			this.date = (string)data2["date"];
			this.timezone_type = Convert.ToInt32(data2["timezone_type"]);
			this.timezone = (string)data2["timezone"];
		}
	}
}
