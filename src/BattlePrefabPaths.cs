/*
 * Gives ChildrenAssetLoader locators for battle prefabs: per-avatar character models, fixed
 * manager prefabs in the shared constant-data folder, and enhanced armor and ability prefabs
 * chosen by id. CharaModelPath is the only method here whose folder prefix depends on
 * AssetBundleManager.LoadingDataResources. Every method returns a new loader, so a caller that
 * changes one result does not affect any other caller.
 */
using UnityEngine;
using AssetBundles;

public class BattlePrefabPaths {
    private const string CHARA_MODEL_PATH = "CharaModel/";
    private const string BATTLE_CONST_DATA = "BattleConstData/";
    private const string ENHANCED_ARMOR_PREFAB_PATH = "EnhancedArmorPrefab/";
    private const string ENHANCED_ABILITY_PREFAB_PATH = "EnhancedAbilityPrefab/";

    /// <summary>
    /// キャラコンストファイルのパス取得
    /// </summary>
    /// <param name="avaterId">キャラナンバー</param>
    /// <param name="skillIndex">変身</param>
    /// <returns>キャラコンストの為のパス</returns>
    public static AssetBundles.ChildrenAssetLoader CharaModelPath(int avaterId, int skillIndex)
    {
        var result = new AssetBundles.ChildrenAssetLoader();
        // The prefix stays empty unless data resources are loading, so in that case parentName
        // starts directly with "chara_model_".
        string CharaModel = string.Empty;

		if (AssetBundleManager.LoadingDataResources) {
			CharaModel = CHARA_MODEL_PATH;
		}

        // チャラVer
        result.parentName = CharaModel + "chara_model_" + avaterId.ToString() + "/";

        // 変身
        if (skillIndex > 0)
        {
            // The name is appended to whatever childrenName already holds. avaterId 12 with
            // skillIndex 2 gives parentName "chara_model_12/" and a child name ending in "12_002";
            // the avatar id itself is not padded.
            result.childrenName += avaterId + "_" + skillIndex.ToString().PadLeft(3, '0');
            // Returning here stops the plain avatar id from also being appended below.
            return result;
        }

        // 通常
        result.childrenName += avaterId.ToString();
        // With skillIndex 0 or below, the child name is just the avatar id, for example "12".
        return result;
    }
    /// <summary>
    /// Holds a parent and child name pair with the same shape as the two ChildrenAssetLoader fields
    /// that every method here fills.
    /// </summary>
    public struct BundlePath {
        public string parentName;
        public string childrenName;
    }

    public static string BattleMainBundlePath() {
        // Returns the empty string in every case.
        return string.Empty;
    }

    /// <summary>
    /// 戦闘本編のためのプレハブパス取得
    /// </summary>
    /// <returns>戦闘本編のプレハブパス</returns>
    public static AssetBundles.ChildrenAssetLoader BattleMain() {
        // Each manager locator in this class shares BATTLE_CONST_DATA and differs only in its
        // literal child name, which is used exactly as written.
        return new AssetBundles.ChildrenAssetLoader { parentName = BATTLE_CONST_DATA, childrenName = "MelnoZa" };
    }

    /// <summary>
    /// アイコンオブジェクトマネージャー
    /// </summary>
    /// <returns>アイコンオブジェクトマネージャー</returns>
    public static AssetBundles.ChildrenAssetLoader EffectiveIconManager()
    {
        return new AssetBundles.ChildrenAssetLoader { parentName = BATTLE_CONST_DATA, childrenName = "EffectiveIconManager" };
    }

    /// <summary>
    /// ジャム管理プレハブのパス
    /// </summary>
    /// <returns>ジャム管理プレハブのパス</returns>
    public static AssetBundles.ChildrenAssetLoader BattleJamManager() {
        return new AssetBundles.ChildrenAssetLoader {parentName = BATTLE_CONST_DATA, childrenName = "JamManager"};
    }

    /// <summary>
    /// スキル管理プレハブパス
    /// </summary>
    /// <returns>スキル管理パスプレハブ</returns>
    public static AssetBundles.ChildrenAssetLoader BattleSkillManager() {
        // The child name literal is passed through unchanged, like the other manager names.
        return new AssetBundles.ChildrenAssetLoader {parentName = BATTLE_CONST_DATA, childrenName = "SkillManaager"};
    }

    /// <summary>
    /// BGM管理プレハブパス
    /// </summary>
    /// <returns>BGMパス</returns>
    public static AssetBundles.ChildrenAssetLoader BattleBgmManager() {
        return new AssetBundles.ChildrenAssetLoader { parentName = BATTLE_CONST_DATA, childrenName = "BattleBGMManager" };
    }

    /// <summary>
    /// 強化重装プレハブパス
    /// </summary>
    /// <param name="enhancedArmorId">重装ID</param>
    /// <returns>プレハブパスタイプ</returns>
    public static AssetBundles.ChildrenAssetLoader EnhancedArmorPrefab(int enhancedArmorId)
    {
        // The id is not padded: enhancedArmorId 5 gives "E_ARMOR_5". This differs from the
        // seven-digit padding used in the armor icon names.
        return new AssetBundles.ChildrenAssetLoader()
        {
            parentName = ENHANCED_ARMOR_PREFAB_PATH,
            childrenName = "E_ARMOR_" + enhancedArmorId
        };
    }

    /// <summary>
    /// 強化アビリティパス
    /// </summary>
    /// <param name="enhancedAbilityId">アビリティID</param>
    /// <returns>プレハブタイプ</returns>
    public static AssetBundles.ChildrenAssetLoader EnhancedAbilityPrefab(int enhancedAbilityId)
    {
        // enhancedAbilityId 12 gives "E_ABILITY_12", also unpadded.
        return new AssetBundles.ChildrenAssetLoader()
        {
            parentName = ENHANCED_ABILITY_PREFAB_PATH,
            childrenName = "E_ABILITY_" + enhancedAbilityId
        };
    }
}
