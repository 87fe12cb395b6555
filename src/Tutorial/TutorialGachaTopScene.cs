/*
 * Builds the tutorial gacha top from local tutorial data. Load re-binds and redraws the tutorial
 * top bar, turns each gasha_data entry into a GachaTopModel with its master data and recommended
 * cards, and dispatches the list to the controller.
 */
using QuavoVio;
using UnityEngine;

using AW_Common;
using AW_MasterManager;

using KN_JsonModel;

using CA = AW_CalculateAbility;
using GD = AW_GameDefine.GameDefine;
using BGD = AW_BattleGimmickDefine.BattleGimmickDefine;
using System.Collections.Generic;

using Network;

namespace Tutorial
{
	public class TutorialGachaTopScene : TutorialUIScene
	{
		public TutorialGachaTopController controller;

		public override void Load(IModel data)
		{
			//再度チュートリアルガシャへ遷移してきた場合の為にTopBarview情報の再設定を行う
			GameObject top_bar = transform.parent.transform.Find("Tutorial Top bar").gameObject;
			UserStatusManager.Instance.TopBarView = top_bar.GetComponent<TopBarView>();

			UserStatusManager.Instance.TopBarView.Display( TutorialBootManager.Instance.us_data, TutorialBootManager.Instance.s_data );

            // チュートリアルデータ生成
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            GachaTopListModel gacha_list = new GachaTopListModel();
			gacha_list.items = new System.Collections.Generic.List<GachaTopModel>();

			for (int i = 0; i < tutorial_data.gasha_data.Length; i++)
			{
				GachaTopModel gacha_data = new GachaTopModel();
				// id, masters_id and gacha_master.id all take master_id, and display_number keeps
				// the list order.
				gacha_data.id = tutorial_data.gasha_data[i].master_id;
				gacha_data.gacha_master = new GalvaLin.GachaMasterData();

				gacha_data.gacha_type_master_id = tutorial_data.gasha_data[i].type_id;
				gacha_data.masters_id = tutorial_data.gasha_data[i].master_id;
				gacha_data.display_number = i;

				gacha_data.gacha_master.id = tutorial_data.gasha_data[i].master_id;
				gacha_data.gacha_master.resource_spend__item_type_masters_id = tutorial_data.gasha_data[i].use_item_type;
				gacha_data.gacha_master.spend_value = tutorial_data.gasha_data[i].use_item_value;
				// The continuity price is ten times the single price: use_item_value 300 gives
				// 3000.
				gacha_data.gacha_master.continuity_spend_value = tutorial_data.gasha_data[i].use_item_value * 10;

				// Recommend cards keep their source order in display_number, starting at 0.
				gacha_data.recommand_data = new System.Collections.Generic.List<RecomandCardsData>();

				for (int j = 0; j < tutorial_data.gasha_data[i].recomand_cards.Length; j++)
				{
					RecomandCardsData recomand_card = new RecomandCardsData();
					recomand_card.card_masters_id = tutorial_data.gasha_data[i].recomand_cards[j].card_master_id;
					recomand_card.display_number = j;
					gacha_data.recommand_data.Add(recomand_card);
				}

				gacha_list.items.Add(gacha_data);
			}

			//データ設定
			controller.Dispatch(gacha_list);
		}
	}
}
