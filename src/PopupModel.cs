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
	}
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
	public PopupModel(	TitleLabel				title,
						string						url,
						Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks) {
		this.title 		= title;
		this.url 		= url;
		this.callbacks 	= callbacks;
	}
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
		Warning
		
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
	public Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks;
	public Dictionary<ComponentLabel, Action<Payload>> sort_callbacks;
	public int			group1;
	public int			group2;
	//********************************
}
