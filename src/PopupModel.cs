/*
 * Data for a popup scene: a title label, message and question text, an optional URL for a web
 * view, and callbacks keyed by button label. Two callback shapes exist: callbacks take the
 * controller and a payload and are what PopupView.Click runs, while sort_callbacks take only a
 * payload and go with the integer groups. Each constructor fills one subset of fields and the rest
 * keep their defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupModel : Model {
	//********************************
	//constructor
	public PopupModel( PopupModel origin) : base(origin) {
        if(origin == null) return;
		this.title = origin.title;
		this.message = origin.message;
		this.question = origin.question;
		this.callbacks	= origin.callbacks;
		this.url = origin.url;
		this.sort_callbacks = origin.sort_callbacks;
		this.group1 = origin.group1;
		this.group2 = origin.group2;
		this.isAdjustMessageSize_ = origin.isAdjustMessageSize_;
		this.isAdjustQuestionSize_ = origin.isAdjustQuestionSize_;
	}
	/// <summary>
	/// Both size-adjust flags are set to true here; pass false through the next overload to turn
	/// either off.
	/// </summary>
	public PopupModel(TitleLabel title,
					  string message,
					  string question,
					  Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks) {
		this.title 		= title;
		this.message 	= message;
		this.question 	= question;
		this.callbacks 	= callbacks;
        this.isAdjustMessageSize_ = true;
        this.isAdjustQuestionSize_ = true;
	}
	public PopupModel(TitleLabel title,
					  string message,
					  string question,
                      bool   isAdjustMessageSize,
                      bool   isAdjustQuestionSize,
					  Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks) {
		this.title 		= title;
		this.message 	= message;
		this.question 	= question;
		this.callbacks 	= callbacks;
        this.isAdjustMessageSize_ = isAdjustMessageSize;
        this.isAdjustQuestionSize_ = isAdjustQuestionSize;
	}
	/// <summary>
	/// Group-based form: title stays 0, which is Friend_unfriend, and callbacks stays null; only
	/// sort_callbacks is filled.
	/// </summary>
	public PopupModel(	int					group1,
						int					group2, 
						Dictionary<ComponentLabel, Action<Payload>> callbacks) {
		this.group1 		= group1;
		this.group2 		= group2;
		this.sort_callbacks 	= callbacks;
	}
	public PopupModel(	int					group,
						Dictionary<ComponentLabel, Action<Payload>> callbacks) {
		this.group1    		= group;
		this.sort_callbacks 	= callbacks;
	}
	/// <summary>
	/// Sets title, URL and callbacks only; message and question stay null and both adjust flags
	/// stay false.
	/// </summary>
	public PopupModel(	TitleLabel				title,
						string						url,
						Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks) {
		this.title 		= title;
		this.url 		= url;
		this.callbacks 	= callbacks;
	}
	/// <summary>
	/// URL-only form: title stays 0, which is Friend_unfriend, unless a caller sets it afterwards.
	/// </summary>
	public PopupModel(	string						url,
						Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks) {
		this.url 		= url;
		this.callbacks 	= callbacks;
	}
	//********************************
    private bool isAdjustMessageSize_;
    private bool isAdjustQuestionSize_;

    public bool IsAdjustMessageSize {
        get {
            return isAdjustMessageSize_;
        }
    }
    public bool IsAdjustQuestionSize {
        get {
            return isAdjustQuestionSize_;
        }
	}

    //********************************
    //payload
	public class Payload{
		//********************************
		//constructor
		public Payload(){
		}
		public Payload(string userInput){
			this.userInput = userInput;
		}
		public Payload(	string userInput,
						string userInput2){
			this.userInput      = userInput;
			this.userInput2     = userInput2;
		}
		public Payload(int			group1,
						int			group2){
			this.group1 			= group1;
			this.group2 			= group2;
		}
		public Payload(int			group){
			this.group1 			= group;
		}
		/// <summary>
		/// A null origin yields an empty payload: null strings and zero groups.
		/// </summary>
		public Payload( Payload origin) {
            if(origin == null) return;
			this.userInput 			= origin.userInput;
			this.userInput2 		= origin.userInput2;
			this.group1				= origin.group1;
			this.group2 			= origin.group2;
		}
		//********************************
		public string userInput;
		public string userInput2;
		public int			group1;
		public int			group2;
	}
	//********************************
	//enum
	[System.Serializable]
	public enum TitleLabel{
	    Friend_unfriend,
		Continue_battle,
		User_friend_confirm,
		Maintenance_ingame,
		Presentbox_receive_confirm,
		Character_customize_suggest,
		Quest_details,
		Item_overview_confirm_use,
		Item_overview_confirm_use_confirmed,
		Item_sell_confirm,
		Item_sell_confirm_confirmed,
		Friend_outgoing_retract,
		Friend_confirm_accept,
		Friend_confirm_decline,
		User_searchById,
		User_search_error,
		Scenario_play_confirm,
		Shop_buy_BP_confirm,
		Shop_buy_BP_confirm_confirmed, 
		Shop_refill_Stamina,
		Shop_refill_Stamina_confirmed,
		Shop_buy_item_detail,
		Shop_buy_item_detail_confirmed,
		Shop_disclaimer_01,
		Shop_disclaimer_02,
		Profile_enter_change_name,
		Profile_enter_change_selfDesc,
		Market_item_selectsingle,
		Market_item_exchange_confirm,
		Market_item_exchange_result,
		AddArmor_fusion_confirm,
		AddArmor_fusion_specs,
		Fusion_card_confirm,
		Fusion_card_specs,
		Fusion_item_confirm,
		Fusion_item_specs,
		Item_sell_selectitem,
		GenericError,
		Maintenance,
		Fusion_selectbase,
		Fusion_selectmaterial,
		Fusion_selectitem,
		Mission_resume_confirm,
		Takeover,
		Fusion_Chara,
		Fusion_Limits,
		AddArmor_pushlimits_confirm,
		CardUpgrade_confirm,
		None,
		Setting_dialog,
		RepairDialog,
		Conf,
		Warning,
		// Further titles the callers name: new ones at the end, so that (TitleLabel)37 stays GenericError.
		Information, Notice, Message, UsePolicy, UPDATE, EXTENSION_ARMOR_SLOT, NonSelected, AddArmorSell, FIVE,
		TEXT_A, TEXT_E, App23_1, WithSE, OsiraseCloseTitle, PwNotMatch, Profile_enter_change_blankOrOut, BuyPurchaseMessage,
		Info = Information, INFORMATION = Information, 情報 = Information, NOTICE = Notice, Msg = Message,
		Err = GenericError, Error = GenericError, ERROR = GenericError, CommonError = GenericError, TITLE_ERROR = GenericError,
		DEFINE = GenericError, ConnectionFailed = GenericError, ConnectingErrorData = GenericError, Num37 = GenericError,
		ATTENTION = Warning, Caution = Warning, EMERGENCE_NOTIFICATION = Warning,
		MAINTENANCE = Maintenance, MaintenanceData = Maintenance, InformationMaintenance = Maintenance,
		Confirm = Conf, CONFIRMATION = Conf, Confirmation = Conf,
		NONE = None, DEFAULT = None, STANDARD = None,
		FriendConfirm = Friend_confirm_accept, FriendReject = Friend_confirm_decline,
		Normal = User_friend_confirm, UserSearch = User_search_error,
		ItemUseConfirm = Item_overview_confirm_use, ItemUseResult = Item_overview_confirm_use_confirmed,
		ItemSellResult = Item_sell_confirm_confirmed, PurchaseExChange = Market_item_exchange_confirm,
		TITLE_STAMINA_RECOVERY = Shop_refill_Stamina, TITLE_SYSTEM = RepairDialog,
		TITLE_TAKEOVER = Takeover, IngameError = Takeover,
		BuyStone = Shop_buy_BP_confirm_confirmed, PURCHASE_COMPLETE = Shop_buy_BP_confirm_confirmed, 購入完了 = Shop_buy_BP_confirm_confirmed,
		COMPANY_REGULATIONS = Shop_disclaimer_01, 資金決済法 = Shop_disclaimer_01,
		COMMERCIAL_TRANSACTION = Shop_disclaimer_02, 特定商取引法 = Shop_disclaimer_02, SHOP_DISCLAIMERS = Shop_disclaimer_02,
		
	}
	[System.Serializable]
	public enum ComponentLabel{
		OkBt,
		CancelBt,
		CloseBt
	}
	//********************************
	//payload
	public TitleLabel title;
	public string message;
	public string question;
	public string url;
	/// <summary>
	/// PopupView.Click looks the clicked label up here; a label missing from the map throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks;
	/// <summary>
	/// Payload-only callbacks, set by the group-based constructors.
	/// </summary>
	public Dictionary<ComponentLabel, Action<Payload>> sort_callbacks;
	public int			group1;
	public int			group2;
	//********************************
}
