// A battle character's attribute, as the AttributeID numbers that BattleCharacter compares it with:
// the same numbers as GameUtils.AttributeType and BattleEnhancedEffectiveBase.ConstEffectiveParam
// (balance 1, attack 2, guard = defence 3, technic 4, support 5, barrier = jamming 6).
public enum EleType
{
    balance = 1,
    attack = 2,
    guard = 3,
    technic = 4,
    support = 5,
    barrier = 6,
}
