/*
 * Turns one server response into the user's equipment list, keyed by user_equip_id. The
 * constructor accepts either an "equip_list" array of records or a single "equip_info" record; if
 * both are present, only equip_list is read. Rarity is not in the record; it is looked up in
 * MasterManager.Instanse.EA by equip_masters_id and is 0 when no entry is found. Sort returns a
 * new list ordered by the chosen key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AW_GameDefine;
using AW_MasterManager;

namespace AW_DataClasses
{
	public class UserEnhancedArmament
	{
		/// <summary>
		/// One owned piece of equipment, with up to five sub-effects stored as id/value pairs.
		/// </summary>
		public struct EquipList{
			public int user_equip_id;
			public int equip_masters_id;
			public int rarity;
			public string name;
			public int exp;
			public int level;
			public int sub_1_id;
			public int sub_1_value;
			public int sub_2_id;
			public int sub_2_value;
			public int sub_3_id;
			public int sub_3_value;
			public int sub_4_id;
			public int sub_4_value;
			public int sub_5_id;
			public int sub_5_value;
			public int overlap_count;
		}
		/// <summary>
		/// Returns the stored dictionary itself; the constructor always sets it, so it is empty
		/// rather than null when no equipment was sent.
		/// </summary>
		public Dictionary<int, EquipList> List{get{return _equip_list;}}
		private Dictionary<int, EquipList> _equip_list;

		/// <summary>
		/// data must not be null. If neither key is present the list stays empty. A repeated
		/// user_equip_id makes Dictionary.Add throw ArgumentException, unlike the UserCard setters,
		/// which skip duplicates.
		/// </summary>
		public UserEnhancedArmament(Dictionary<String, object> data)
		{
			_equip_list = new Dictionary<int, EquipList>();
			if(data.ContainsKey("equip_list"))
			{
				// Hard casts: the array must be a List<object> of string-keyed dictionaries, or
				// InvalidCastException is thrown.
				List<object> _list = (List<object>)data["equip_list"];
				
				for(int i=0;i<_list.Count;++i)
				{
					Dictionary<string, object> _dic = (Dictionary<string, object>)_list[i];
					EquipList _data;
					_data.user_equip_id = Convert.ToInt32(_dic["user_equip_id"]);
					_data.equip_masters_id = Convert.ToInt32(_dic["equip_masters_id"]);
					_data.name = _dic["name"].ToString();
					_data.exp = Convert.ToInt32(_dic["exp"]);
					_data.level = Convert.ToInt32(_dic["level"]);
					// The sub-effect id keys contain a double underscore and the value keys a
					// single one; they are read exactly as written.
					_data.sub_1_id = Convert.ToInt32(_dic["first__sub_effect_type_masters_id"]);
					_data.sub_1_value = Convert.ToInt32(_dic["first_sub_effect_value"]);
					_data.sub_2_id = Convert.ToInt32(_dic["second__sub_effect_type_masters_id"]);
					_data.sub_2_value = Convert.ToInt32(_dic["second_sub_effect_value"]);
					_data.sub_3_id = Convert.ToInt32(_dic["third__sub_effect_type_masters_id"]);
					_data.sub_3_value = Convert.ToInt32(_dic["third_sub_effect_value"]);
					_data.sub_4_id = Convert.ToInt32(_dic["fourth__sub_effect_type_masters_id"]);
					_data.sub_4_value = Convert.ToInt32(_dic["fourth_sub_effect_value"]);
					_data.sub_5_id = Convert.ToInt32(_dic["fifth__sub_effect_type_masters_id"]);
					_data.sub_5_value = Convert.ToInt32(_dic["fifth_sub_effect_value"]);
					_data.overlap_count = Convert.ToInt32(_dic["overlap_count"]);
					int rarity = 0;
					// The equipment master must already be loaded into MasterManager before this
					// runs; otherwise rarity stays 0.
					if(MasterManager.Instanse.EA.ContainsKey(_data.equip_masters_id))
					{
						rarity = MasterManager.Instanse.EA[_data.equip_masters_id].rarity;
					}
					_data.rarity = rarity;
					
					_equip_list.Add(_data.user_equip_id, _data);
				}
			}
			else if(data.ContainsKey("equip_info"))
			{
				// Same field mapping as one pass of the equip_list loop above, for the single
				// equip_info record.
				Dictionary<string, object> _dic = (Dictionary<string, object>)data["equip_info"];
				EquipList _data;
				_data.user_equip_id = Convert.ToInt32(_dic["user_equip_id"]);
				_data.equip_masters_id = Convert.ToInt32(_dic["equip_masters_id"]);
				_data.name = _dic["name"].ToString();
				_data.exp = Convert.ToInt32(_dic["exp"]);
				_data.level = Convert.ToInt32(_dic["level"]);
				_data.sub_1_id = Convert.ToInt32(_dic["first__sub_effect_type_masters_id"]);
				_data.sub_1_value = Convert.ToInt32(_dic["first_sub_effect_value"]);
				_data.sub_2_id = Convert.ToInt32(_dic["second__sub_effect_type_masters_id"]);
				_data.sub_2_value = Convert.ToInt32(_dic["second_sub_effect_value"]);
				_data.sub_3_id = Convert.ToInt32(_dic["third__sub_effect_type_masters_id"]);
				_data.sub_3_value = Convert.ToInt32(_dic["third_sub_effect_value"]);
				_data.sub_4_id = Convert.ToInt32(_dic["fourth__sub_effect_type_masters_id"]);
				_data.sub_4_value = Convert.ToInt32(_dic["fourth_sub_effect_value"]);
				_data.sub_5_id = Convert.ToInt32(_dic["fifth__sub_effect_type_masters_id"]);
				_data.sub_5_value = Convert.ToInt32(_dic["fifth_sub_effect_value"]);
				_data.overlap_count = Convert.ToInt32(_dic["overlap_count"]);
				int rarity = 0;
				if(MasterManager.Instanse.EA.ContainsKey(_data.equip_masters_id))
				{
					rarity = MasterManager.Instanse.EA[_data.equip_masters_id].rarity;
				}
				_data.rarity = rarity;
				
				_equip_list.Add(_data.user_equip_id, _data);
			}
		}

		/// <summary>
		/// isUpper true gives ascending order, false descending. OrderBy is stable, so equal keys
		/// keep the dictionary's enumeration order. The result is a new list, so reordering it
		/// leaves List unchanged.
		/// </summary>
		public List<EquipList> Sort(GameDefine.EA_Sort_Type type, bool isUpper)
		{
			if(_equip_list == null)return null;

			List<EquipList> list = _equip_list.Values.ToList();
			switch(type)
			{
			case GameDefine.EA_Sort_Type.OBTAIN:
				if(isUpper)
				{
					var q = list.OrderBy(equip=>equip.user_equip_id);
					list = q.ToList();
				}
				else
				{
					var q = list.OrderByDescending(equip=>equip.user_equip_id);
					list = q.ToList();
				}
				break;
				
			case GameDefine.EA_Sort_Type.LEVEL:
				if(isUpper)
				{
					var q = list.OrderBy(equip=>equip.level);
					list = q.ToList();
				}
				else
				{
					var q = list.OrderByDescending(equip=>equip.level);
					list = q.ToList();
				}
				break;

			case GameDefine.EA_Sort_Type.OVERLAP_COUNT:
				if(isUpper)
				{
					var q = list.OrderBy(equip=>equip.overlap_count);
					list = q.ToList();
				}
				else
				{
					var q = list.OrderByDescending(equip=>equip.overlap_count);
					list = q.ToList();
				}
				break;

			// Rarity here is the value looked up from the master when the entry was built.
			case GameDefine.EA_Sort_Type.RARIY:
				if(isUpper)
				{
					var q = list.OrderBy(equip=>equip.rarity);
					list = q.ToList();
				}
				else
				{
					var q = list.OrderByDescending(equip=>equip.rarity);
					list = q.ToList();
				}
				break;
				
			// Any other sort type orders by equip_masters_id.
			default:
				if(isUpper)
				{
					var q = list.OrderBy(equip=>equip.equip_masters_id);
					list = q.ToList();
				}
				else
				{
					var q = list.OrderByDescending(equip=>equip.equip_masters_id);
					list = q.ToList();
				}
				break;
			}
			return list;
		}
	}
}
