/*
 * Holds the limit-break selection, meaning base, material and price, on top of the owned armor
 * list, and performs the limit-break request. `PresetBaseCard` fills the base from an id given by
 * the scene option. `PushLimitsRequest` posts EA_OVERLAP and waits frame by frame for the API. On
 * success it replaces the base with the server's version, removes the material from `addarmors`
 * and deducts the price. It always sets `err` and then calls the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavoVio;
using AW_DataClasses;

public class AddArmorPushLimitsModel : AddArmorModel
{
    /// <summary>
    /// Copies base and material through `UserEnhancedArmorModel`'s constructor; `spendValue` and
    /// `presetUserEquipId` stay at 0 and -1.
    /// </summary>
    public AddArmorPushLimitsModel(AddArmorPushLimitsModel origin = null) : base(origin)
    {
        if (origin == null) { return; }
        if (origin.baseEnhanced != null)
        {
            baseEnhanced = new UserEnhancedArmorModel(origin.baseEnhanced);
        }
        if (origin.materialEnhanced != null)
        {
            materialEnhanced = new UserEnhancedArmorModel(origin.materialEnhanced);
        }

    }

    public UserEnhancedArmorModel baseEnhanced;

    public UserEnhancedArmorModel materialEnhanced;

    public int spendValue;

    /// <summary>
    /// -1 means no preset; otherwise this is a user armor Id, not an armament id.
    /// </summary>
    public int presetUserEquipId = -1;

    /// <summary>
    /// プレセット主チップ
    /// </summary>
    public void PresetBaseCard()
    {
        // Applies the preset once: the id is reset to -1 even when no owned armor matches, leaving
        // the base unchanged.
        if (presetUserEquipId != -1)
        {
            var res = addarmors.FirstOrDefault(x => x.Id == presetUserEquipId);
            if (res != null)
            {
                baseEnhanced = res;
            }
            presetUserEquipId = -1;
        }
    }

    /// <summary>
    /// Key for `loadId`, which maps this request to the id returned by `CallStack`.
    /// </summary>
    enum loadApi  : int
    {
        EA_OVERLAP,
    }

    public IEnumerator PushLimitsRequest(System.Action callback = null)
    {
        AW_DataClasses.UserEnhancedArmament user_enhanced_armament = null;
        Dictionary<int,int> loadId = new Dictionary<int, int>();
        int id = -1;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // The API manager is initialised, the call is queued and run, and `isFinish` is polled
        // once per frame.
        APIManager.Instance.init();

        var postData = AW_API_PostCreate.PostCreate.PostEAOverlap(user_id, uuid, baseEnhanced.Id, materialEnhanced.Id);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EA_OVERLAP, postData);
        loadId.Add((int)loadApi.EA_OVERLAP, id);

        APIManager.Instance.CallRun(null, true, true);

        while(APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        // Reset first so an error from an earlier request does not linger.
        err = 0;

        int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.EA_OVERLAP]);
        if (api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.EA_OVERLAP]);
            user_enhanced_armament = new UserEnhancedArmament(data);
            
            for (int i = 0; i < addarmors.Length; i++)
            {
                if (addarmors[i].Id == baseEnhanced.Id)
                {
                    // The array entry and `baseEnhanced` are both replaced with the server's
                    // record, looked up by the base's Id.
                    baseEnhanced = addarmors[i] = new UserEnhancedArmorModel(user_enhanced_armament.List[baseEnhanced.Id]);
                }
            }

            List<UserEnhancedArmorModel> temp = new List<UserEnhancedArmorModel>(addarmors);
            // Removes the consumed material; `materialEnhanced` is cleared only afterwards because
            // this lambda reads its Id. The local money is then reduced by `spendValue`.
            temp.RemoveAll((UserEnhancedArmorModel item) => { return item.Id == materialEnhanced.Id; });
            addarmors = temp.ToArray();

            materialEnhanced = null;

            // 所持通貨の減算
            UserStatusManager.Instance.UserStatusModel.Money -= spendValue;
        }
        else
        {
            // On failure `err` carries the API code and the lists and money are left unchanged.
            Debug.Log("POST EA_OVERLAP FAIL"); err = api_err;
        }

        loadId.Clear();

        // Called on both success and failure; the controller branches on `err`.
        if (callback != null)
        {
            callback();
        }
    }
}
