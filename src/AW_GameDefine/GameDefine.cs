// The game's shared definitions: the kinds the server sends as numbers (item types, gacha types,
// attributes, rarities, campaign kinds), the sort and recommend kinds of the card screens,
// the battle stage scene names and the messages shown for the server's error codes.
using System.Collections.Generic;

namespace AW_GameDefine
{
    public static class GameDefine
    {
        // item_type_masters_id; the same order as ItemModel.ItemType.
        public enum itemType
        {
            None = 0,
            Money = 1,
            Stone = 2,
            GashaPt = 3,
            Card = 4,
            EnhancedArmament = 5,
            NormalItem = 6,
            CombineItem = 7,
            EvolutionItem = 8,
            EnhancedArmamentCreateItem = 9,
            ExchangeItem = 10,
            EventItem = 11,
            EventPoint = 12,
            SingleGashaTicket = 13,
            ContinueGashaTicket = 14
        }

        // The effect_id of a normal item.
        public enum NormalItemEffect
        {
            None = 0,
            AE_Recover = 1,
            BE_Recover = 2
        }

        // gacha_type_masters_id.
        public enum GachaTypeMasterIds
        {
            NORMAL = 1,
            STEP_UP = 2,
            BOX = 3
        }

        // resource_spend__item_type_masters_id of a gacha: item type ids (the friendship point is the gacha point).
        public enum GachaResourceSpendItemTypeMasterIds
        {
            MONEY = 1,
            STONE = 2,
            FRIENDSHIP_POINT = 3,
            EVENT_POINT = 12
        }

        // The same ids in the order GachaTopView tests the literals: 3 (gacha points), 2 (stone),
        // 12 (event points), 1 (money), 13 (single ticket), 14 (continuous ticket).
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT = 3;
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE = 2;
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS = 12;
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT = 1;
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_ITEM = 13;
        public const int RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_CONTINUITY_ITEM = 14;

        // attribute_masters_id of a chapter.
        public enum Attribute
        {
            All = 0,
            Balance = 1,
            Attack = 2,
            Defence = 3,
            Technical = 4,
            Support = 5,
            Jamming = 6
        }

        // rarity of a card or armament: 1 to 8, each rank with its "+" step.
        public enum rarityType
        {
            rarityType_N = 1,
            rarityType_N_PLUS = 2,
            RARE = 3,
            RARE_PLUS = 4,
            SUPER_RARE = 5,
            SUPER_RARE_PLUS = 6,
            SS_RARE = 7,
            LEGEND = 8
        }

        // The kinds of campaign rate that GameInfoManager hands out (percentages).
        public enum CampaignType
        {
            CombineCardEXP,
            CombineCardMoney,
            CombineEAEXP,
            CombineEAMoney,
            GachaFreePoint,
            MissionAE,
            MissionEXP,
            MissionCardEXP,
            MissionMoney,
            MissionDrop
        }

        // The mission kind a campaign applies to; the numbers of PostCreate.MissionType.
        public enum CampaignMissionType
        {
            None = 0,
            Main = 1,
            Character = 2,
            Weekly = 3,
            TimeLimited = 4,
            EvDrop = 5,
            EvPoint = 6
        }

        // The numbers the sort popup hands back (MainCharSelectionController.__SetSortType).
        public enum Card_Sort_Type
        {
            NONE = 0,
            OBTAIN = 1,
            RARIY = 2,
            LEVEL = 3,
            HP = 4,
            ATTACK = 5,
            DEFENCE = 6,
            AGILITY = 7,
            FRIENDSHIP_POINT = 8
        }

        // The numbers the sort popup hands back (AddArmorSelectController.SetSortType).
        public enum EA_Sort_Type
        {
            NONE = 0,
            OBTAIN = 1,
            RARIY = 2,
            OVERLAP_COUNT = 3,
            LEVEL = 4
        }

        // Utils.getRecommendType.
        public enum DeckRecommendType
        {
            None = 0,
            Hp = 1,
            Atk = 2,
            Def = 3,
            Spd = 4
        }

        // The battle stage scene of each stage type id; 0 is no stage.
        public static readonly string[] StageSceneName = StageScenes(30);

        // The message for each error code the client maps (APIManager.errRes, up to 9999); {0} is the code.
        public static readonly string[] CONNECT_ERROR_STRING = ConnectErrors();

        // The message for each friend error code from 80 on (index err - 80).
        public static readonly string[] FRIEND_ERROR_STRING =
        {
            "既にフレンドです。",
            "既にフレンド申請をしています。",
            "このユーザーから既にフレンド申請が届いています。",
            "相手のフレンド数が最大のため、\n申請できませんでした。",
            "申請数が最大のため、\n申請できませんでした。"
        };

        // The name of an armament's added status (sub effect type id); empty when there is none.
        public static string getEASubTypeText(int subEffectTypeId)
        {
            switch (subEffectTypeId)
            {
                case 1: return "HP";
                case 2: return "攻撃力";
                case 3: return "防御力";
                case 4: return "素早さ";
                default: return string.Empty;
            }
        }

        private static string[] StageScenes(int count)
        {
            string[] names = new string[count];
            names[0] = string.Empty;
            for (int i = 1; i < count; i++)
            {
                names[i] = string.Format("{0:000}_Stage{0:000}", i);
            }
            return names;
        }

        private static string[] ConnectErrors()
        {
            var known = new Dictionary<int, string>
            {
                { 1, "データの取得に失敗しました。\nエラーコード：{0}" },
                { 2, "通信がタイムアウトしました。\n通信環境の良い所で再度お試しください。\nエラーコード：{0}" },
                { 3, "ユーザー情報が正しくありません。\nエラーコード：{0}" },
                { 4, "入力内容が正しくありません。\nエラーコード：{0}" },
                { 5, "サーバーでエラーが発生しました。\nエラーコード：{0}" },
                { 6, "データが正しくありません。\nエラーコード：{0}" },
                { 7, "通信に失敗しました。\n\nエラーコード：{0}" },
                { 50, "ユーザーの作成に失敗しました。\nエラーコード：{0}" },
                { 53, "名前が長すぎます。\nエラーコード：{0}" },
                { 54, "この名前は使用できません。\nエラーコード：{0}" },
                { 70, "引継ぎIDが正しくありません。\nエラーコード：{0}" },
                { 71, "パスワードが正しくありません。\nエラーコード：{0}" },
                { 73, "このデータはすでに引継ぎが完了しています。\nエラーコード：{0}" },
                { 99, "ただいまメンテナンス中です。\nエラーコード：{0}" },
                { 201, "この購入はすでに処理されています。\nエラーコード：{0}" },
                { 998, "引継ぎ情報が更新されました。\nタイトルへ戻ります。\nエラーコード：{0}" },
                { 999, "データの更新があります。\nタイトルへ戻ります。\nエラーコード：{0}" },
                { 1000, "このアカウントはご利用いただけません。\nエラーコード：{0}" }
            };
            string[] texts = new string[10000];
            for (int i = 0; i < texts.Length; i++)
            {
                string text;
                texts[i] = known.TryGetValue(i, out text) ? text : "通信エラーが発生しました。\nエラーコード：{0}";
            }
            return texts;
        }
    }
}
