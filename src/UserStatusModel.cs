using System;
using System.Collections.Generic;
using AW_GameTimeManager;
using AW_MasterManager;
using S = AW_TableDefines.USER_STATUS_DEFINE;

/// <summary>
/// The player's status as the server sends it under "user_status" (keys of AW_TableDefines.USER_STATUS_DEFINE):
/// name, experience and level, currencies, AE (stamina) and BE (battle stamina) with their recovery times,
/// and box sizes. The in-game and remaining-time values are worked out by UserStatusManager.recoverCalculation.
/// </summary>
public class UserStatusModel : Model
{
    public string name = string.Empty;
    public int exp;
    public int level;
    public int need_exp = -1;
    public int next_exp;
    public int money;
    public int gacha_point;
    public int now_stamina;
    public int max_stamina;
    public int ingame_now_stamina;
    public int now_battle_stamina;
    public int max_battle_stamina;
    public int ingame_now_battle_stamina;
    public int card_max_number;
    public int enhanced_armament_max_number;
    public int now_card_number;
    public int before_ae = -1;
    public int before_be = -1;
    public string PreviousRecoveryTime;
    public string previous_recovery_time { get { return PreviousRecoveryTime; } set { PreviousRecoveryTime = value; } }
    public string previous_recovery_time_battle_stamina;

    public int RestStaminaTime;
    public int RestBattleStaminaTime;

    public string Name { get { return name; } set { name = value; } }
    public int Level { get { return level; } set { level = value; } }
    public int Money { get { return money; } set { money = value; } }
    public int GachaPoint { get { return gacha_point; } set { gacha_point = value; } }
    public int NowStamina { get { return now_stamina; } set { now_stamina = value; } }
    public int MaxStamina { get { return max_stamina; } set { max_stamina = value; } }
    public int IngameNowStamina { get { return ingame_now_stamina; } set { ingame_now_stamina = value; } }
    public int NowBattleStamina { get { return now_battle_stamina; } set { now_battle_stamina = value; } }
    public int MaxBattleStamina { get { return max_battle_stamina; } set { max_battle_stamina = value; } }
    public int IngameNowBattleStamina { get { return ingame_now_battle_stamina; } set { ingame_now_battle_stamina = value; } }
    public int CardMaxNumber { get { return card_max_number; } set { card_max_number = value; } }

    public UserStatusModel()
    {
    }

    public UserStatusModel(UserStatusModel origin) : base(origin)
    {
        if (origin != null)
        {
            foreach (var field in typeof(UserStatusModel).GetFields())
            {
                field.SetValue(this, field.GetValue(origin));
            }
        }
    }

    /// <summary>Reads the keys present; a partial status (as some answers carry) leaves the others as they are.</summary>
    public override void init(Dictionary<string, object> data)
    {
        if (data == null)
        {
            return;
        }
        name = Read(data, S.NAME, name);
        exp = Read(data, S.EXP, exp);
        money = Read(data, S.MONEY, money);
        gacha_point = Read(data, S.GACHA_POINT, gacha_point);
        now_stamina = Read(data, S.NOW_STAMINA, now_stamina);
        max_stamina = Read(data, S.MAX_STAMINA, max_stamina);
        now_battle_stamina = Read(data, S.NOW_BATTLE_STAMINA, now_battle_stamina);
        max_battle_stamina = Read(data, S.MAX_BATTLE_STAMINA, max_battle_stamina);
        card_max_number = Read(data, S.CARD_MAX_NUMBER, card_max_number);
        enhanced_armament_max_number = Read(data, S.ENHANCED_ARMAMENT_MAX_NUMBER, enhanced_armament_max_number);
        ingame_now_stamina = now_stamina;
        ingame_now_battle_stamina = now_battle_stamina;
        if (data.ContainsKey(S.PREVIOUS_RECOVERY_TIME))
        {
            PreviousRecoveryTime = GameTimeManager.Instance.UnixToDateString(Convert.ToInt64(data[S.PREVIOUS_RECOVERY_TIME]));
        }
        if (data.ContainsKey(S.PREVIOUS_RECOVERY_TIME_BATTLE_STAMINA))
        {
            previous_recovery_time_battle_stamina = GameTimeManager.Instance.UnixToDateString(Convert.ToInt64(data[S.PREVIOUS_RECOVERY_TIME_BATTLE_STAMINA]));
        }
        // The level comes from the experience through the user experience master, when the answer
        // does not carry it; need_exp is the experience the next level needs, next_exp what is left of it.
        level = data.ContainsKey("level") ? Convert.ToInt32(data["level"]) : MasterManager.Instanse.geLevelUser(exp);
        need_exp = MasterManager.Instanse.getNeedExpUser(level + 1);
        next_exp = need_exp == -1 ? 0 : Math.Max(0, need_exp - exp);
    }

    private static int Read(Dictionary<string, object> data, string key, int current)
    {
        return data.ContainsKey(key) && data[key] != null ? Convert.ToInt32(data[key]) : current;
    }

    private static string Read(Dictionary<string, object> data, string key, string current)
    {
        return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : current;
    }
}
