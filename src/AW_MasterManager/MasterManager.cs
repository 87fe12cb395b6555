/*
 * Holds the game's master data in memory as one lazily created shared instance. Server payloads
 * arrive as nested string-keyed dictionaries and lists. Each init method first saves its payload
 * through SaveLoadManager, then rebuilds typed lookup tables from it. loadLocal replays the same
 * init methods from saved payloads and reports, per master kind, whether the tables it needs were
 * built. The client, asset and DB version checks share the needUpdate flag, and each check is
 * skipped once that flag is set; the DB check also sets db_refresh, which makes loadLocal refuse
 * saved data until initVersion clears both flags. The getters expose lookups by id or group and
 * convert between level and required experience.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using AW_SaveLoadManager;
using AW_MasterManager;
using AW_GameDefine;
using AW_ClassList;

namespace AW_MasterManager
{
	//-----------------------------------------------------------------------------
	/// <summary>
	/// マスターマネージャクラス
	/// </summary>
	//-----------------------------------------------------------------------------
	public class MasterManager
	{
	    #region クラス作成
	    //-----------------------------------------------------------------------------
	    /// <summary>
	    /// DateBase情報
	    /// </summary>
	    //-----------------------------------------------------------------------------
	    private enum DB_VERSION_COLUM
	    {
	        /// <summary>
	        /// Positions in a DB version string after it is split on underscores. COLUM_MAX is both
	        /// the number of parts read and the minimum part count __ParseVersion accepts.
	        /// </summary>
	        Time = 0,
	        Val1 = 1,
	        Val2 = 2,
	        COLUM_MAX = 3,
	    };
	    
	    //-----------------------------------------------------------------------------
	    /// <summary>
	    /// クライアントバージョン情報
	    /// </summary>
	    //-----------------------------------------------------------------------------
	    private enum CLIENT_VERSION_COLUM
	    {
	        /// <summary>
	        /// Positions in a client version string split on dots, for example the three parts of
	        /// 1.0.8. COLUM_MAX is the number of parts read and the minimum accepted.
	        /// </summary>
	        Val1 = 0,
	        Val2 = 1,
	        Val3 = 2,
	        COLUM_MAX = 3,
	    };
	    #endregion

		const int DB_VERSION_DAILY_KEY	= 1;		//DB version日更新用キー
		/// <summary>
		/// Entries in database_version_masters whose data_type equals this key are the only ones
		/// that initVersion and checkDBVersion read.
		/// </summary>
		const int DB_VERSION_MASTER_KEY = 2;		//DB version固定用キー
		const int DB_VERSION_SPECIAL_KEY= 3;		//DB version指定用キー

	    private static MasterManager	_instance;		//マネージャインスタンス

	    /// <summary>
	    /// Set by checkDBVersion when the stored DB version is older than the server's. While it is
	    /// true, loadLocal returns false for every target, so the saved masters are not reused.
	    /// initVersion resets it.
	    /// </summary>
	    private bool					db_refresh = false;
		/// <summary>
		/// Shared by the client, asset and DB checks: whichever check sets it first makes the later
		/// checks return without comparing anything. Within this class only initVersion sets it
		/// back to false.
		/// </summary>
		public bool						needUpdate  =false;

	    //master
		private Dictionary<int, CardMaster>							_card_master;
		private Dictionary<int, SkillMaster>                        _skill_master;
	    private Dictionary<int, AbilityMaster>                      _ability_master;
		private Dictionary< int, StageMaster >						_stage_master;
		private Dictionary< int, ItemBase >							_evolution_item;
		private Dictionary< int, CombineItem >						_combine_item;
		private Dictionary< int, NormalItem >						_normal_item;
		private Dictionary< int, ItemBase >							_ea_material_item;
		private Dictionary< int, ItemBase >							_exchange_item;
		private Dictionary< int, ItemBase >							_single_ticket;
		private Dictionary< int, ItemBase >							_continue_ticket;
		private Dictionary< int, EnhancedArmament >					_enhanced_armament;
		/// <summary>
		/// Maps a create group id to a table of material item id and quantity, filled by
		/// __setEnhancedArmamentCreate.
		/// </summary>
		private Dictionary< int, Dictionary< int, int > >			_ea_create_group;
		/// <summary>
		/// The outer key is the evolution group id; the inner key is the evolution row's own id.
		/// </summary>
		private Dictionary< int, Dictionary< int, CardEvolution > >		_evolution;
		private Dictionary< int, Dictionary< int, int > >			_evolution_materials;
		/// <summary>
		/// Maps each level to its required experience. The sorted order by level is what lets
		/// __getLevel walk levels upward and stop at the first one not yet reached.
		/// </summary>
		private SortedDictionary< int, int >							_card_exp;
		private SortedDictionary< int, int >							_card_skill_exp;
		private SortedDictionary< int, int >							_ea_exp;
		private SortedDictionary< int, int >							_user_exp;
		private Constant											_constant;
        public bool                                                 isUpdatePopup = false;
		//dbversion
		private	string				version					= string.Empty;

		#region Properties
		/// <summary>
		/// DBチェックをするかどうか
		/// </summary>
		public bool isDbCheck = true;
        
		/// <summary>
		/// クライアントバージョンチェックをするかどうか
		/// </summary>
		public bool isClientCheck = true;

		/// <summary>
		/// アセットバージョンチェックをするかどうか
		/// </summary>
		public bool isAssetCheck = true;

		/// <summary>
		/// インスタンス取得
		/// </summary>
		public static MasterManager Instanse
		{
			// Creates the instance on first access, and later calls return that same object. Every
			// caller therefore shares one set of tables and flags.
			get
			{
				if( _instance == null )
				{
					_instance = new MasterManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// バージョン
		/// </summary>
		public string Version{ get{ return version; } }

		/// <summary>
		/// カード限界突破setting
		/// </summary>
        public Dictionary<int, Dictionary<int, CardEvolution>> Evolution { get { return _evolution; } }

		/// <summary>
		/// 定数
		/// </summary>
        public Constant Constant { get { return _constant; } }

		/// <summary>
		/// カードマスター
		/// </summary>
        public Dictionary<int, CardMaster> CardMaster { get { return _card_master; } }

		/// <summary>
		/// カードスキルマスター
		/// </summary>
        public Dictionary<int, SkillMaster> SkillMaster { get { return _skill_master; } }

		/// <summary>
		/// カード特性マスター
		/// </summary>
        public Dictionary<int, AbilityMaster> AbilityMaster { get { return _ability_master; } }

		/// <summary>
		/// ステージマスター
		/// </summary>
        public Dictionary<int, StageMaster> StageMaster { get { return _stage_master; } }

		/// <summary>
		/// 増幅装備
		/// </summary>
        public Dictionary<int, EnhancedArmament> EA { get { return _enhanced_armament; } }

		/// <summary>
		/// カード経験値情報
		/// </summary>
        public SortedDictionary<int, int> CardExp { get { return _card_exp; } }

		/// <summary>
		/// ユーザー経験値情報
		/// </summary>
        public SortedDictionary<int, int> UserExp { get { return _user_exp; } }
		#endregion


		#region パブリックメソッド
		/// <summary>
		/// 持ってるマスター初期化
		/// </summary>
		/// <param name="data">各アイテムマスターデータ</param>
		public void initItem( Dictionary< string, object > data )
		{
			// A null payload is ignored without saving, and all item tables stay as they were.
			if( data == null )
			{
				return;
			}
			// The raw payload is saved before parsing, so it is stored even if a cast or key
			// lookup during parsing throws afterwards.
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_ITEM );
			// Each list key is optional. A missing key leaves that table from an earlier load
			// untouched, while a present key clears the table and rebuilds it.
			if( data.ContainsKey( "normal_item_masters" ) ){ __setNormalItem( (List< object >)data[ "normal_item_masters" ] ); }
			if( data.ContainsKey( "enhanced_armament_material_item_masters" ) ){ __setEAMaterialItem( (List< object >)data[ "enhanced_armament_material_item_masters" ] ); }
			if( data.ContainsKey( "combine_item_masters" ) ){ __setCombineItem( (List< object >)data[ "combine_item_masters" ] ); }
			if( data.ContainsKey( "evolution_item_masters" ) ){ __setEvolutionItem( (List< object >)data[ "evolution_item_masters" ] ); }
			if( data.ContainsKey( "exchange_item_masters" ) ){ __setExchangeItem( (List< object >)data[ "exchange_item_masters" ] ); }
			if( data.ContainsKey( "enhanced_armament_masters" ) ){ __setEnhancedArmament( (List< object >)data[ "enhanced_armament_masters" ] ); }
			if( data.ContainsKey( "enhanced_armament_create_material_masters" ) ){ __setEnhancedArmamentCreate( (List< object >)data[ "enhanced_armament_create_material_masters" ] ); }
			// Evolution rows and their material groups go into separate tables. They are only
			// joined when getEvolutionSetting is called with option true.
			if( data.ContainsKey( "evolution_masters" ) ){ __setEvolution( (List< object >)data[ "evolution_masters" ] ); }
			if( data.ContainsKey( "evolution_material_masters" ) ){ __setEvolutionMaterial( (List< object >)data[ "evolution_material_masters" ] ); }
			if( data.ContainsKey( "single_gacha_ticket_masters" ) ){ __setSingleTicket( (List< object >)data[ "single_gacha_ticket_masters" ] ); }
			if( data.ContainsKey( "continuity_gacha_ticket_masters" ) ){ __setContinueTicket( (List< object >)data[ "continuity_gacha_ticket_masters" ] ); }
		}

		/// <summary>
		/// バージョン初期化
		/// </summary>
		/// <param name="data">DBバージョンデータ</param>
		public void initVersion( Dictionary< string, object > data )
		{
			if( data == null )
			{
				return;
			}
			// Beyond the null check, the payload must contain database_version_masters, or the
			// indexer throws.
			List< object > list = (List< object >)data[ "database_version_masters" ];
	    	foreach( object elem in list )
	    	{
	    		Dictionary< string, object > dd = (Dictionary< string, object >)elem;
	    		// The first entry in list order with the matching data_type wins. If no entry
	    		// matches, the previous version string is kept.
	    		if( Convert.ToInt32( dd[ "data_type" ] ) == DB_VERSION_MASTER_KEY )
	    		{
	    			version = dd[ "version" ].ToString();
	    			break;
	    		}
	    	}
			// Loading a version clears both update flags. This lets loadLocal read saved data
			// again and lets the version checks run again.
			db_refresh 	= false;
			needUpdate 	= false;
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_DBVERSION );
		}

		/// <summary>
		/// 経験値情報初期化
		/// </summary>
		/// <param name="data">経験値初期化</param>
		public void initExp(Dictionary<string, object> data)
		{
			if( data == null )
			{
				return;
			}
			// Each level table is replaced by a fresh SortedDictionary when its key is present,
			// and absent keys keep the earlier table. __checkExp needs all four tables to be
			// non-null.
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_EXPERIENCE );
			if( data.ContainsKey( "card_level_calculate_masters" ) ){ _card_exp = __setExp( (List< object >)data[ "card_level_calculate_masters" ] ); }
			if( data.ContainsKey( "card_skill_level_calculate_masters" ) ){ _card_skill_exp = __setExp( (List< object >)data[ "card_skill_level_calculate_masters" ] ); }
			if( data.ContainsKey( "enhanced_armament_level_calculate_masters" ) ){ _ea_exp = __setExp( (List< object >)data[ "enhanced_armament_level_calculate_masters" ] ); }
			if( data.ContainsKey( "player_level_calculate_masters" ) ){ _user_exp = __setExp( (List< object >)data[ "player_level_calculate_masters" ] ); }
		}

		/// <summary>
		/// 定数初期化
		/// </summary>
		/// <param name="data">定数データ</param>
		public void initConstant( Dictionary< string, object > data )
		{
			if( data == null )
			{
				return;
			}
			// The payload is saved before __setConstant runs. When sections are missing,
			// __setConstant fills zero defaults and marks complete_set false instead of returning
			// early.
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_CONSTANT );
			__setConstant( data );
		}

		/// <summary>
		/// ステージマスター初期化
		/// </summary>
		/// <param name="data">ステージマスター</param>
		public void initStageMaster( Dictionary< string, object > data )
		{
			if( data == null )
			{
				return;
			}
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_STAGE );
			// __setStageMaster replaces the stage table only when stage_masters is present in the
			// payload.
			__setStageMaster( data );
		}

		/// <summary>
		/// カードマスター初期化
		/// </summary>
		/// <param name="data">カードマスター</param>
		public void initCardMasters( Dictionary<string, object> data )
		{
			if( data == null )
			{
				return;
			}
			// Each of the three lists is parsed only when its key exists. The set methods clear
			// their table first, so a list that is present fully replaces the earlier entries.
			AW_SaveLoadManager.SaveLoadManager.Save( data, AW_SaveLoadManager.SaveLoadManager.saveList.MST_CARD );
			if( data.ContainsKey( "card_masters" ) )
			{ 
				List<object> card = (List<object>)data["card_masters"];
				setCardMaster( card );
			}

			if( data.ContainsKey( "card_skill_masters" ) )
			{
				List<object> skill_card = ( List<object> )data["card_skill_masters"];
				setCardSkillMaster( skill_card );
			}

			if( data.ContainsKey( "card_ability_masters" ) )
			{
				List<object> ability_data = (List<object>)data["card_ability_masters"];
				setCardAbilityMaster( ability_data );
			}
		}

		//***** イベントカードセット *****/
		/// <summary>
		/// カードマスタセット
		/// </summary>
		public void setCardMaster( List<object> data )
		{
			// A null list leaves the existing table intact, including entries merged earlier
			// through Add.
			if( data == null )
			{
				return;
			}
			// Clearing keeps the same dictionary object, so a reference obtained earlier through
			// the CardMaster property sees the new contents.
			if( _card_master != null )
			{
				_card_master.Clear( );
			}
			// __setMasterCard skips ids already present, so when the list repeats an id, the first
			// row is the one kept.
			foreach( object elem in data )
			{
				Dictionary<string, object> dd = (Dictionary<string, object>)elem;
				__setMasterCard(dd);
			}
		}

		/// <summary>
		/// スキルマスタセット
		/// </summary>
		public void setCardSkillMaster( List<object> data )
		{
			if( data == null )
			{
				return;
			}
			// Same clear-then-fill rule as setCardMaster: a repeated skill id keeps its first row.
			if( _skill_master != null )
			{
				_skill_master.Clear( );
			}
			foreach( object elem in data )
			{
				Dictionary<string, object> dd = (Dictionary<string, object>)elem;
				__setSkillMaster(dd);
			}
		}

		/// <summary>
		/// 特性マスタセット
		/// </summary>
		public void setCardAbilityMaster( List<object> data )
		{
			if( data == null )
			{
				return;
			}

			// Same clear-then-fill rule for abilities; a repeated ability id keeps its first row.
			if( _ability_master != null )
			{
				_ability_master.Clear( );
			}
			foreach( object elem in data )
			{
				Dictionary<string, object> dd = (Dictionary<string, object>)elem;
				__setAbilityMaster(dd);
			}
		}

		/// <summary>
		/// セーブデータ確認
		/// </summary>
		/// <param name="target">ロードするデータ列挙子</param>
		/// <return>true(成功), false(失敗)</return>
		public bool loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList target)
		{
			// After checkDBVersion has found a newer server DB, saved data is treated as stale.
			// Nothing is loaded until initVersion runs.
			if( db_refresh )
			{
				return false;
			}
			// A missing save returns false without touching the current tables.
			var data = AW_SaveLoadManager.SaveLoadManager.Load(target);
			if(data == null)
			{
				return false;
			}

			// Each case runs the matching init method, which saves the loaded payload again, then
			// checks that the tables filled by that method exist. A target without a case returns
			// false.
			bool isResult = false;
			switch( target )
			{
				case SaveLoadManager.saveList.MST_ITEM:
					initItem( data );
					isResult = __checkItemMaster();
					break;

				case SaveLoadManager.saveList.MST_DBVERSION:
					initVersion( data );
					// The version payload has no completeness check, so any saved version data
					// counts as a success.
					isResult = true;
					break;

				case SaveLoadManager.saveList.MST_EXPERIENCE:
					initExp( data );
					isResult = __checkExp();
					break;

				case SaveLoadManager.saveList.MST_CONSTANT:
					initConstant( data );
					isResult = __checkConstant();
					break;

				case SaveLoadManager.saveList.MST_STAGE:
					initStageMaster( data );
					isResult = __checkStage();
					break;

				case SaveLoadManager.saveList.MST_CARD:
					initCardMasters( data );
					isResult = __checkCard();
					break;
			}
			return isResult;
		}

		/// <summary>
		/// idによるアイテムマスターの取得
		/// </summary>
		/// <param name="type">アイテムタイプ</param>
		/// <param name="master_id">アイテムのmaster_id</param>
		/// <return>アイテムデータ</return>
		public object	getItemMasterById( GameDefine.itemType type, int master_id )
		{
			// Returns null both for an unknown id and for a type with no case below. A found item
			// is a struct and is boxed, so the caller receives a copy and must cast it to the type
			// of the matching table.
			object obj = null;
			switch( type )
			{
				case GameDefine.itemType.NormalItem:
					// Each case reads the table built by the matching __set method during
					// initItem.
					if( _normal_item.ContainsKey( master_id ) )
					{
						obj = _normal_item[ master_id ];
					}
					break;

				case GameDefine.itemType.CombineItem:
					if( _combine_item.ContainsKey( master_id ) )
					{
						obj = _combine_item[ master_id ];
					}
					break;

				case GameDefine.itemType.EvolutionItem:
					if( _evolution_item.ContainsKey( master_id ) )
					{
						obj = _evolution_item[ master_id ];
					}
					break;

				case GameDefine.itemType.EnhancedArmamentCreateItem:
					if( _ea_material_item.ContainsKey( master_id ) )
					{
						obj = _ea_material_item[ master_id ];
					}
					break;

				case GameDefine.itemType.ExchangeItem:
					if( _exchange_item.ContainsKey( master_id ) )
					{
						obj = _exchange_item[ master_id ];
					}
					break;

				case GameDefine.itemType.SingleGashaTicket:
					if( _single_ticket.ContainsKey( master_id ) )
					{
						obj = _single_ticket[ master_id ];
					}
					break;

				case GameDefine.itemType.ContinueGashaTicket:
					if( _continue_ticket.ContainsKey( master_id ) )
					{
						obj = _continue_ticket[ master_id ];
					}
					break;
			}
			return obj;
		}

		/// <summary>
		/// 増幅装備情報取得
		/// </summary>
		/// <param name="master_id">増幅装備ID</param>
		/// <param name="option">増幅装備情報全取得</param>
		/// <return>増幅装備データ</return>
		public object getEnhancedArmamentArmamentById(int master_id, bool option=false)
		{
			// Returns null for an unknown id; otherwise returns the boxed armament.
			object obj = null;
			if( _enhanced_armament.ContainsKey( master_id ) )
			{
				// EnhancedArmament is a struct, so item is a copy. When option is true, filling
				// create_material changes only the returned value; the stored entry keeps
				// create_material as null.
				EnhancedArmament item = _enhanced_armament[ master_id ];
				if( option )
				{
					item.create_material = getEnhancedCreateMaterials( item.create_group_id );
				}
				obj = item;
			}
			return obj;
		}

		/// <summary>
		/// 増幅装備作成材料情報取得
		/// </summary>
		/// <param name="group_id">増幅装備作成グループID</param>
		/// <return>増幅装備作成材料データ<IDM, Count></return>
		public Dictionary< int, int > getEnhancedCreateMaterials(int group_id)
		{
			// Returns the stored group table itself, not a copy, or null if the group was never
			// loaded. Its entries map material item id to quantity.
			Dictionary< int, int > obj = null;
			if( _ea_create_group.ContainsKey( group_id ) )
			{
				obj = _ea_create_group[ group_id ];
			}
			return obj;
		}

		/// <summary>
		/// カード限界突破の情報取得
		/// </summary>
		/// <param name="group_id">カード限界突破グループID</param>
		/// <param name="option">カード限界突破全取得</param>
		/// <return>カード限界突破データ</return>
		public object getEvolutionSetting(int group_id, bool option=false)
		{
			object obj = null;
			// An unknown group returns null.
			if( _evolution.ContainsKey( group_id ) )
			{
				Dictionary< int, CardEvolution > target = _evolution[ group_id ];
				if( option )
				{
					// With option true, a new dictionary of CardEvolution copies is built, each
					// with evolution_material filled from its material group. The stored rows keep
					// evolution_material as null.
					Dictionary< int, CardEvolution > t2 = new Dictionary< int, CardEvolution >( );
					foreach( int key in target.Keys )
					{
						CardEvolution item = target[ key ];
						item.evolution_material = getEvolutionMaterials( target[ key ].material_group_id );
						t2.Add( key, item );
					}
					obj = t2;
				}
				else
				{
					// Without option, the stored inner dictionary is returned directly, so any
					// change the caller makes also affects the shared table.
					obj = target;
				}
			}
			return obj;
		}


		/// <summary>
		/// カード限界突破材料情報取得
		/// </summary>
		/// <param name="group_id">カード限界突破グループID</param>
		/// <return>カード限界突破材料データ<IDM, count></return>
		public Dictionary< int, int > getEvolutionMaterials(int group_id)
		{
			// Same lookup rule as getEnhancedCreateMaterials, but over the evolution material
			// groups, keyed by evolution item id.
			Dictionary< int, int > obj = null;
			if( _evolution_materials.ContainsKey( group_id ) )
			{
				obj = _evolution_materials[ group_id ];
			}
			return obj;
		}

		/// <summary>
		/// カード必須経験値取得
		/// </summary>
		/// <param name="level">対象レベル</param>
		/// <return>必要経験値を返す、-1は不正</return>
		public int getNeedExpCard( int level )
		{
			// Returns -1 when the card table has not been loaded or has no row for this level.
			return __getExp( level, _card_exp );
		}

		/// <summary>
		/// カード現在レベル取得
		/// </summary>
		/// <param name="exp">経験値</param>
		/// <return>レベルデータを返す、-1は不正</return>
		public int geLevelCard( int exp )
		{
			// Converts a total experience value to a level using the ascending walk in __getLevel.
			return __getLevel( exp, _card_exp );
		}

		/// <summary>
		/// カードスキル必須経験値取得
		/// </summary>
		/// <param name="level">対象レベル</param>
		/// <return>必要経験値を返す、-1は不正</return>
		public int getNeedExpCardSkill( int level )
		{
			// Reads the skill table built from card_skill_level_calculate_masters.
			return __getExp( level, _card_skill_exp );
		}

		/// <summary>
		/// カードスキル現在レベル取得
		/// </summary>
		/// <param name="exp">経験値</param>
		/// <return>レベルデータを返す、-1は不正</return>
		public int geLevelCardSkill( int exp )
		{
			return __getLevel( exp, _card_skill_exp );
		}

		/// <summary>
		/// 増幅装備必須経験値取得
		/// </summary>
		/// <param name="level">対象レベル</param>
		/// <return>必要経験値を返す、-1は不正</return>
		public int getNeedExpEA( int level )
		{
			// Reads the enhanced armament table built from
			// enhanced_armament_level_calculate_masters.
			return __getExp( level, _ea_exp );
		}

		/// <summary>
		/// 増幅装備現在レベル取得
		/// </summary>
		/// <param name="exp">経験値</param>
		/// <return>レベルデータを返す、-1は不正</return>
		public int geLeveEA( int exp )
		{
			return __getLevel( exp, _ea_exp );
		}

		/// <summary>
		/// ユーザー必須経験値取得
		/// </summary>
		/// <param name="level">対象レベル</param>
		/// <return>必要経験値を返す、-1は不正</return>
		public int getNeedExpUser( int level )
		{
			// Reads the player table built from player_level_calculate_masters.
			return __getExp( level, _user_exp );
		}

		/// <summary>
		/// ユーザー現在レベル取得
		/// </summary>
		/// <param name="exp">経験値</param>
		/// <return>レベルデータを返す、-1は不正</return>
		public int geLevelUser( int exp )
		{
			return __getLevel( exp, _user_exp );
		}
		#endregion


		#region プライベートメソッド
		/// <summary>
		/// ノーマルアイテムマスター設定
		/// </summary>
		private void __setNormalItem( List< object > data )
		{
			// The first load creates the table; later loads clear the same dictionary. An item no
			// longer in the server data therefore disappears here.
			if( _normal_item == null )
			{
				_normal_item = new Dictionary< int, NormalItem >( );
			}
			else
			{
				_normal_item.Clear( );
			}
			// Every row must carry id, name, the effect fields and description_text, or the
			// indexer throws. A repeated id makes Dictionary.Add throw, which leaves the table
			// partly filled.
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				// NormalItem is a struct filled field by field, and every field must be assigned
				// before it is added.
				NormalItem item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.effect_id			= __getInt( master[ "normal_item_effect_type_masters_id" ] );
				item.effect_value		= __getInt( master[ "effect_value" ] );
				item.explanation		= master[ "description_text" ].ToString();
				_normal_item.Add( item.id, item );
			}
		}

		/// <summary>
		/// 増幅装備アイテムマスター設定
		/// </summary>
		private void __setEAMaterialItem( List< object > data )
		{
			// Same create-or-clear pattern. Material items keep only id, name and explanation.
			if( _ea_material_item == null )
			{
				_ea_material_item = new Dictionary< int, ItemBase >( );
			}
			else
			{
				_ea_material_item.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				ItemBase item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.explanation		= master[ "description_text" ].ToString();
				_ea_material_item.Add( item.id, item );
			}
		}
		
		/// <summary>
		/// 合成アイテムマスター設定
		/// </summary>
		private void __setCombineItem( List< object > data )
		{
			if( _combine_item == null )
			{
				_combine_item = new Dictionary< int, CombineItem >( );
			}
			else
			{
				_combine_item.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				CombineItem item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				// The card experience, card skill experience and sale price granted by a combine
				// item each come from a separate column.
				item.exp				= __getInt( master[ "grant_card_exp" ] );
				item.exp_sp				= __getInt( master[ "grant_card_skill_exp" ] );
				item.sell_value			= __getInt( master[ "disposal_price" ] );
				item.explanation		= master[ "description_text" ].ToString();
				_combine_item.Add( item.id, item );
			}
		}

		/// <summary>
		/// 限界突破アイテムマスター設定
		/// </summary>
		private void __setEvolutionItem( List< object > data )
		{
			if( _evolution_item == null )
			{
				_evolution_item = new Dictionary< int, ItemBase >( );
			}
			else
			{
				_evolution_item.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				ItemBase item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.explanation		= master[ "description_text" ].ToString();
				_evolution_item.Add( item.id, item );
			}
		}

		/// <summary>
		/// 交換アイテムマスター設定
		/// </summary>
		private void __setExchangeItem( List< object > data )
		{
			if( _exchange_item == null )
			{
				_exchange_item = new Dictionary< int, ItemBase >( );
			}
			else
			{
				_exchange_item.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				ItemBase item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.explanation		= master[ "description_text" ].ToString();
				_exchange_item.Add( item.id, item );
			}
		}

		/// <summary>
		/// 増幅装備マスター設定
		/// </summary>
		private void __setEnhancedArmament( List< object > data )
		{
			if( _enhanced_armament == null )
			{
				_enhanced_armament = new Dictionary< int, EnhancedArmament >( );
			}
			else
			{
				_enhanced_armament.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				EnhancedArmament item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.rarity				= __getInt( master[ "rarity_type_masters_id" ] );
				item.type				= __getInt( master[ "enhanced_armament_type_masters_id" ] );
				item.target_rarity		= __getInt( master[ "effect_target_type_masters_id" ] );
				item.main_effect_id		= __getInt( master[ "main_effect_type_masters_id" ] );
				item.main_effect_x		= __getInt( master[ "main_effect_x_value" ] );
				item.main_effect_y		= __getInt( master[ "main_effect_y_value" ] );
				item.use_sp_gage		= __getInt( master[ "card_skill_gauge_spend_value" ] );
				item.main_effect_rise_x	= __getInt( master[ "main_effect_x_variation_value" ] );
				item.main_effect_rise_y	= __getInt( master[ "main_effect_y_variation_value" ] );
				item.abnormal_id		= __getInt( master[ "state_abnormal_masters_id" ] );
				// Links to a group in _ea_create_group, which getEnhancedCreateMaterials resolves.
				item.create_group_id	= __getInt( master[ "enhanced_armament_create_material_masters_group_id" ] );
				item.combine_exp		= __getInt( master[ "combine_grant_card_exp" ] );
				item.explanation		= master[ "description_text" ].ToString();
				// Left null here. getEnhancedArmamentArmamentById fills it only on a returned copy
				// when option is true.
				item.create_material	= null;
				_enhanced_armament.Add( item.id, item );
			}
		}

		/// <summary>
		/// 増幅装備作成材料マスター設定
		/// </summary>
		private void __setEnhancedArmamentCreate( List< object > data )
		{
			if( _ea_create_group == null )
			{
				_ea_create_group = new Dictionary< int, Dictionary< int, int > >( );
			}
			else
			{
				_ea_create_group.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				// Rows are grouped by group_id. For rows (group 1, item 10, 3) and (group 1, item
				// 11, 1), the result is {1: {10: 3, 11: 1}}. The same item id twice in one group
				// makes Add throw.
				int group_id = __getInt( master[ "group_id" ] );
				int id		 = __getInt( master[ "enhanced_armament_material_item_masters_id" ] );
				int count	 = __getInt( master[ "quantity" ] );
				if( !_ea_create_group.ContainsKey( group_id ) )
				{
					Dictionary< int, int > item = new Dictionary< int, int >( );
					item.Add( id, count );
					_ea_create_group.Add( group_id, item );
				}
				else
				{
					_ea_create_group[ group_id ].Add( id, count );
				}
			}
		}

		/// <summary>
		/// 限界突破マスター設定
		/// </summary>
		private void __setEvolution( List< object > data )
		{
			if( _evolution == null )
			{
				_evolution = new Dictionary< int, Dictionary< int, CardEvolution > >( );
			}
			else
			{
				_evolution.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				CardEvolution item;
				item.id						= __getInt( master[ "id" ] );
				item.group_id				= __getInt( master[ "group_id" ] );
				item.card_masters_id		= __getInt( master[ "card_masters_id" ] );
				item.material_group_id		= __getInt( master[ "evolution_material_group_masters_id" ] );
				// Filled only on copies built by getEvolutionSetting.
				item.evolution_material		= null;
				// Rows are grouped by group_id and keyed inside each group by their own id. A
				// repeated id within one group makes Add throw.
				if( !_evolution.ContainsKey( item.group_id ) )
				{
					Dictionary< int, CardEvolution > dir		= new Dictionary< int, CardEvolution >( );
					dir.Add( item.id, item );
					_evolution.Add( item.group_id, dir );
				}
				else
				{
					_evolution[ item.group_id ].Add( item.id, item );
				}
			}
		}

		/// <summary>
		/// 限界突破材料マスター設定
		/// </summary>
		private void __setEvolutionMaterial( List< object > data )
		{
			if( _evolution_materials == null )
			{
				_evolution_materials = new Dictionary< int, Dictionary< int, int > >( );
			}
			else
			{
				_evolution_materials.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				// Grouping works as in __setEnhancedArmamentCreate, but keyed by evolution item
				// id.
				int group_id	= __getInt( master[ "group_id" ] );
				int id			= __getInt( master[ "evolution_item_masters_id" ] );
				int count		= __getInt( master[ "quantity" ] );
				if( !_evolution_materials.ContainsKey( group_id ) )
				{
					Dictionary< int, int > dir		= new Dictionary< int, int >( );
					dir.Add( id, count );
					_evolution_materials.Add( group_id, dir );
				}
				else
				{
					_evolution_materials[ group_id ].Add( id, count );
				}
			}
		}

		/// <summary>
		/// 単発ガチャチケット設定
		/// </summary>
		private void __setSingleTicket( List< object > data )
		{
			// Same create-or-clear pattern as the other ItemBase tables.
			if( _single_ticket == null )
			{
				_single_ticket = new Dictionary< int, ItemBase >( );
			}
			else
			{
				_single_ticket.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				ItemBase item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.explanation		= master[ "description_text" ].ToString();
				_single_ticket.Add( item.id, item );
			}
		}

		/// <summary>
		/// 連続ガチャチケット設定
		/// </summary>
		private void __setContinueTicket( List< object > data )
		{
			if( _continue_ticket == null )
			{
				_continue_ticket = new Dictionary< int, ItemBase >( );
			}
			else
			{
				_continue_ticket.Clear( );
			}
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > master = (Dictionary< string, object >)data[ i ];
				ItemBase item;
				item.id					= __getInt( master[ "id" ] );
				item.name				= master[ "name" ].ToString();
				item.explanation		= master[ "description_text" ].ToString();
				_continue_ticket.Add( item.id, item );
			}
		}

		/// <summary>
		/// 経験値関連設定
		/// </summary>
		private SortedDictionary<int, int> __setExp( List<object> data )
		{
			// A null list returns null, so the assigned field becomes null and __checkExp fails.
			if( data == null )
			{
				return null;
			}

			// Builds a new table on each call. The SortedDictionary keeps levels in ascending
			// order, which __getLevel depends on.
			SortedDictionary<int, int> exp = new SortedDictionary<int, int>( );
			for( int i = 0; i < data.Count; ++i )
			{
				Dictionary< string, object > cate = (Dictionary< string, object >)data[i];
				// Rows missing level or need_exp are skipped. A repeated level makes Add throw.
				if( cate.ContainsKey( "level" ) && cate.ContainsKey( "need_exp" ) )
				{
					exp.Add( __getInt( cate[ "level" ] ), __getInt( cate[ "need_exp" ] ) );
				}
			}
			return exp;
		}

		/// <summary>
		/// 定数設定
		/// </summary>
		private void __setConstant( Dictionary< string, object > data )
		{
			// Starts true and turns false if either constant_master or rarity_constant_masters is
			// missing. __checkConstant reads the result through complete_set.
			bool isComplete = true;
			if( data.ContainsKey( "constant_master" ) )
			{
				// When constant_master exists, every key read through cons[...] is required. Only
				// max_card_box and max_ea_box are optional and default to 0.
				Dictionary<string, object> cons = (Dictionary< string, object >)data[ "constant_master" ];
				StoneConstant stone;
				stone.battle_continue	= __getInt( cons[ "stone_spend_value_continue" ] );
				stone.ae_recover		= __getInt( cons[ "stone_spend_value_stamina_recovery" ] );
				stone.be_recover		= __getInt( cons[ "stone_spend_value_battle_stamina_recovery" ] );
				CombineCardConstant card;
				card.level_correction			= __getFloat( cons[ "card_combine_level_correction_value" ] );
				card.material_overlap_correction= __getFloat( cons[ "card_combine_material_overlap_count_correction_value" ] );
				card.material_evolution_correction= __getFloat( cons[ "card_combine_material_evolution_correction_value" ] );
				card.material_level_correction	= __getFloat( cons[ "card_combine_material_level_correction_value" ] );
				card.skill_exp_base				= __getInt( cons[ "card_combine_card_skill_exp_base_value" ] );
				card.skill_correction			= __getFloat( cons[ "card_combine_card_skill_correction_value" ] );
				card.use_money_base				= __getInt( cons[ "card_combine_spend_money_base" ] );
				card.use_money_matterial		= __getInt( cons[ "card_combine_spend_money_material" ] );
				CombineEnhancedConstant ea;
				ea.level_correction				= __getFloat( cons[ "ea_combine_level_correction_value" ] );
				ea.material_overlap_correction	= __getFloat( cons[ "ea_combine_material_overlap_count_correction_value" ] );
				ea.material_level_correction	= __getFloat( cons[ "ea_combine_material_level_correction_value" ] );
				ea.use_money_base				= __getInt( cons[ "ea_combine_spend_money_base" ] );
				ea.use_money_matterial			= __getInt( cons[ "ea_combine_spend_money_material" ] );
				ea.sub_effect_up_rate			= __getInt( cons[ "ea_combine_sub_effect_up_base_rate" ] );
				ea.sub_effect_up_value			= __getInt( cons[ "ea_combine_sub_effect_up_base_value" ] );
				ea.overlap_spend_money			= __getInt( cons[ "ea_overlap_spend_money_base" ] );
				BattleConstant battle;
				battle.same_attribute_rate		= __getInt( cons[ "parameter_takeover_rate_same_attribute" ] );
				battle.defferent_attribute_rate	= __getInt( cons[ "parameter_takeover_rate_different_attribute" ] );
				battle.skill_finish_exp			= __getInt( cons[ "skill_finished_exp_bonus_rate" ] );
				battle.skill_finish_card_exp		= __getInt( cons[ "skill_finished_card_exp_bonus_rate" ] );
				// banned_user_maintenance_message is required here and is stored as text.
				_constant.banned_user_message = cons[ "banned_user_maintenance_message" ].ToString();

				if( cons.ContainsKey( "max_card_box" ) )
				{
					_constant.max_card_box = __getInt( cons[ "max_card_box" ] );
				}
				else
				{
					_constant.max_card_box = 0;
				}
				if( cons.ContainsKey( "max_ea_box" ) )
				{
					_constant.max_ea_box = __getInt( cons[ "max_ea_box" ] );
				}
				else
				{
					_constant.max_ea_box = 0;
				}
				// The grouped values are written into _constant only after all of them have been
				// read.
				_constant.Stone = stone;
				_constant.CardCombine = card;
				_constant.EACombine = ea;
				_constant.Battle = battle;
			}
			else
			{
				// Without constant_master, every value is set to zero or empty so later reads see
				// defined values, and the set is marked incomplete.
				StoneConstant stone;
				stone.battle_continue	= 0;
				stone.ae_recover		= 0;
				stone.be_recover		= 0;
				CombineCardConstant card;
				card.level_correction			= 0.0f;
				card.material_overlap_correction= 0.0f;
				card.material_evolution_correction= 0.0f;
				card.material_level_correction	= 0.0f;
				card.skill_exp_base				= 0;
				card.skill_correction			= 0.0f;
				card.use_money_base				= 0;
				card.use_money_matterial		= 0;
				CombineEnhancedConstant ea;
				ea.level_correction				= 0.0f;
				ea.material_overlap_correction	= 0.0f;
				ea.material_level_correction	= 0.0f;
				ea.use_money_base				= 0;
				ea.use_money_matterial			= 0;
				ea.sub_effect_up_rate			= 0;
				ea.sub_effect_up_value			= 0;
				ea.overlap_spend_money			= 0;
				BattleConstant battle;
				battle.same_attribute_rate		= 0;
				battle.defferent_attribute_rate	= 0;
				battle.skill_finish_exp			= 0;
				battle.skill_finish_card_exp		= 0;
				_constant.banned_user_message = string.Empty;
				_constant.Stone = stone;
				_constant.CardCombine = card;
				_constant.EACombine = ea;
				_constant.Battle = battle;
				_constant.max_card_box = 0;
				_constant.max_ea_box = 0;
				isComplete = false;
			}
			// The rarity table is rebuilt on every call, keyed by rarity_type_masters_id. A
			// repeated rarity id makes Add throw.
			_constant.Rarity = new Dictionary< int, RarityConstant >( );
			if( data.ContainsKey( "rarity_constant_masters" ) )
			{
				List< object > rarity = (List< object >)data[ "rarity_constant_masters" ];
				for( int i = 0; i < rarity.Count; ++i )
				{
					Dictionary<string, object> temp = (Dictionary< string, object >)rarity[ i ];
					RarityConstant r;
					r.card_combine_base_exp		= __getInt( temp[ "card_combine_base_exp" ] );
					r.evolution_spend_money		= __getInt( temp[ "evolution_spend_money" ] );
					r.card_sell_price			= __getInt( temp[ "card_disposal_price" ] );
					r.card_sell_grant_item_value = __getInt( temp[ "card_disposal_grant_item_value" ] );
					r.ea_initial_max_level		= __getInt( temp[ "enhanced_armament_initial_max_level" ] );
					r.ea_sell_price				= __getInt( temp[ "enhanced_armament_disposal_price" ] );
					r.ea_combine_base_exp		= __getInt( temp[ "enhanced_armament_combine_base_exp" ] );
					r.sub_effect_max_number		= __getInt( temp[ "sub_effect_max_number" ] );
					r.sub_effect_initial_max	= __getInt( temp[ "sub_effect_initial_max_number" ] );
					r.sub_effect_limit			= __getInt( temp[ "sub_effect_upper_value" ] );
					r.ea_create_price			= __getInt( temp[ "enhanced_armament_create_price" ] );
					_constant.Rarity.Add( __getInt( temp[ "rarity_type_masters_id" ] ), r );
				}
			}
			else
			{
				// Without the rarity list, Rarity ends up null rather than empty.
				_constant.Rarity = null;
				isComplete = false;
			}
			_constant.complete_set = isComplete;
		}

		/// <summary>
		/// カードマスター追加 
		/// </summary>
		public void Add( Dictionary< string, object > data )
		{
			// Merges single records into the card, skill and ability tables without clearing them.
			// A record whose id is already present is skipped, so existing entries are never
			// overwritten.
			if( data.ContainsKey( "card_master" ) )
			{
				Dictionary< string, object > card = (Dictionary< string, object >)data[ "card_master" ];
				// card_master is cast directly and must be a dictionary. The skill and ability
				// entries use as and are skipped when they are not dictionaries.
				__setMasterCardByDetail( card );
			}

			if( data.ContainsKey( "card_skill_master" ) )
			{
				Dictionary<string, object> skill_card = data[ "card_skill_master" ] as Dictionary< string, object >;
				if( skill_card != null )
				{
					__setSkillMasterByDetail( skill_card );
				}
			}

			if( data.ContainsKey( "card_ability_master" ) )
			{
				Dictionary< string, object > ability_data = data[ "card_ability_master" ] as Dictionary< string, object >;
				if( ability_data != null )
				{
					// Routed through __setAbilityMaster, which applies the same skip-if-present
					// rule as the by-detail methods.
					__setAbilityMaster( ability_data );
				}
			}
		}

		/// <summary>
		/// カードマスター追加
		/// </summary>
		private void __setMasterCardByDetail( Dictionary< string, object > data )
		{
			// Creates the table when no card list has been loaded yet; otherwise returns early for
			// an id that is already present.
			if( _card_master == null )
			{
				_card_master = new Dictionary<int, CardMaster>( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _card_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}

			CardMaster temp					= new CardMaster();
			temp.card_masters_id			= Convert.ToInt32( data[ "id" ] );
			temp.avater						= Convert.ToInt32( data[ "avatar_type_masters_id" ] );
			temp.character					= Convert.ToInt32( data[ "character_type_masters_id" ] );
			temp.card_group					= Convert.ToInt32( data[ "card_group_id" ] );
			temp.name01						= data[ "name_01" ].ToString( );
			temp.name_phonetic01			= data[ "name_phonetic_01" ].ToString( );
			temp.name02						= data[ "name_02" ].ToString( );
			temp.name_phonetic02			= data[ "name_phonetic_02" ].ToString( );
			temp.rarity						= Convert.ToInt32( data[ "rarity_type_masters_id" ] );
			temp.attribute					= Convert.ToInt32( data[ "attribute_type_masters_id" ] );
			temp.initial_hp					= Convert.ToInt32( data[ "initial_hp" ] );
			temp.initial_attack				= Convert.ToInt32( data[ "initial_attack" ] );
			temp.initial_defense			= Convert.ToInt32( data[ "initial_defense" ] );
			temp.initial_agility			= Convert.ToInt32( data[ "initial_agility" ] );
			temp.max_hp						= Convert.ToInt32( data[ "max_hp" ] );
			temp.max_attack					= Convert.ToInt32( data[ "max_attack" ] );
			temp.max_defense				= Convert.ToInt32( data[ "max_defense" ] );
			temp.max_agility				= Convert.ToInt32( data[ "max_agility" ] );
			temp.max_level					= Convert.ToInt32( data[ "max_card_level" ] );
			temp.max_friendship				= Convert.ToInt32( data[ "max_friendship_point" ] );
			temp.max_overlap_count			= Convert.ToInt32( data[ "max_overlap_count" ] );
			temp.skill_id					= Convert.ToInt32( data[ "card_skill_masters_id" ] );
			temp.ability_id					= Convert.ToInt32( data[ "card_ability_masters_id" ] );
			temp.sell_val					= Convert.ToInt32( data[ "disposal_value" ] );
			temp.combine_exp				= Convert.ToInt32( data[ "combine_grant_card_exp" ] );
			temp.combine_skill_exp			= Convert.ToInt32( data[ "combine_grant_card_skill_exp" ] );
			temp.evolution_id				= Convert.ToInt32( data[ "evolution_masters_group_id" ] );
			temp.character_mission_id 		= Convert.ToInt32( data["character_mission_group_masters_group_id"]);
			temp.description_text			= data[ "description_text" ].ToString( );
			// Every card gets a fixed normal_attack_add_wait of 10; this value is not read from
			// the data.
			temp.normal_attack_add_wait 	= 10;
			_card_master.Add( temp.card_masters_id, temp );
		}
		
		/// <summary>
		/// スキルマスター追加
		/// </summary>
		private void __setSkillMasterByDetail( Dictionary<string, object> data )
		{
			// Same skip-if-present rule for skill records.
			if( _skill_master == null )
			{
				_skill_master = new Dictionary< int, SkillMaster >( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _skill_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}

			SkillMaster temp	= new SkillMaster();
			temp.skill_id		= Convert.ToInt32( data[ "id" ] );
			temp.name			= data[ "name" ].ToString( );
			temp.effect_id		= Convert.ToInt32( data[ "card_skill_effect_type_masters_id" ] );
			temp.effect_x		= Convert.ToInt32( data[ "effect_x_value" ] );
			temp.effect_y		= Convert.ToInt32( data[ "effect_y_value" ] );
			temp.abnormal_id	= Convert.ToInt32( data[ "state_abnormal_masters_id" ] );
			temp.range			= Convert.ToInt32( data[ "card_skill_range_type_masters_id" ] );
			temp.use_gage		= Convert.ToInt32( data[ "spend_gauge_value" ] );
			temp.max_level		= Convert.ToInt32( data[ "max_level" ] );
			temp.effect_rise_x	= Convert.ToInt32( data[ "effect_up_x_value" ] );
			temp.effect_rise_y	= Convert.ToInt32( data[ "effect_up_y_value" ] );
			temp.wait			= Convert.ToInt32( data[ "card_skill_wait_time" ] );
			temp.description_text = data[ "description_text" ].ToString( );
			_skill_master.Add( temp.skill_id, temp );
		}

		/// <summary>
		/// 特性マスター追加
		/// </summary>
		private void __setAbilityMasterByDetail( Dictionary< string, object > data )
		{
			// Same skip-if-present rule for ability records.
			if( _ability_master == null )
			{
				_ability_master = new Dictionary< int, AbilityMaster >( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _ability_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}

			AbilityMaster temp		= new AbilityMaster();
			temp.ability_id			= Convert.ToInt32( data[ "id" ] );
			temp.name				= data[ "name" ].ToString( );
			temp.trigger_id			= Convert.ToInt32( data[ "card_ability_trigger_type_masters_id" ] );
			temp.trigger_value		= Convert.ToInt32( data[ "trigger_value" ] );
			temp.effect_id			= Convert.ToInt32( data[ "card_ability_effect_type_masters_id" ] );
			temp.effect_x			= Convert.ToInt32( data[ "effect_x_value" ] );
			temp.effect_y			= Convert.ToInt32( data[ "effect_y_value" ] );
			temp.effect_target		= Convert.ToInt32( data[ "effect_target_type_masters_id" ] );
			temp.abnormal_id		= Convert.ToInt32( data[ "state_abnormal_masters_id" ] );
			temp.description_text	= data[ "description_text" ].ToString( );
			_ability_master.Add( temp.ability_id, temp );
		}

		/// <summary>
		/// カードマスター設定
		/// </summary>
		private void __setMasterCard( Dictionary< string, object > data )
		{
			// Same field mapping as __setMasterCardByDetail. setCardMaster calls it per row after
			// clearing the table.
			if( _card_master == null )
			{
				_card_master = new Dictionary<int, CardMaster>( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _card_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}

			CardMaster temp					= new CardMaster();
			temp.card_masters_id			= Convert.ToInt32( data[ "id" ] );
			temp.avater						= Convert.ToInt32( data[ "avatar_type_masters_id" ] );
			temp.character					= Convert.ToInt32( data[ "character_type_masters_id" ] );
			temp.card_group					= Convert.ToInt32( data[ "card_group_id" ] );
			temp.name01						= data[ "name_01" ].ToString( );
			temp.name_phonetic01			= data[ "name_phonetic_01" ].ToString( );
			temp.name02						= data[ "name_02" ].ToString( );
			temp.name_phonetic02			= data[ "name_phonetic_02" ].ToString( );
			temp.rarity						= Convert.ToInt32( data[ "rarity_type_masters_id" ] );
			temp.attribute					= Convert.ToInt32( data[ "attribute_type_masters_id" ] );
			temp.initial_hp					= Convert.ToInt32( data[ "initial_hp" ] );
			temp.initial_attack				= Convert.ToInt32( data[ "initial_attack" ] );
			temp.initial_defense			= Convert.ToInt32( data[ "initial_defense" ] );
			temp.initial_agility			= Convert.ToInt32( data[ "initial_agility" ] );
			temp.max_hp						= Convert.ToInt32( data[ "max_hp" ] );
			temp.max_attack					= Convert.ToInt32( data[ "max_attack" ] );
			temp.max_defense				= Convert.ToInt32( data[ "max_defense" ] );
			temp.max_agility				= Convert.ToInt32( data[ "max_agility" ] );
			temp.max_level					= Convert.ToInt32( data[ "max_card_level" ] );
			temp.max_friendship				= Convert.ToInt32( data[ "max_friendship_point" ] );
			temp.max_overlap_count			= Convert.ToInt32( data[ "max_overlap_count" ] );
			temp.skill_id					= Convert.ToInt32( data[ "card_skill_masters_id" ] );
			temp.ability_id					= Convert.ToInt32( data[ "card_ability_masters_id" ] );
			temp.sell_val					= Convert.ToInt32( data[ "disposal_value" ] );
			temp.combine_exp				= Convert.ToInt32( data[ "combine_grant_card_exp" ] );
			temp.combine_skill_exp			= Convert.ToInt32( data[ "combine_grant_card_skill_exp" ] );
			temp.evolution_id				= Convert.ToInt32( data[ "evolution_masters_group_id" ] );
			temp.character_mission_id		= Convert.ToInt32( data[ "character_mission_group_masters_group_id" ] );
			temp.description_text			= data[ "description_text" ].ToString( );
			temp.normal_attack_add_wait			= 10;
			_card_master.Add( temp.card_masters_id, temp );
		}

		/// <summary>
		/// スキルマスター設定
		/// </summary>
		private void __setSkillMaster( Dictionary<string, object> data )
		{
			// Called per row by setCardSkillMaster after it has cleared the table.
			if( _skill_master == null )
			{
				_skill_master = new Dictionary< int, SkillMaster >( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _skill_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}

			SkillMaster temp	= new SkillMaster();
			temp.skill_id		= Convert.ToInt32( data[ "id" ] );
			temp.name			= data[ "name" ].ToString( );
			temp.effect_id		= Convert.ToInt32( data[ "card_skill_effect_type_masters_id" ] );
			temp.effect_x		= Convert.ToInt32( data[ "effect_x_value" ] );
			temp.effect_y		= Convert.ToInt32( data[ "effect_y_value" ] );
			temp.abnormal_id	= Convert.ToInt32( data[ "state_abnormal_masters_id" ] );
			temp.range			= Convert.ToInt32( data[ "card_skill_range_type_masters_id" ] );
			temp.use_gage		= Convert.ToInt32( data[ "spend_gauge_value" ] );
			temp.max_level		= Convert.ToInt32( data[ "max_level" ] );
			temp.effect_rise_x	= Convert.ToInt32( data[ "effect_up_x_value" ] );
			temp.effect_rise_y	= Convert.ToInt32( data[ "effect_up_y_value" ] );
			temp.wait			= Convert.ToInt32( data[ "card_skill_wait_time" ] );
			temp.description_text = data[ "description_text" ].ToString( );
			_skill_master.Add( temp.skill_id, temp );
		}

		/// <summary>
		/// 特性マスター設定
		/// </summary>
		private void __setAbilityMaster( Dictionary<string, object> data )
		{
			// Called per row by setCardAbilityMaster after a clear, and by Add for single merges.
			if( _ability_master == null )
			{
				_ability_master = new Dictionary< int, AbilityMaster >( );
			}
			else
			{
				// 対象のIDがあれば除外
				if( _ability_master.ContainsKey( Convert.ToInt32( data["id"] ) ) )
				{
					return;
				}
			}
			
			AbilityMaster temp		= new AbilityMaster();
			temp.ability_id			= Convert.ToInt32( data[ "id" ] );
			temp.name				= data[ "name" ].ToString( );
			temp.trigger_id			= Convert.ToInt32( data[ "card_ability_trigger_type_masters_id" ] );
			temp.trigger_value		= Convert.ToInt32( data[ "trigger_value" ] );
			temp.effect_id			= Convert.ToInt32( data[ "card_ability_effect_type_masters_id" ] );
			temp.effect_x			= Convert.ToInt32( data[ "effect_x_value" ] );
			temp.effect_y			= Convert.ToInt32( data[ "effect_y_value" ] );
			temp.effect_target		= Convert.ToInt32( data[ "effect_target_type_masters_id" ] );
			temp.abnormal_id		= Convert.ToInt32( data[ "state_abnormal_masters_id" ] );
			temp.description_text	= data[ "description_text" ].ToString( );
			_ability_master.Add( temp.ability_id, temp );
		}

		/// <summary>
		/// ステージマスター設定
		/// </summary>
		private void __setStageMaster( Dictionary< string, object > data )
		{
			// A null payload or a missing stage_masters key returns before the table is touched,
			// so the previous stage table stays.
			if( data == null )
			{
				return;
			}
			else
			{
				if( !data.ContainsKey( "stage_masters" ) )
				{
					return;
				}
				// A new dictionary replaces the old one rather than clearing it. A reference taken
				// earlier through StageMaster therefore keeps the old entries.
				_stage_master = new Dictionary< int, StageMaster >( );
				List< object > time = (List<object>)data[ "stage_masters" ];
				foreach( object elem in time )
				{
					Dictionary< string, object > dic = (Dictionary< string, object >)elem;
					StageMaster item;
					item.id					= __getInt( dic[ "id" ] );
					item.stage_id			= __getInt( dic[ "stage_type_masters_id" ] );
					item.name				= dic[ "name" ].ToString();
					item.effect_id			= __getInt( dic[ "stage_effect_type_masters_id" ] );
					item.target_attribute	= __getInt( dic[ "attribute_type_masters_id" ] );
					item.effect_value		= __getInt( dic[ "effect_value" ] );
					item.description_text	= dic[ "description_text" ].ToString();
					item.random_flg			= ( __getInt( dic[ "random_flag" ]) == 0 )? true : false;
					_stage_master.Add( item.id, item );
				}
			}
		}

		/// <summary>
		/// クライアントバージョンチェック
		/// </summary>
		public void checkClientVersion(Dictionary<string, object> data)
		{
			// Skipped when the check is disabled, when another check has already asked for an
			// update, or for null data.
			if(!isClientCheck)
			{
				return;
			}

			if( needUpdate )
			{
				return;
			}

			if(data == null)
			{
				return;
			}

			// Reads client_version_master.version, so the payload must contain that key.
			string version = __GetClientVersion(data);

			// 内容を比較し、新しいバージョンだったら更新が必要
			if(updateCheckClientVersion(version))
			{
				// Once this is set, checkAssetVersion and checkDBVersion return without checking.
				needUpdate = true;
			}
		}


		/// <summary>
		/// クライアントバージョンをチェック
		/// </summary>
		public bool updateCheckClientVersion(string version)
		{
			// 端末に今入ってるバージョン
			List<int> old_version = __ParseClientVersion("1.0.8");

			// 最新のバージョン
			List<int> new_version = __ParseClientVersion(version);

			if( old_version == null )
			{
				return false;
			}

			bool result = false;

			// Compares part by part and stops at the first difference, returning true only when
			// the server version is strictly newer. Against 1.1.0, the first parts match and 0 < 1
			// gives true; against 1.0.8 or 1.0.7, the result is false.
			if( old_version[(int)CLIENT_VERSION_COLUM.Val1] < new_version[(int)CLIENT_VERSION_COLUM.Val1] )
			{
				result = true;
			}
			else if( old_version[(int)CLIENT_VERSION_COLUM.Val1] == new_version[(int)CLIENT_VERSION_COLUM.Val1] )
			{
				if( old_version[(int)CLIENT_VERSION_COLUM.Val2] < new_version[(int)CLIENT_VERSION_COLUM.Val2] )
				{
					result = true;
				}
				else if( old_version[(int)CLIENT_VERSION_COLUM.Val2] == new_version[(int)CLIENT_VERSION_COLUM.Val2] )
				{
					if( old_version[(int)CLIENT_VERSION_COLUM.Val3] < new_version[(int)CLIENT_VERSION_COLUM.Val3] )
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// アセットバージョンチェック
		/// </summary>
		public void checkAssetVersion(Dictionary<string, object> data)
		{
			// Skipped when the check is disabled, when an update is already flagged, or for null
			// data.
			if(!isAssetCheck)
			{
				return;
			}

			if( needUpdate )
			{
				return;
			}

			if(data == null)
			{
				return;
			}

			// The server value is the version of the first entry in asset_version_masters.
			string server_version = __GetAssetVersion(data);
			string client_version = string.Empty;
			// The stored asset version is read from the MST_ASSETVERSION save, under the same key
			// name, as a string.
			Dictionary<string, object> version = SaveLoadManager.Load(SaveLoadManager.saveList.MST_ASSETVERSION);
			if( version != null && version.ContainsKey("asset_version_masters"))
			{
				client_version = (String)version["asset_version_masters"];
			}

			// Any difference counts as an update, whether newer or older. Having no saved asset
			// version also forces one.
			if(client_version == string.Empty || server_version != client_version)
			{
				needUpdate = true;
			}
		}

		/// <summary>
		/// DBバージョンチェック
		/// </summary>
		public void checkDBVersion(Dictionary<string, object> data)
		{
			if(!isDbCheck)
			{
				return;
			}

			if( needUpdate )
			{
				Debug.Log( "DBバージョンが古い！！！！" );
				return;
			}

			if(data == null)
			{
				return;
			}


	        // 端末に入ってるバージョン
	        List<int> client_version = __ParseVersion(version);

	        // サーバー側のバージョン
	        List<int> server_version = null;
	    	// Among server entries with DB_VERSION_MASTER_KEY, the newest is kept. server_version
	    	// starts null, and __isNewVer treats null as older than anything, so the first entry
	    	// is taken. Each later entry replaces it only if strictly newer.
	    	List<object> list = (List<object>)data["database_version_masters"];
	    	foreach( object elem in list )
	    	{
	    		Dictionary<string, object> dd = (Dictionary<string, object>)elem;
	    		if( Convert.ToInt32( dd["data_type"] ) == DB_VERSION_MASTER_KEY )
	    		{
	    			List<int> tag = __ParseVersion( dd["version"].ToString( ) );
					if( __isNewVer( server_version, tag ) )
					{
						server_version = tag;
					}
	    		}
	    	}

			// With no matching server entry there is nothing to compare, and the flags stay
			// unchanged.
			if( server_version == null )
			{
				return;
			}

	        bool result = false;
			// An empty or unparsable stored version counts as older than any server version.
			if( client_version == null )
			{
				result = true;
			}

			if( !result )
			{
				// Uses the same part order as __isNewVer: Time first, then Val1, then Val2. A
				// stored 5_1_2 against server 5_2_0 gives true at Val1; an equal version gives
				// false.
				if( client_version[ (int)DB_VERSION_COLUM.Time ] < server_version[ (int)DB_VERSION_COLUM.Time ] )
				{
					result = true;
				}
				else if( client_version[ (int)DB_VERSION_COLUM.Time ] == server_version[ (int)DB_VERSION_COLUM.Time ] )
				{
					if( client_version[ (int)DB_VERSION_COLUM.Val1 ] < server_version[ (int)DB_VERSION_COLUM.Val1 ] )
					{
						result = true;
					}
					else if( client_version[ (int)DB_VERSION_COLUM.Val1 ] == server_version[ (int)DB_VERSION_COLUM.Val1 ] )
					{
						if( client_version[ (int)DB_VERSION_COLUM.Val2 ] < server_version[ (int)DB_VERSION_COLUM.Val2 ] )
						{
							result = true;
						}
					}
				}
			}

	        // 上記条件が満たされていたら、更新が必要
	        if (result)
	        {
				// needUpdate stops the other checks, and db_refresh stops loadLocal from reusing
				// the saved masters.
				needUpdate = true; 
				db_refresh = true;
				Debug.Log( "DBバージョンが古い！" );
	        }
		}
		/// <summary>
		/// 新しいかどうかを判定、最新であればtrueを返す。
		/// </summary>
		/// <param name="ver1">旧バージョン。</param>
		/// <param name="ver2">バージョン。</param>
		private bool __isNewVer(List<int> ver1, List<int> ver2 )
		{
			// A null ver1 counts as older than anything, and a null ver2 as never newer. When both
			// are null, the first rule applies and the result is true.
			if( ver1 == null )
			{
				return true;
			}
			if( ver2 == null )
			{
				return false;
			}
			bool result = false;
			if( ver1[ (int)DB_VERSION_COLUM.Time ] < ver2[ (int)DB_VERSION_COLUM.Time ] )
			{
				result = true;
			}
			else if( ver1[ (int)DB_VERSION_COLUM.Time ] == ver2[ (int)DB_VERSION_COLUM.Time ] )
			{
				if( ver1[ (int)DB_VERSION_COLUM.Val1 ] < ver2[ (int)DB_VERSION_COLUM.Val1 ] )
				{
					result = true;
				}
				else if( ver1[ (int)DB_VERSION_COLUM.Val1 ] == ver2[ (int)DB_VERSION_COLUM.Val1 ] )
				{
					if( ver1[ (int)DB_VERSION_COLUM.Val2 ] < ver2[ (int)DB_VERSION_COLUM.Val2 ] )
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// クライアントのバージョン取得
		/// </summary>
		private string __GetClientVersion(Dictionary<string, object> data)
		{
			Dictionary<string, object> client_version = (Dictionary<string, object>) data["client_version_master"];
			string version = client_version["version"].ToString( );
			return version;
		}

		/// <summary>
		/// アセットのバージョン取得
		/// </summary>
		private string __GetAssetVersion(Dictionary<string, object> data)
		{
			List<object> list = (List<object>) data["asset_version_masters"];

			// Only the first list entry is read, so an empty list throws.
			string version = ( (Dictionary<string, object>)list[ 0 ] )[ "version" ].ToString( );
			return version;
		}

		/// <summary>
		/// クライアントのバージョンを数値リストに変換する処理
		/// </summary>
		private List<int> __ParseClientVersion(string versionStr)
		{
			if (string.IsNullOrEmpty(versionStr))
			{
				// 空の文字列が渡されたら最も古いバージョンにする
				return null;
			}

			List<int> result = new List<int>();
	
			string[] list = versionStr.Split(new char[]{'.'} );
			if( list.Length < (int)CLIENT_VERSION_COLUM.COLUM_MAX )
			{
				return null;
			}
			for( int i = 0; i < (int)CLIENT_VERSION_COLUM.COLUM_MAX; ++i)
			{
				result.Add( Convert.ToInt32( list[i] ) );
			}
			return result;
		}

		/// <summary>
		/// DBのバージョンを数値リストに変換する処理
		/// </summary>
		private List<int> __ParseVersion(string versionStr)
		{
			if (string.IsNullOrEmpty(versionStr))
			{
				// 空の文字列が渡されたら最も古いバージョンにする
				return null;
			}

			List<int> result = new List<int>();
	
			// Same rule with underscores: 5_1_2 gives [5, 1, 2], and fewer than three parts gives
			// null.
			string[] list = versionStr.Split(new char[]{'_'} );
			if( list.Length < (int)DB_VERSION_COLUM.COLUM_MAX )
			{
				return null;
			}
			for( int i = 0; i < (int)DB_VERSION_COLUM.COLUM_MAX; ++i)
			{
				result.Add( Convert.ToInt32( list[i] ) );
			}
			return result;
		}
		#endregion

		#region 便利メソッド
		/// <summary>
		/// objectをintに変換
		/// </summary>
		private int __getInt( object obj )
		{
			// Parsed values may be boxed as any numeric type or as a string; IConvertible converts
			// each of them, and an unconvertible value throws instead of returning a default.
			return ((IConvertible)obj).ToInt32( null );
		}
		/// <summary>
		/// objectをfloatに変換
		/// </summary>
		private float __getFloat( object obj )
		{
			return ((IConvertible)obj).ToSingle( null );
		}

		/// <summary>
		/// 経験値情報から指定レベルの必要経験値を取得
		/// </summary>
		/// <param name="level">対象レベル</param>
		/// <param name="target">対象となる</param>
		/// <return>必要経験値を返す、-1は不正</return>
		private	int __getExp( int level, SortedDictionary<int, int> target )
		{
			// Returns -1 both for a table that was never loaded and for a level with no row.
			if( target == null )
			{
				return -1;
			}
			else if( !target.ContainsKey( level ) )
			{
				return -1;
			}
			return target[ level ];
		}

		/// <summary>
		/// 経験値情報から指定経験値に対するレベルを検索
		/// 最大経験値に到達している場合は最大レベル
		/// </summary>
		/// <param name="exp">経験値</param>
		/// <param name="target">対象となる</param>
		/// <return>レベルデータを返す、-1は不正</return>
		private int __getLevel( int	exp, SortedDictionary<int, int> target )
		{
			// A negative exp gives -1.
			if( exp < 0 )
			{
				return -1;
			}
			int lv = -1;
			int lastKey = 0;
			// Walks levels in ascending order and stops at the first one whose required exp
			// exceeds exp, returning the level before it. With {1: 0, 2: 100, 3: 250}, exp 150
			// stops at level 3 and returns 2.
			foreach( int key in target.Keys )
			{
				lastKey = key;
				if( target[ key ] > exp )
				{
					lv = key - 1;
					break;
				}
			}
			// If the walk never stops, exp has reached the last row, so the highest level is
			// returned; exp 300 in the example gives 3. An empty table returns 0.
			if( lv == -1 )
			{
				lv = lastKey;
			}
			return lv;
		}
		#endregion

		#region チェック
		private bool __checkItemMaster()
		{
			// Succeeds when the evolution, combine, normal, EA material, exchange and EA tables
			// all exist, even if some were kept from an earlier load.
			if( _evolution_item == null	|| _combine_item == null	|| _normal_item == null
			 || _ea_material_item == null || _exchange_item == null || _enhanced_armament == null )
			{
				return false;
			}
			return true;
		}
		private bool __checkConstant()
		{
			// Reflects complete_set from __setConstant, which is false when either constant
			// section was missing.
			if( !_constant.complete_set )
			{
				return false;
			}
			return true;
		}
		private bool __checkExp()
		{
			// All four level tables must be non-null, even if some were kept from an earlier load.
			if( _card_exp == null	|| _card_skill_exp == null	|| _ea_exp == null
			 || _user_exp == null )
			{
				return false;
			}
			return true;
		}
		private bool __checkStage()
		{
			// The stage table is null only until the first successful __setStageMaster.
			if( _stage_master == null )
			{
				return false;
			}
			return true;
		}
		private bool __checkCard()
		{
			// All three card-related tables must exist. Entries merged through Add also count.
			if( _card_master == null	|| _skill_master == null	|| _ability_master == null)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}



//-----------------------------------------------------------------------------
//          END OF FILE
//-----------------------------------------------------------------------------
