/*
 * Animates a user's experience gain in the same way as the card version, but reads the user level
 * table and uses a max flag for the top level. Init maps start and end experience onto a
 * DeltaTimer range, where the integer part is levels gained and the fraction is progress within a
 * level, and stores the width of each level passed. When the start level has no next level, max is
 * set; Start and Update then do nothing and IsEnd reports true at once. Otherwise, call Start
 * first and Update every frame; CallBack fires when a level boundary is crossed.
 */
using UnityEngine;
using System;
using ELMERIA.Util;

/// <summary>
/// ユーザーのEXPの数字を計算する
/// </summary>
public class CalculationUserExp {

    //計算開始時のレベル
    private int nowLevel;
	//計算開始時のEXP
	private int nowExp;
	//計算終了時のEXP
	private int endExp;

	//最後に残ったEXP
	private int last_value;

	//最後に残ったレベルアップに必要なEXP
	private int last_need_value;

	/// <summary>
	/// Runs from Update each time the integer part of the timer value changes, meaning a level is
	/// gained.
	/// </summary>
	public Action CallBack;

	//レベルの差
	private int count;
	//レベル間の差
	private int[] need_exp_list;

	private DeltaTimer timer = new DeltaTimer ();

    private bool max;

    public CalculationUserExp()
    {
    }
    //いくつまで使用するか
    public int MaxValue
    {
        get
        {
            return 10000;
        }
    }
    //数値(10000-0)
    public int IntValue
    {
        get
        {
            // The fraction within the current level scaled to 0–9999; for example, 1.42 gives
            // 14200 % 10000 = 4200.
            return (int)((this.timer.GetCurrentValue() * this.MaxValue) % MaxValue);
        }
    }
    //最後に残ったEXP
    public int LastValue
    {
        get
        {
            return this.last_value;
        }
    }
    //最後に残ったレベルアップに必要なEXP
    public int LastNeedValue
    {
        get
        {
            return this.last_need_value;
        }
    }
    //現在のレベル
    public int NowLevel
    {
        get
        {
            return this.nowLevel + this.count;
        }
    }
    //計算初期化
    public void Init(int level,int now,int end, float time)
    {
        this.nowLevel = level;
        this.nowExp = now;
        this.endExp = end;

        this.max = false;

        // Thresholds are cumulative. For example, with 100 at the current level and 200 at the
        // next, now = 150 gives a start value of 0.5.
        int now_level_need_exp = AW_MasterManager.MasterManager.Instanse.getNeedExpUser(this.nowLevel);
        int next_level_need_exp = 0;
        if(AW_MasterManager.MasterManager.Instanse.UserExp.ContainsKey(this.nowLevel+1))
        {
            next_level_need_exp = AW_MasterManager.MasterManager.Instanse.getNeedExpUser(this.nowLevel+1);
        }
        else
        {
            this.timer.Set (1, 1, time, false);
            // The max flag replaces the null-list check the other methods would otherwise need.
            max = true;
            return;
        }

        float exp_now = 0;
        if(next_level_need_exp-now_level_need_exp == 0)
        {
            exp_now = 0;
        }
        else
        {
            exp_now = (float)(now - now_level_need_exp) / (float)(next_level_need_exp - now_level_need_exp);
        }
        
        int end_level = AW_MasterManager.MasterManager.Instanse.geLevelUser(this.endExp);
        this.need_exp_list = new int[end_level-this.nowLevel+1];
        int pre_level_need_exp = now_level_need_exp;
        int next_level_need_exp_for = next_level_need_exp;

        // Entry 0 is the width of the start level; later entries are filled only for levels found
        // in the table, and missing ones stay 0. For example, thresholds 100, 200, 300 and 450
        // with an end level two above the start give [100, 100, 150].
        need_exp_list[0] = next_level_need_exp_for - pre_level_need_exp;
        for(int i = 1; i < this.need_exp_list.Length;i++)
        {
			if (AW_MasterManager.MasterManager.Instanse.UserExp.ContainsKey (this.nowLevel + 1 + i)) {
				pre_level_need_exp = next_level_need_exp_for;
                next_level_need_exp_for = AW_MasterManager.MasterManager.Instanse.getNeedExpUser(this.nowLevel + 1 + i);
                this.need_exp_list[i] = next_level_need_exp_for - pre_level_need_exp;
			}
        }

        now_level_need_exp = AW_MasterManager.MasterManager.Instanse.getNeedExpUser(end_level);
        int end_level_next_need_exp = 0;
        float exp_end = 0;
        this.last_value = 0;
        
        if(AW_MasterManager.MasterManager.Instanse.UserExp.ContainsKey(end_level+1))
        {
            end_level_next_need_exp = AW_MasterManager.MasterManager.Instanse.getNeedExpUser(end_level + 1);

            if (end_level_next_need_exp - now_level_need_exp == 0)
            {
                exp_end = 0;
            }
            else
            {
                exp_end = (float)(this.endExp - now_level_need_exp) / (float)(end_level_next_need_exp - now_level_need_exp);
            }

            // The experience still missing at the end level; for example, 450 − 300 − (350 − 300)
            // = 100.
            this.last_value = end_level_next_need_exp - now_level_need_exp - (this.endExp - now_level_need_exp);
        }
        int level_need = end_level - this.nowLevel; 
        // The timer runs from the start fraction to the levels gained plus the end fraction, for
        // example from 0.5 to 2.333.
        this.timer.Set (exp_now, level_need + exp_end, time, false);

        this.count = 0;
    }

    public void Start()
    {
        if (max == false)
        {
            this.timer.Start();
        }
    }

    public void Update(float deltaTime)
    {
        if (this.max)
        {
            return;
        }

        this.timer.Update(deltaTime);

        if (this.count != (int)this.timer.GetCurrentValue ()) {
            this.count = (int)this.timer.GetCurrentValue ();
            //レベルを飛ばしていないかチェックする
            if (CallBack != null)
                CallBack();
        }

        // Width minus the rounded progress: with an entry of 100 at timer value 1.25, this is 100
        // − 25 = 75.
        this.last_need_value = this.need_exp_list[this.count] - Mathf.RoundToInt(this.need_exp_list[this.count] * (this.timer.GetCurrentValue() - this.count));
    }

    public void Skip()
    {
        // Putting start and end at the end value makes the timer report its final state straight
        // away.
        this.timer.Set(this.timer.GetEndValue(), this.timer.GetEndValue(), 1f, false);
    }

    public bool IsEnd()
    {
        if (max == true)
        {
            return true;
        }

        return timer.IsEnd();
    }
    
}
