/*
 * Static helpers used across the game's Unity code. A hidden GameObject is created on first use to
 * host coroutines for delayed and next-frame callbacks, and a second one is exposed through Dummy.
 * Transform helpers find, clone and clear children, and two functions convert between Cartesian
 * and elliptic polar coordinates. User cards and enhanced armor are sorted by a chosen stat, with
 * the master Id as the tie-break. Enhanced-armor combine experience and cost are computed from
 * MasterManager constants, and an item's sprite path and display name are chosen through a table
 * of per-type lambdas keyed by GameDefine.itemType.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using AW_GameDefine;
using AW_MasterManager;

using AssetBundles;

public static class Utils
{
    // Card rarities the home screen tells apart, by their GameDefine.rarityType numbers.
    public enum Rarity { SR = (int)GameDefine.rarityType.SUPER_RARE, LE = (int)GameDefine.rarityType.LEGEND }
    // Item types as UserItemList.getItem takes them (GameDefine.itemType numbers).
    public enum UserItemType { WEAPONS_SELECT_MATERIAL = (int)GameDefine.itemType.EnhancedArmamentCreateItem }

    #region Wrapper

    /// <summary>
    /// Cached component behind the Dummy property; it is filled lazily and is separate from the
    /// coroutine host below.
    /// </summary>
    static MonoBehaviour dummy;

    /// <summary>
    /// Host object for the coroutines started by DelayedAction and NextFrame, created on the first
    /// access to service.
    /// </summary>
    static GameObject _service = null;
    static MonoBehaviour service
    {
        get
        {
            // UnityEngine.Object overloads ==, so a host that has been destroyed also compares
            // equal to null here, and a fresh "Utils_service" object is built in its place.
            if (_service == null)
            {
                _service = new GameObject("Utils_service");
                _service.AddComponent<EmptyMonoBehaviour.EmptyMono>();
            }
            // Returns the EmptyMono added above, typed as MonoBehaviour, so callers can run
            // StartCoroutine on it.
            return _service.GetComponent<MonoBehaviour>();
        }
    }

    /// <summary>
    /// Object.Destroy is deferred until the end of the frame, so childCount and the child indices
    /// stay fixed while this loop runs and every child is reached; the children are still present
    /// until that frame ends.
    /// </summary>
    public static void CleanChildren(this Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            UnityEngine.Object.Destroy(t.GetChild(i).gameObject);
        }
    }

    public static GameObject FindChild(GameObject o, string name)
    {        
        // GetComponentsInChildren with no argument also returns o's own Transform but skips
        // inactive objects, so o itself can match and inactive descendants never do. The first
        // match in hierarchy order is returned, or null if there is none.
        var trans = o.GetComponentsInChildren<Transform>();
        foreach (var t in trans)
        {
            if(t.name == name)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// The whole GameObject that owns o is copied, and the T on the copy's root is returned. When
    /// worldPosStays is false, SetParent keeps the local position, rotation and scale values.
    /// Deactivation happens after Instantiate, so the Awake of an active source has already run on
    /// the copy.
    /// </summary>
    public static T Clone<T>(this T o, Transform parent = null, bool worldPosStays = false, bool inactive = false
        ) where T : MonoBehaviour
    {
        var ret = (UnityEngine.Object.Instantiate(o.gameObject) as GameObject).GetComponent<T>();
        if (parent != null) ret.transform.SetParent(parent, worldPosStays);
        if (inactive) ret.gameObject.SetActive(false);
        // Resets the name, dropping the "(Clone)" suffix that Instantiate adds, so name-based
        // lookups such as FindChild still match the copy.
        ret.name = o.name;
        return ret;
    }

    /// <summary>
    /// Non-generic counterpart of Clone, for a plain GameObject, with the same parenting,
    /// deactivation and naming rules.
    /// </summary>
    public static GameObject CloneObject(GameObject o, Transform parent = null, bool worldPosStays = false, bool inactive = false)
    {
        var ret = (UnityEngine.Object.Instantiate(o) as GameObject);
        if (parent != null) ret.transform.SetParent(parent, worldPosStays);
        if (inactive) ret.SetActive(false);
        ret.name = o.name;
        return ret;
    }

    /// <summary>
    /// The angle is in radians, and only the x axis is stretched by xscale. For example, angle 0,
    /// radius 2 and xscale 1.5 give (3, 0).
    /// </summary>
    public static Vector2 EllipticPolar2Cartesian(float angle, float radius, float xscale) 
    {
        var position = new Vector2(radius * Mathf.Cos(angle) * xscale, radius * Mathf.Sin(angle));
        return position;
    }

    /// <summary>
    /// Inverse of EllipticPolar2Cartesian, returning (radius, angle) packed into x and y. It
    /// divides x by xscale first, so (3, 0) with xscale 1.5 gives (2, 0). The angle from Atan2 lies
    /// in -π..π, and xscale must be nonzero.
    /// </summary>
    public static Vector2 Cartesian2EllipticPolar(Vector2 position, float xscale) 
    {
        position.x /= xscale;
        var r = position.magnitude;
        var th = Mathf.Atan2(position.y, position.x);
        var ret = new Vector2(r, th);
        return ret;
    }

    private static IEnumerator _DelayedAction(Action a, float delay)
    {
        yield return new WaitForSeconds(delay);
        a();
    }
    /// <summary>
    /// The callback runs on the service host, after delay seconds of scaled time from
    /// WaitForSeconds. It is not run if the host object is destroyed first.
    /// </summary>
    public static void DelayedAction(Action a, float delay = 0f)
    {
        service.StartCoroutine(_DelayedAction(a, delay));
    }
    /// <summary>
    /// Runs the callback on the service host one frame later; yielding 0 suspends the coroutine for
    /// a single frame.
    /// </summary>
    public static void NextFrame(Action a)
    {
        service.StartCoroutine(_NextFrame(a));
    }

    private static IEnumerator _NextFrame(Action a)
    {
        yield return 0;
        a();
    }

    /// <summary>
    /// Works on any single-dimension Array through GetValue and SetValue, boxing value-type
    /// elements. An index out of range throws.
    /// </summary>
    public static void Swap(this Array array, int a, int b)
    {
        object buff = array.GetValue(a);
        array.SetValue(array.GetValue(b), a);
        array.SetValue(buff, b);
    }

    /// <summary>
    /// Maps a into 0..l-1 even when a is negative, which the % operator alone does not do. The
    /// expression a - l*(a/l) is the truncated remainder; adding l and taking % l again makes it
    /// non-negative. For a = -7 and l = 3: a/l is -2, the remainder is -1, -1 + 3 = 2, and 2 % 3 =
    /// 2. An l of 0 throws DivideByZeroException.
    /// </summary>
    public static int CircularMod(int a, int l)
    {
        return (a - l * (a / l) + l) % l;
    }

    /// <summary>
    /// 昇順 or 降順にソートされたユーザーカードの配列を返す
    /// </summary>
    /// <param name="pool">ソートする対象</param>
    /// <param name="type">ソートの種類</param>
    /// <param name="isUpper">true 昇順 or false 降順</param>
    public static UserCardModel[] GetSortedUserCard(UserCardModel[] pool, CARD_SORT_TYPE type, bool isUpper)
    {
        // Each case sorts by one stat and breaks ties by CardModel.Id, reversing both keys for
        // descending order. For example, levels 5 (Id 2), 5 (Id 1) and 3 sort ascending as 3, then
        // 5/Id 1, then 5/Id 2. A sorted case returns a new array and leaves the input unchanged.
        // NONE, or any value without a case, returns the same input array unsorted.
        switch (type)
        {
            case CARD_SORT_TYPE.OBTAIN:
                {

                    var sortedPool = isUpper ? pool.OrderBy(c => c.Obtain)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Obtain)
                        .ThenByDescending(c => c.CardModel.Id);

                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.RARIY:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.CardModel.RarityTypeId)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.CardModel.RarityTypeId)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;


            case CARD_SORT_TYPE.LEVEL:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.Level)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Level)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.HP:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.Hp)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Hp)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.ATTACK:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.Attack)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Attack)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.DEFENCE:
                {

                    var sortedPool = isUpper ? pool.OrderBy(c => c.Defence)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Defence)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.AGILITY:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.Agility)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.Agility)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;

            case CARD_SORT_TYPE.FRIENDSHIP_POINT:
                {
                    var sortedPool = isUpper ? pool.OrderBy(c => c.FriendshipPoints)
                        .ThenBy(c => c.CardModel.Id)
                        : pool.OrderByDescending(c => c.FriendshipPoints)
                        .ThenByDescending(c => c.CardModel.Id);
                    
                    pool = sortedPool.ToArray();
                }
                break;
        }

        return pool;
    }


    /// <summary>
    /// 指定したユーザーカードから属性が一致する値を返却します
    /// </summary>
    /// <param name="userCardModel">ユーザーカード情報</param>
    /// <param name="sortType">チェックするソートタイプ</param>
    /// <returns>属性マッチした値</returns>
    public static int GetSortValue(UserCardModel userCardModel, CARD_SORT_TYPE sortType)
    {
        // OBTAIN, RARIY, NONE and any unlisted type all leave this at 0, so only the numeric stats
        // give a value to show.
        var condition = 0;
        switch (sortType)
        {
            case CARD_SORT_TYPE.OBTAIN:break;
            case CARD_SORT_TYPE.RARIY:break;
            case CARD_SORT_TYPE.LEVEL:
                condition = userCardModel.Level;
                break;
            case CARD_SORT_TYPE.HP:
                condition = userCardModel.Hp;
                break;
            case CARD_SORT_TYPE.ATTACK:
                condition = userCardModel.Attack;
                break;
            case CARD_SORT_TYPE.DEFENCE:
                condition = userCardModel.Defence;
                break;

            case CARD_SORT_TYPE.AGILITY:
                condition = userCardModel.Agility;
                break;

            case CARD_SORT_TYPE.FRIENDSHIP_POINT:
                condition = userCardModel.FriendshipPoints;
                break;
        }
        return condition;
    }
    #region ENHANCED ARMOR MODEL
    /// <summary>
    /// 昇順 or 降順にソートされた増強枠アイテムの配列を返す
    /// </summary>
    /// <param name="armor">ソートする対象</param>
    /// <param name="type">ソートの種類</param>
    /// <param name="isUpper">true 昇順 or false 降順</param>
    public static UserEnhancedArmorModel[] GetSortedEnhancedArmor(UserEnhancedArmorModel[] armor, ENHANCED_ARMOR_SORT_TYPE type, bool isUpper)
    {



        // Sorted cases build a new array and leave the input unchanged; a value outside the four
        // members falls through and returns the input array itself.
        switch (type)
        {
            case ENHANCED_ARMOR_SORT_TYPE.OBTAIN:
                {
                    // Obtain order uses the held item's own Id with no tie-break, while the other
                    // cases tie-break on the master EnhancedArmor.Id.
                    var sortedPool = isUpper ? armor.OrderBy(a => a.Id)
                                        : armor.OrderByDescending(a => a.Id);
                    armor = sortedPool.ToArray();
                    break;
                }

            case ENHANCED_ARMOR_SORT_TYPE.RARIY:
                {
                    var sortedPool = isUpper ? armor.OrderBy(a => a.EnhancedArmor.RarityTypeMasterId)
                                                    .ThenBy(a => a.EnhancedArmor.Id)
                                        : armor.OrderByDescending(a => a.EnhancedArmor.RarityTypeMasterId)
                                                    .ThenByDescending(a => a.EnhancedArmor.Id);

                    armor = sortedPool.ToArray();

                }
                break;

            case ENHANCED_ARMOR_SORT_TYPE.OVERLAP_COUNT:
                {
                    var sortedPool = isUpper ? armor.OrderBy(a => a.OverlapCount)
                                                    .ThenBy(a => a.EnhancedArmor.Id)
                                        : armor.OrderByDescending(a => a.OverlapCount)
                                                    .ThenByDescending(a => a.EnhancedArmor.Id);

                    armor = sortedPool.ToArray();

                }
                break;

            case ENHANCED_ARMOR_SORT_TYPE.LEVEL:
                {
                    var sortedPool = isUpper ? armor.OrderBy(a => a.Level)
                                                    .ThenBy(a => a.EnhancedArmor.Id)
                                        : armor.OrderByDescending(a => a.Level)
                                                    .ThenByDescending(a => a.EnhancedArmor.Id);

                    armor = sortedPool.ToArray();

                }
                break;
        }

        return armor;
    }
    #endregion //ENHANCED ARMOR MODEL

    /// <summary>
    /// レコメンドの種類を取得する
    /// </summary>
    public static GameDefine.DeckRecommendType getRecommendType(int type)
    {
        // Maps 1 to Hp, 2 to Atk, 3 to Def and 4 to Spd; 0, negatives and anything above 4 give
        // None.
        switch (type)
        {
            case 1:
                return GameDefine.DeckRecommendType.Hp;
            case 2:
                return GameDefine.DeckRecommendType.Atk;
            case 3:
                return GameDefine.DeckRecommendType.Def;
            case 4:
                return GameDefine.DeckRecommendType.Spd;
        }

        return GameDefine.DeckRecommendType.None;
    }

    /// <summary>
    /// 指定した素材の合成経験値を取得
    /// </summary>
    /// <param name="materials">素材情報</param>
    /// <returns>経験値</returns>
    public static int GetEACombineBaseExp(UserEnhancedArmorModel[] materials)
    {
        // Each material adds its rarity's base exp, scaled by 1 + (level - 1) × level_correction +
        // overlap × material_overlap_correction. For example, with base 100, level 3,
        // level_correction 0.5, overlap 2 and material_overlap_correction 0.1, the material adds
        // 100 + 100 + 20 = 220. An empty array gives 0.
        float totalBaseExp = 0;

        var levelCorrection = MasterManager.Instanse.Constant.EACombine.level_correction;
        var overlapCorrection = MasterManager.Instanse.Constant.EACombine.material_overlap_correction;

        foreach (var m in materials)
        {
            var matBaseExp = MasterManager.Instanse.Constant.Rarity[m.EnhancedArmor.RarityTypeMasterId].ea_combine_base_exp;
            var matLevel = m.Level;
            var matOverlap = m.OverlapCount;
            totalBaseExp += matBaseExp + matBaseExp * ((matLevel - 1) * levelCorrection) + matBaseExp * matOverlap * overlapCorrection;
        }

        // The floor is taken once, on the sum, so fractional parts from different materials add up
        // before rounding down.
        return Mathf.FloorToInt(totalBaseExp);
    }

    /// <summary>
    /// 指定した増強枠の合成で消費するゲーム内通貨を取得
    /// </summary>
    /// <param name="baseArmor">消費する素材</param>
    /// <param name="materials">消費する素材</param>
    /// <returns>消費する通貨</returns>
    public static int GetEACombineSpentValue(UserEnhancedArmorModel baseArmor, UserEnhancedArmorModel[] materials)
    {
        // A null base or an empty material list costs 0. The Length check runs only when baseArmor
        // is not null, and a null materials array then throws.
        if (baseArmor == null || materials.Length < 1)
        {
            return 0;
        }

        var totalMaterialsSpentValue = 0f;

        // The base part of the cost is the base armor's level times use_money_base.
        var baseUseMoney = baseArmor.Level;
        var useMoneyBase = MasterManager.Instanse.Constant.EACombine.use_money_base;
        var useMoneyMaterial = MasterManager.Instanse.Constant.EACombine.use_money_matterial;
        var materialLevelCorrection = MasterManager.Instanse.Constant.EACombine.material_level_correction;

        // Each material adds use_money_matterial × level × material_level_correction. For example,
        // base level 10 with use_money_base 100 gives 1000; materials at levels 2 and 4, with 50
        // and 1.5, add 150 + 300. The total of 1450 is floored once at the end.
        foreach (var m in materials)
        {
            var matLevel = m.Level;
            totalMaterialsSpentValue += useMoneyMaterial * (matLevel * materialLevelCorrection);
        }

        return Mathf.FloorToInt(baseUseMoney * useMoneyBase + totalMaterialsSpentValue);
    }

    /// <summary>
    /// NONE is 0, the default value, and GetSortedUserCard returns the input unsorted for it.
    /// </summary>
    public enum CARD_SORT_TYPE
    {
        NONE,
        OBTAIN,
        RARIY,
        LEVEL,
        HP,
        ATTACK,
        DEFENCE,
        AGILITY,
        FRIENDSHIP_POINT,
    }

    public enum ENHANCED_ARMOR_SORT_TYPE
    {
        OBTAIN,
        RARIY,
        OVERLAP_COUNT,
        LEVEL,
    }


    public enum RECOMMEND_CARD_ATTRIBUTE_TYPE
    {
        ALL,
        BALANCE,
        ATTACK,
        DEFENCE,
        TECHNICAL,
        SUPPORT,
        JAMMING,
    }
    public enum RECOMMEND_CARD_STATUS_TYPE
    {
        HP,
        ATTACK,
        DEFENCE,
        AGIRITY
    }

    /// <summary>
    /// A lazily created "Dummy" GameObject holding an EmptyMono. It is a separate object from the
    /// coroutine host, and it is rebuilt the same way if it has been destroyed.
    /// </summary>
    public static MonoBehaviour Dummy {
        get 
        {
            if(dummy == null)
            {
                var gobj = new GameObject("Dummy");
                gobj.AddComponent<EmptyMonoBehaviour.EmptyMono>();
                dummy = gobj.GetComponent<MonoBehaviour>();
            }
            return dummy;
        }
    }
    
    #endregion

    #region Custom Method
    /// <summary>
    /// アイテムマスターの数だけの画像
    /// </summary>
    public static void SetItemSpritePath(
        ChildrenAssetLoader loader,  // 設定するローダー
        int type_id,                 // アイテムの種類
        int master_id                // アイテムのマスターID
        )
    {

        // Each lambda only sets the loader's bundle (parentName) and asset (childrenName) names;
        // nothing here starts a load. Most item types use the item bundle, keyed by both type and
        // master id.
        Action LoadCard = () =>
            {
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(type_id, master_id);
            };

        // itemType.None falls back to the not-found card image from the card bundle.
        Action LoadNotFoundCard = ()=>
            {
                loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
                loader.childrenName = CardPaths.CardNotFound();
            };

        Action LoadWholeCard = ()=>
            {
                loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
                loader.childrenName = CardPaths.WholeCard(master_id);
            };
        
        Action LoadEAIcon = ()=>
            {
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ADDARMOR_PATH);
                loader.childrenName = CardPaths.AddArmor(master_id);
            };

        // The table is rebuilt on every call. Casting type_id does not check that the value is
        // defined, so a type that is not listed here throws KeyNotFoundException at the lookup
        // below.
        var dict = new Dictionary<GameDefine.itemType, Action> {
            {GameDefine.itemType.None, LoadNotFoundCard},
            {GameDefine.itemType.Money, LoadCard},
            {GameDefine.itemType.Stone, LoadCard},
            {GameDefine.itemType.GashaPt, LoadCard},
            {GameDefine.itemType.Card, LoadWholeCard},
            {GameDefine.itemType.EnhancedArmament, LoadEAIcon},
            {GameDefine.itemType.NormalItem, LoadCard},
            {GameDefine.itemType.CombineItem, LoadCard},
            {GameDefine.itemType.EvolutionItem, LoadCard},
            {GameDefine.itemType.EnhancedArmamentCreateItem, LoadCard},
            {GameDefine.itemType.ExchangeItem, LoadCard},
            {GameDefine.itemType.EventItem, LoadCard},
            {GameDefine.itemType.EventPoint, LoadCard},
            {GameDefine.itemType.SingleGashaTicket, LoadCard},
            {GameDefine.itemType.ContinueGashaTicket, LoadCard}
        };

        dict[(GameDefine.itemType)type_id]();
    }

    /// <summary>
    /// アイテムマスターの数だけの名前
    /// </summary>
    public static string GetItemName(
        int type_id,   // アイテムの種類
        int master_id  // アイテムのマスターID
        )
    {

        // Money, stones, gasha points and event types are named by their type through
        // ItemModel.ItemType2String, not by their master record, so master_id is ignored for them.
        Func<string> LoadCard = () =>
        {
            return ItemModel.ItemType2String((ItemModel.ItemType)type_id);
        };

        Func<string> LoadNormalItem = ()=>
        {
            var type = (GameDefine.itemType)type_id;
            // A missing master record gives an empty name, which the final check turns into "No
            // Name".
            var master = MasterManager.Instanse.getItemMasterById(type, master_id);

            if (master == null)
            {
                return string.Empty;
            }

            switch (type)
            {
                case GameDefine.itemType.NormalItem:
                    return ((NormalItem)master).name;
                case GameDefine.itemType.CombineItem:
                    return ((CombineItem)master).name;
                case GameDefine.itemType.EvolutionItem:
                // These three types share the ItemBase cast, while NormalItem and CombineItem are
                // cast to their own classes before reading name.
                case GameDefine.itemType.EnhancedArmamentCreateItem:
                case GameDefine.itemType.ExchangeItem:
                    return ((ItemBase)master).name;
                default:
                    return string.Empty;
            }
        };

        Func<string> LoadNotFoundCard = ()=>
        {
            
            return string.Empty;

        };

        Func<string> LoadCards = ()=>
        {
            if (!MasterManager.Instanse.CardMaster.ContainsKey(master_id))
            {
                return string.Empty;
            }
            // Card names are built as the bracketed name01 followed by name02, reading CardMaster
            // only after ContainsKey confirms the id.
            return string.Format("【{0}】{1}", MasterManager.Instanse.CardMaster[master_id].name01, MasterManager.Instanse.CardMaster[master_id].name02);
        };
        
        Func<string> LoadEACards = ()=>
        {
            if (!MasterManager.Instanse.EA.ContainsKey(master_id))
            {
                return string.Empty;
            }
            return MasterManager.Instanse.EA[master_id].name;
        };

        Func<string> gasyaSingleName = () =>
        {
            return ItemModel.SingleGasyaString(master_id);
        };
        Func<string> gasyaMultiName = () =>
        {
            return ItemModel.MultiGasyaString(master_id);
        };

        // As in SetItemSpritePath, this table is rebuilt on each call, and an unlisted type_id
        // throws KeyNotFoundException.
        var dict = new Dictionary<GameDefine.itemType, Func<string>> {
            {GameDefine.itemType.None, LoadNotFoundCard},
            {GameDefine.itemType.Money, LoadCard},
            {GameDefine.itemType.Stone, LoadCard},
            {GameDefine.itemType.GashaPt, LoadCard},
            {GameDefine.itemType.Card, LoadCards},
            {GameDefine.itemType.EnhancedArmament, LoadEACards},
            {GameDefine.itemType.NormalItem, LoadNormalItem},
            {GameDefine.itemType.CombineItem, LoadNormalItem},
            {GameDefine.itemType.EvolutionItem, LoadNormalItem},
            {GameDefine.itemType.EnhancedArmamentCreateItem, LoadNormalItem},
            {GameDefine.itemType.ExchangeItem, LoadNormalItem},
            {GameDefine.itemType.EventItem, LoadCard},
            {GameDefine.itemType.EventPoint, LoadCard},
            {GameDefine.itemType.SingleGashaTicket, gasyaSingleName},
            {GameDefine.itemType.ContinueGashaTicket, gasyaMultiName}
        };

        string name = dict[(GameDefine.itemType)type_id]();
        // Both an empty name and a null name from any lambda are shown as the literal "No Name".
        return string.IsNullOrEmpty(name)? "No Name" : name;
    }
    #endregion
}
