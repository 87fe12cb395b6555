/*
 * Fixed limits for deck, card and material counts, an attack/defense modifier enum, and a 0.7
 * multiplier exposed through a read-only property.
 */
using UnityEngine;
using KN_common;

public class Constants {
    public static int MAX_DECKS = 5;
    public static int MAX_MAINCARDS = 3;
    public static int MAX_SUBCARDS = 4;
    public static int MAX_OVERLAP = 5;
    public static int MAX_PUSHLIMITS_MATERIALS = 1;
    public static int MAX_ADDARMOR_PUSHLIMITS_MATERIALS = 1;
    public static int MAX_CARD_UPGRADE_MATERIALS = 5;
    public static int ADDARMOR_MAKE_SLOTS = 5;
    public enum ModifierType {
        Attack,
        Defense
    }
    public static float EffectSubCharMultiplier {
        get {
            return 0.7f;
        }
    }
}
