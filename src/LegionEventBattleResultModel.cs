/*
 * Holds one battle result for display. If target_user_master_id stays at -1, the view shows
 * extra_deck_info instead of the opponent's target_deck_info.
 */
using UnityEngine; 

public class LegionEventBattleResultModel : Model { 
	public int 										legion_event_id;
	public string									target_user_name = string.Empty;
	public int										target_user_master_id = -1;
	public DeckInfo[]								target_deck_info;
	public ExtraDeckInfo[]							extra_deck_info;
	public bool 									is_win;
	public int 										get_point;

	public LegionEventBattleResultModel(){
	}
	
	public LegionEventBattleResultModel(LegionEventTopModel origin): base(origin){
		if(origin == null) {
			return;
		}
	}
	

}
