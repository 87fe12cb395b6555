namespace GP.Const
{
    /// <summary>
    /// Skill constants. RangeType is compared as a number with a battle character's
    /// SkillRangeId (card_skill_range_type_masters_id). The values follow the enemy AI's reading of
    /// the same ids in CharaActor.PlayThinkAction: up to 1 the user alone, 2 the whole party, 3 one
    /// ally, 4 one enemy, 5 every enemy; BattleScene's special-attack command asks for the
    /// user alone at AllParty and below, selects the whole party at RandomParty, lets one ally be
    /// picked at DividedParty, and targets enemies from RandomEnemy on.
    /// </summary>
    public static class Skill
    {
        public enum RangeType
        {
            AllParty = 1,
            RandomParty = 2,
            DividedParty = 3,
            RandomEnemy = 4,
            AllEnemy = 5,
        }
    }
}
