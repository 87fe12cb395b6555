/*
 * Serializable tuning values for character actors, edited in the Unity inspector: move speeds,
 * camera switch time, SP amounts per attack, damage and destroy event, and the multipliers grouped
 * under Calc.
 */
using UnityEngine;
using System;

[Serializable]
public class CharaActorEnv
{
	[Range(1, 100)]
	public float moveSpeed = 10;
	[Range(1, 100)]
	public float moveBackSpeed = 10;
	
	[Range(0,5f)]
	public float changeCharaCameraTime = 0.5f;

	[Header("SP")]
	public int spAttackNormal = 3;
	public int spAttackGuard = 2;
	public int spDamageNormal = 1;
	public int spDamageGuard = 5;
	public int spDestroy = 5;

	[Header("Calc")]
	public float            WEAK_ATTRIBUTE_MODIFIER = 0.2f;
	public float            REG_ATTRIBUTE_MODIFIER = -0.2f;
	public float            DAMAGE_ADJ = 0.3f;
    public float            CHARGE_MODIFIRE = 0.3f;
	public float            DEFENCE_MODIFIRE = 0.3f;
}
