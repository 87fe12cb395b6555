/*
 * Holds one friend entry as a plain struct of public fields.
 */
using System;

namespace AW_DataClasses
{
	public struct Friend
	{
		public int user_id;
		public string name;
		public int level;
		public int card_masters_id; 
		public DateTime last_login; 
		public string introduction; 
	}
}
