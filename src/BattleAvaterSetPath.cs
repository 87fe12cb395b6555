/*
 * Builds asset-bundle locators for battle avatar and character resources. Each result is a
 * ChildrenAssetLoader with only parentName set and childrenName empty. The folder prefix is added
 * only when AssetBundleManager.LoadingDataResources is true, so otherwise the same id gives a bare
 * bundle name.
 */
using UnityEngine;
using AssetBundles;

public class BattleAvaterSetPath {
	private const string BasePath = "BattleAvaterResource/";
	private const string BaseCharaPath = "BattleCharacterResource/";

    public static AssetBundles.ChildrenAssetLoader AvaterResourceSet( int avaterId, int skillIndex )
	{
		var result = new ChildrenAssetLoader();
		var People = string.Empty;

		if (AssetBundleManager.LoadingDataResources) {
			People = BasePath;
		}

		if (skillIndex > 0)
		{
			// avaterId 12 and skillIndex 5 give "tbc_avater_12_005/", with BasePath in front when
			// loading data resources.
			result.parentName = People + "tbc_avater_" + avaterId.ToString() + "_" + skillIndex.ToString().PadLeft(3, '0') + "/";
		}
		else
		{
			result.parentName = People + "tbc_avater_" + avaterId.ToString() + "/";
		}

		result.childrenName = string.Empty;
		return result;
	}

	public static AssetBundles.ChildrenAssetLoader CharaResourceSet(int charaId)
	{
		var result = new ChildrenAssetLoader();
		var People = string.Empty;

		if (AssetBundleManager.LoadingDataResources) {
			People = BaseCharaPath;
		}

		// charaId 1234 gives "tbc_000001234": nine-digit padding and no trailing slash, unlike the
		// avatar names above.
		result.parentName = People + "tbc_" + charaId.ToString().PadLeft(9, '0');
			
		result.childrenName = string.Empty;
		return result;
	}
}
