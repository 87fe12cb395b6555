/*
 * Loads what the armament crafting screen needs and sends the craft request, then updates the
 * model's pools to match the server result. The default constructor fills Pool from master data.
 * ApiRequest is a coroutine that queues the user item list and user enhanced armament list calls,
 * runs them, and fills UserPool and addarmors. On every exit path it sets load_flg and err before
 * it invokes the callback. CraftRequest needs ToCraft and UserPool to be set; it posts the create
 * call for ToCraft, appends the returned armament to addarmors and subtracts the spent materials
 * from UserPool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KN_Account;
using QuavoVio;
using AW_API_PostCreate;
using AW_MasterManager;
using AW_DataClasses;
using UnityEngine;

public class AddArmorMakeModel : Model
{
    /// <summary>
    /// Starts as an empty array, so readers see zero armaments rather than null until ApiRequest
    /// fills it.
    /// </summary>
    public UserEnhancedArmorModel[] addarmors = new UserEnhancedArmorModel[0];
    protected EnhancedArmamentMaterialItemModel[] materials;
    public EnhancedArmamentItemModel ToCraft;

    public EnhancedArmamentItemModel[] Pool { get; protected set; }
    public EnhancedArmamentCreateModel[] MaterialPool { get; protected set; }
    public UserItemModel[] UserPool { get; protected set; }

    /// <summary>
    /// Maps each loadApi value to the id that CallStack returned, which is how each result is read
    /// back after the run. Dictionary.Add throws on a key that is already present.
    /// </summary>
    Dictionary<int, int> loadId = new Dictionary<int, int>();

    private enum loadApi
    {
        USER_ITEM_INFO,
        EA_INFO,
        EA_CRAFT
    }

    public AddArmorMakeModel() : base()
    {
        // Master entries whose create_group_id is 0 are left out of Pool.
        AW_MasterManager.EnhancedArmament[] enhanced = AW_MasterManager.MasterManager.Instanse.EA.Values.Where(x => x.create_group_id != 0).ToArray();

        this.Pool = new EnhancedArmamentItemModel[enhanced.Length];
        for (int i = 0; i < enhanced.Length; i++)
        {
            this.Pool[i] = new EnhancedArmamentItemModel(enhanced[i]);
        }
    }

    /// <summary>
    /// A null origin leaves every pool unset. Each pool is rebuilt item by item through the item's
    /// copy constructor, so all four pools of the origin must be non-null. addarmors is the same
    /// array instance as the origin's and is shared until one model replaces it.
    /// </summary>
    public AddArmorMakeModel(AddArmorMakeModel origin) : base(origin)
    {
        if (origin == null) return;

        this.Pool = origin.Pool.Select(x => new EnhancedArmamentItemModel(x)).ToArray();
        this.MaterialPool = origin.MaterialPool.Select(x => new EnhancedArmamentCreateModel(x)).ToArray();
        this.materials = origin.materials.Select(x => new EnhancedArmamentMaterialItemModel(x)).ToArray();
        this.UserPool = origin.UserPool.Select(x => new UserItemModel(x)).ToArray();
        this.addarmors = origin.addarmors;
    }

    public override IEnumerator ApiRequest(Action callback = null)
    {
        this.load_flg = false;
        int id = -1;

        // API初期設定
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        // Both list calls below are queued first and then run together by CallRun. The id each
        // call returns is the key used to fetch its result.
        APIManager.Instance.init(false);

        /* API ==============================================================*/
        // user_item_list API
        Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ITEM_LIST, postData);
        loadId.Add((int)loadApi.USER_ITEM_INFO, id);

        // user_enhanced_armament_list API
        postData = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, postData);
        loadId.Add((int)loadApi.EA_INFO, id);

        APIManager.Instance.CallRun();
        // Yields one frame at a time until the queued calls finish.
        while (!APIManager.Instance.isFinish()) { yield return null; }

        this.err = 0;
        int api_err;
        // user_item_info
        Dictionary<int, UserItemList.ItemBase> user_item_list;
        // Results are checked in order. The first failing call's code goes into err, and the
        // coroutine ends without touching UserPool or addarmors.
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.USER_ITEM_INFO]);
        if (api_err == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.USER_ITEM_INFO]);
            UserItemList userItemList = new UserItemList(data);
            // Only items of the WEAPONS_SELECT_MATERIAL type are kept for UserPool.
            user_item_list = userItemList.getItem((int)Utils.UserItemType.WEAPONS_SELECT_MATERIAL);
        }
        else
        {
            // 警告文化して抜ける
            this.load_flg = true;
            this.err = api_err;
            if (callback != null) callback();
            yield break;
        }

        // user_enhanced_armament_info
        UserEnhancedArmament user_enhanced_armament;
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.EA_INFO]);
        if (api_err == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.EA_INFO]);
            user_enhanced_armament = new UserEnhancedArmament(data);
        }
        else
        {
            // 警告文化して抜ける
            this.load_flg = true;
            this.err = api_err;
            if (callback != null) callback();
            yield break;
        }

        // API成否判定
        // count 0だったら終了
        if (APIManager.Instance.stackCount < 1)
        {
            this.load_flg = true;
            this.err = 1;
            if (callback != null) callback();
            yield break;
        }

        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish()) { yield return null; }

        List<UserItemModel> userItemList_ = new List<UserItemModel>();
        // A null item list gives an empty UserPool rather than null.
        if (user_item_list != null)
        {
            foreach (UserItemList.ItemBase item in user_item_list.Values)
            {
                userItemList_.Add(new UserItemModel(item));
            }
        }
        this.UserPool = userItemList_.ToArray();

        List<UserEnhancedArmorModel> armlist_ = new List<UserEnhancedArmorModel>();
        foreach (KeyValuePair<int, AW_DataClasses.UserEnhancedArmament.EquipList> kvp in user_enhanced_armament.List)
        {
            UserEnhancedArmorModel model = new UserEnhancedArmorModel(kvp.Value);

            armlist_.Add(model);
        }
        // addarmors is replaced with a new array, so arrays handed out earlier still hold the
        // previous list.
        this.addarmors = armlist_.ToArray();

        // Clear result api id
        loadId.Clear();
        this.load_flg = true;
        if (callback != null) callback();
    }

    /// <summary>
    /// Posts ToCraft.Id, so ToCraft must be set. The callback receives the new armament, or null
    /// when the call fails; in that case err holds the code and the pools are unchanged.
    /// </summary>
    public IEnumerator CraftRequest(Action<UserEnhancedArmorModel> callback = null)
    {
        UserEnhancedArmorModel specialArmor = null;

        // A local map, separate from the field that ApiRequest uses.
        Dictionary<int, int> loadId = new Dictionary<int, int>();

        // 成否判定用
        int id = -1;

        // API初期設定
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        APIManager.Instance.init(false);
        
        Debug.Log(ToCraft);

        Dictionary<string, string> craftPostData = PostCreate.PostEACreate(user_id, uuid, ToCraft.Id);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EA_CREATE, craftPostData);
        loadId.Add((int)loadApi.EA_CRAFT, id);

        APIManager.Instance.CallRun();

        while (!APIManager.Instance.isFinish()) { yield return null; }

        this.err = 0;
        int api_err;
        
        // 製作
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.EA_CRAFT]);
        if (api_err == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.EA_CRAFT]);
            UserEnhancedArmament replication_ea = new UserEnhancedArmament(data);
            // Only the first entry in the response's list is taken as the crafted armament.
            specialArmor = new UserEnhancedArmorModel(replication_ea.List.ToArray().First().Value);

            // Copying into a list and back builds a new array with the armament appended; for
            // example, 3 owned armaments become 4.
            List<UserEnhancedArmorModel> newArmorList = new List<UserEnhancedArmorModel>(addarmors);
            newArmorList.Add(specialArmor);
            addarmors = newArmorList.ToArray();

            // Maps each material item id to the amount spent, and each amount is deducted from the
            // matching UserPool item. Every id must exist in UserPool, because First throws when
            // nothing matches.
            Dictionary<int, int> materials = MasterManager.Instanse.getEnhancedCreateMaterials(ToCraft.EnhancedArmamentCreateGroupId);
            foreach (KeyValuePair<int, int> m in materials)
            {
                // Logs the possession count before and after the deduction.
                var ss = ("id = "
                          + m.Key
                        +"before = "
                        + UserPool.First(x=>x.Id==m.Key).PossessionNumber);
                UserPool.First(x => x.Id == m.Key).LostPossessionNum(m.Value);
                ss += " after = " + UserPool.First(x => x.Id == m.Key).PossessionNumber;
                Debug.Log(ss);
            }
            
        }
        else
        {
            Debug.Log("POST EA_CRAFT FAIL");
            this.err = api_err;
        }

        loadId.Clear();
        this.load_flg = true;
        if (callback != null) callback(specialArmor);
    }
}
