// The game's helpers on GameDefine.rarityType: whether a number is a rarity, and its name.
using System;

namespace AW_GameDefine
{
    public static class RarityTypeExt
    {
        private static readonly string[] names = { "", "N", "N+", "R", "R+", "SR", "SR+", "SSR", "LE" };

        public static bool IsDefined(int rarity)
        {
            return Enum.IsDefined(typeof(GameDefine.rarityType), rarity);
        }

        public static string GetRarityString(this GameDefine.rarityType rarity)
        {
            return IsDefined((int)rarity) ? names[(int)rarity] : string.Empty;
        }
    }
}
