/*
 * Represents one enhanced armor item a user owns. It is built empty, by copying another instance,
 * or from an EquipList record. The record path fills the fields, fetches the matching
 * EnhancedArmament through MasterManager.Instanse by equip_masters_id, and packs the five sub
 * effect id/value pairs into two parallel arrays. The EnhancedArmor property builds its
 * EnhancedArmorModel from the same master lookup on first read and then keeps it.
 */
using UnityEngine;
using System.Linq;
using System;

public class UserEnhancedArmorModel : Model
{
    //user_equip_id
    private int id;
    private EnhancedArmorModel enhancedArmor;    
    private AW_MasterManager.EnhancedArmament enhancedArmament;
    private int enhancedArmorId;    
    private int exp;
    private string name;
    private int level;
    private int overlap_count;
    private DateTime obtain;
    /// <summary>
    /// Index i of sub_effect_ids pairs with index i of sub_effect_param; both arrays start as five
    /// zeros.
    /// </summary>
    private int[] sub_effect_ids = new int[5];
    private int[] sub_effect_param = new int[5];
    private int maxEnhancedLevel;

	public UserEnhancedArmorModel(){

	}

	public UserEnhancedArmorModel(AW_DataClasses.UserEnhancedArmament.EquipList data){

		id = data.user_equip_id;   
		enhancedArmorId = data.equip_masters_id;
		name = data.name;
		exp = data.exp;
		level = data.level;
		overlap_count = data.overlap_count;

		// The fetched master object is cast to EnhancedArmament, and the EnhancedArmament property
		// later returns it.
		enhancedArmament = (AW_MasterManager.EnhancedArmament)AW_MasterManager.MasterManager.Instanse.getEnhancedArmamentArmamentById(data.equip_masters_id, false);

		// sub_1 lands at index 0 through sub_5 at index 4, so sub_3_id and sub_3_value both sit at
		// index 2.
		sub_effect_ids = new int[]{data.sub_1_id, data.sub_2_id, data.sub_3_id, data.sub_4_id, data.sub_5_id};	
		sub_effect_param = new int[]{data.sub_1_value, data.sub_2_value, data.sub_3_value, data.sub_4_value, data.sub_5_value};	
	}

    public UserEnhancedArmorModel(UserEnhancedArmorModel origin) : base(origin)
    {
        if (origin == null) return;

        id = origin.id;
        enhancedArmorId = origin.enhancedArmorId;
        name = origin.name;
        exp = origin.exp;
        level = origin.level;
        overlap_count = origin.overlap_count;
        enhancedArmament = origin.enhancedArmament;

        // Select(...).ToArray() produces new arrays, so changing the copy's entries leaves the
        // source's arrays alone. enhancedArmament above is the same reference as the source's.
        sub_effect_ids = origin.sub_effect_ids.Select(x => x).ToArray();
        sub_effect_param = origin.sub_effect_param.Select(x => x).ToArray();
        // Reads the field, not the lazy property, so a source whose armor was never built hands
        // null to the EnhancedArmorModel copy constructor.
        enhancedArmor = new EnhancedArmorModel(origin.enhancedArmor);
    }

    public int MaxEnhancedLevel
    {
        get { return maxEnhancedLevel; }
        set { }
    }

    public DateTime Obtain
    {
        get { return obtain; }
        set { obtain = value; }
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    internal EnhancedArmorModel EnhancedArmor
    {
        get
        {
            // The model is built only when an id is set and nothing is stored yet; an id of zero
            // returns the stored value, possibly null. Once built it is kept, so changing
            // EnhancedArmorId afterwards does not rebuild it.
            if (enhancedArmorId != 0 && enhancedArmor == null)
            {
                var armament = (AW_MasterManager.EnhancedArmament)AW_MasterManager.MasterManager.Instanse.getEnhancedArmamentArmamentById(enhancedArmorId, false);
                enhancedArmor = new EnhancedArmorModel(armament);
            }

            return enhancedArmor;
        }
        set
        {
            enhancedArmor = value;
        }
    }

    /// <summary>
    /// Only the EquipList and copy constructors set this. The empty constructor leaves it null, and
    /// the EnhancedArmorId setter does not refresh it.
    /// </summary>
    public AW_MasterManager.EnhancedArmament EnhancedArmament
    {
        get
        {
            return this.enhancedArmament;
        }
    }

    public int EnhancedArmorId
    {
        get
        {
            return enhancedArmorId;
        }
        set
        {
            enhancedArmorId = value;
        }
    }

    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            exp = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public int OverlapCount
    {
        get { return overlap_count; }
        // Only this class and its subclasses can change the overlap count.
        protected set { overlap_count = value; }
    }    

    /// <summary>
    /// スキルID配列
    /// </summary>
    /// <value>The card enhanced armor skill ids.</value>
    public int[] SubEffectIds
    {
        get
        {
            return sub_effect_ids;
        }
        set
        {
            sub_effect_ids = value;
        }
    }

    /// <summary>
    /// サブ効果変動値
    /// </summary>
    /// <value>The sub effect rate.</value>
    public int[] SubEffectParam
    {
        get
        {
            return sub_effect_param;
        }
        set
        {
            sub_effect_param = value;
        }
    }
}
