/*
 * Holds asset-bundle naming and path helpers plus small platform, network and text utilities.
 * PathList values index bundlePath and BundleList values index bundleNames, so each enum's order
 * must match its array's order. GetBundlePath and GetBigCardsBundlePath return a full folder path
 * when AssetBundleManager.LoadingDataResources is true, and otherwise a lowercase top folder or
 * the bare card path. The constants name files and folders used by the loading code.
 */
namespace AssetBundles
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
    using System.Text;
    using UnityEngine;

	public class Utility
	{
        /// <summary>
        /// Each member's numeric value is its index into bundlePath; both hold 29 entries.
        /// </summary>
        public enum PathList
        {
            CARD_PATH,
            PORTRAIT_PATH,
            BATTLE_CARD_PATH,
            BACKGROUND_PATH,
            FRAME_PATH,
            TYPE_PATH,
            COMBAT_BKG_PATH,
            AREA_PATH,
            BIG_PORTRAIT_PATH,
            MAIN_ICON_PATH,
            BIG_CARDS,
            ITEM_PATH,
            ADDARMOR_PATH,
			ADDARMOR_MATERIAL_PATH,
			CUTINS,
			SMALLCUTINS,
			TIMELINE,
			ENHANCED_ARMOR_PATH,
			BATTLE_SP_ICONS_PATH,
			GASHA_BUNNER_PATH,
			SKILL_NAME_PATH,
            CHARACTER_MISSION_PATH,
			COMMON_CHARACTER_VOICE,
			UNIQUE_CHARACTER_VOICE,
			BOUNSDATA,
			MARKET_BUNNER,
			MYPAGE_BUNNER,
			ADDARMOR_BANNER,
			SMALL_ICON
        };

		/// <summary>
		/// Each member's numeric value is its index into bundleNames; both hold 39 distinct slots.
		/// </summary>
		public enum BundleList
		{
			Addarmormaterials,
			Addarmorrecipes,
			Audio,
			Base,
			BattleBgm,
			BattleDetailCharaname,
			Battleconstdata,
			Battleicons,
			Bigcards,
			Cardbackforegrounds,
			Cardcharacters,
			Cards,
			Combatbackground,
			Cutin,
			Enhancedabilityprefab,
			Enhancedarmor,
			Enhancedarmorprefab,
			Enhancedicon,
			Enhancedtxt,
			Gashabanner,
			Items,
			Mypage,
			Skillname,
			Smallcutin,
			Subcards,
			Timeline,
			End_of_the_days,
			Sunset_B,
			Ice,
			Rainbow,
			Castle_Ruins,
			Moonlight,
			Graveyard_pkg,
			Thunderbolt,
			Canyon_pkg,
			SceneEnvironment,
			MarketBanner,
			MyPageBunner,
			AddArmorBanner,
			/// <summary>
			/// The two aliases reuse existing values, so they add no array slots and resolve to the
			/// same bundleNames entries as Mypage and Subcards.
			/// </summary>
			SPR_LIP_BIG = Mypage, // big portraits (myp_ma_*) lie in the mypage bundle
			SPR_LIP_SMALL = Subcards, // small icons (myp_su_*) in the sub cards bundle, as PathList.MAIN_ICON_PATH
		}

		private static readonly string[] bundleNames =
		{
			"addarmormaterials",
			"addarmorrecipes",
			"audio",
			"base",
			"battlebgm",
			"battledetailcharaname",
			"battleconstdata",
			"battleicons",
			"bigcards",
			"cardbackforegrounds",
			"cardcharacters",
			"cards",
			"combatbackground",
			"cutin",
			"enhancedabilityprefab",
			"enhancedarmor",
			"enhancedarmorprefab",
			"enhancedIcon",
			"enhancedtxt",
			"gashabanner",
			"items",
			"mypage",
			"skillname",
			"smallcutin",
			"subcards",
			"timeline",
			"001_end of the days",
			"002_sunset b",
			"003_ice",
			"004_rainbow",
			"005_castle ruins",
			"006_moonlight",
			"007_graveyard pkg",
			"008_thunderbolt",
			"009_canyon pkg",
			"sceneenvironment",
			"marketbunner",
			"mypagebunner",
			"addarmorbanner"
			
		};

		private static readonly string[] bundlePath =
		{
			"Cards/",
			"CardPortraits/",
			"CardCharacters/",
			"CardBackForegrounds/Backgrounds/",
			"CardBackForegrounds/Frames/",
			"CardBackForegrounds/Type/",
			"CombatBackground/",
			"CardBackForegrounds/Area/",
			"MyPage/",
			"SubCards/",
			"BigCards/",
			"Items/",
			"AddArmorRecipes/",
			"AddArmorMaterials/",
			"CutIn/",
			"SmallCutIn/",
			"Timeline/",
			"EnhancedArmor/",
			"BattleIcons/",
			"GashaBanner/",
			"SkillName/",
			"CharacterMission/",
			"CommonCharacterVoice/",
			"UniqueCharacterVoice/",
			"BounsData/",
			"MarketBunner/",
			"MyPageBunner/",
			"AddArmorBanner/",
			"SmallIcon/"
		};

		public const string editorPath = "Assets/";
		public const string assetBundlesOutPath = "AssetBundles";
		public const string bytesAssetBundlesOutPath = "AssetBundlesBytes";
		public const string bundleURL = "BaseBundleResourcesURL";
		public const string packingName = "crcPacks.txt";
		public const string storagePath = "AssetsData";
		public const string listInfo = "list_INFO.bytes";

		public const string storagePackName = "BU_DATA.txt";
		public const string bundleVersion = "BundleVersion";
		public const string wwwMasterVersion = "masterVersion.txt";
		public const string wwwVersionPack = "versionPack.txt";
		public const string cachePack = "inter.log";

		public static StringSplitOptions splitOption = StringSplitOptions.RemoveEmptyEntries;

		/// <summary>
		/// ビッグカードのシーン内での指定
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static string GetBigCardsBundlePath(int id)
		{
			if (AssetBundleManager.LoadingDataResources)
			{
				// Only here is the "BigCards/" folder put in front of the card path; the other
				// branch returns CardPaths.BigCard unchanged.
				return bundlePath[(int)PathList.BIG_CARDS] + CardPaths.BigCard(id);
			}
			else
			{
				return CardPaths.BigCard(id);
			}
		}

		public static string GetBundlePath(PathList list)
		{
			if (AssetBundleManager.LoadingDataResources)
			{
				return bundlePath[(int)list];
			}
			else
			{
				// For FRAME_PATH this turns "CardBackForegrounds/Frames/" into
				// "cardbackforegrounds".
				return GetFolderParentPath(bundlePath[(int)list]);
			}
		}

		public static string GetBundleName(BundleList list)
		{
			// Lowercasing makes every name uniform, so "enhancedIcon" is returned as
			// "enhancedicon".
			return bundleNames[(int)list].ToLower();
		}

		public static string Combine(params string[] paths)
		{
			// Folds Path.Combine from left to right and then turns backslashes into forward
			// slashes. An empty argument list makes Aggregate throw, and a rooted later segment
			// discards the earlier ones, as Path.Combine does.
			return paths.Aggregate((a, b) => System.IO.Path.Combine(a, b)).Replace("\\", "/");
		}

        public static string GetFolderParentPath(string path)
        {
            if (path.Length < 1)
            {
                return string.Empty;
            }

			// A slash at index 0 is not cut, so "/x" stays "/x"; a path with no slash is returned
			// whole, in lowercase.
			int num = path.IndexOf("/");
			if (0 < num)
			{
				path = path.Remove(num);
			}

			return path.ToLower();
        }

        public static void DirectoryExistsCreate(string path)
        {
			// Removing empty entries collapses "a//b" to two segments. The leading slash is
			// restored below, so absolute paths stay absolute.
			string[] paths = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			int length = paths.Length;

			if (length < 1)
			{
				return;
			}

			path = (path.StartsWith("/") ? "/" : string.Empty) + paths[0];
			// Creation starts at the second prefix: for "a/b/c" it checks "a/b" and then "a/b/c".
			// A single-segment path creates nothing.
			for (int i = 0; i < length - 1; i++)
			{
				path = path + "/" + paths[i + 1];
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
			}
		}

        public static bool GetNetworkCondition()
        {
            // Any reachability other than NotReachable, whether carrier or local network, counts
            // as connected.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return (false);
            }

            return (true);
        }

        public static string GetPlatformName()
        {
            return GetPlatformForAssetBundles(Application.platform);
        }

        public static bool IsSurrogate(string text)
        {
            foreach (char c in text)
            {
                if (Char.IsHighSurrogate(c) || Char.IsLowSurrogate(c))
                {
                    return (true);
                }
            }
            return (false);
        }

		public static string SurrogateToSquare(string text)
		{
            StringBuilder sb = new StringBuilder();

            // Capacity is only a starting size; the builder grows past 30 as needed.
            sb.Capacity = 30;

    		// A surrogate code unit becomes one "■", and ++i skips the next unit, so a pair yields
    		// one square. Code units in the two ranges below also become "■", and newlines and
    		// tabs are dropped. For example, "a\n" plus an emoji gives "a■".
    		for (int i = 0; i < text.Length; ++i)
			{
                try
                {
                    if (Char.IsHighSurrogate(text[i]) || Char.IsLowSurrogate(text[i]))
                    {
                        ++i;
                        sb.Append("■");
                        continue;
                    }

                    if ( ( (0x2460 <= text[i]) && (text[i] <= 0x2fff) ) ||
                         ( (0x3200 <= text[i]) && (text[i] <= 0x33ff) ) )
                    {
                        sb.Append("■");
                        continue;
                    }

                    if ( (text[i] == '\n') || (text[i] == '\t') )
                    {
                        continue;
                    }

                    sb.Append(text[i]);
                }
                catch (Exception)
                {
                    ;
                }
			}

			return (sb.ToString());
        }

        public static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                // Both web-player runtimes share one "WebPlayer" bundle folder name.
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.OSXWebPlayer:
                    return "WebPlayer";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    // Any platform not listed returns null, and so does GetPlatformName when
                    // running on one.
                    return null;
            }
        }
	}
}
