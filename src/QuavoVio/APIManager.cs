/*
 * Queues POST API requests on a shared loader, runs them as one batch, then turns each response
 * into an errRes code and parsed JSON. CallStack registers a request with the loader and files its
 * response object and API id under the id the loader returns. CallRun can first add
 * database-version, client-version and takeover checks for a logged-in user, then starts loading
 * either directly or through a coroutine on a helper GameObject. Once isFinish reports done, isErr
 * and getData read results by id. init clears the id maps and must run before each new batch.
 * checkEnctyptionFile reads a remote JSON file that can clear the encryption flags isEncryption
 * reports.
 */
using SG.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KN_LoadManager;
using AW_MasterManager;
using AW_API_PostCreate;
using EmptyMonoBehaviour;


namespace QuavoVio
{
    public class APIManager
    {
        /// <summary>
        /// Client-side result codes returned by isErr. The server's "res" field is mapped onto
        /// these in isErr's switch, and several server values share one code: -1, -2 and 3000 all
        /// give InputErr (4), and 5002 and 5003 both give EventTeamTempOver (302).
        /// </summary>
        public enum errRes
        {
            None = 0
            , DLErr = 1
            , TimeOut = 2
            , IDErr = 3
            , InputErr = 4
            , APIErr = 5
            , DataErr = 6
            , NotConnect = 7
            , UserCreateFaild = 50
            , SignatureCheckFaild = 51
            , NonceMisMatch = 52
            , UserNameTooLong = 53
            , UserNameNg = 54
            , UserMasterFaild = 60
            , UserStatusFaild = 61
            , TakeOverIdFaild = 70
            , TakeOverPassFaild = 71
            , TakeOverInfoFaild = 72
            , TakeOverAlready = 73
            , TakeOverUserDel = 74
            , TakeOverUserBan = 75

            , IsFriend = 80
            , IsFriendOutcomming = 81
            , IsFriendIncomming = 82
            , IsTargetUserFriendMax = 83
            , IsFriendRequestMax = 84

            , Mentenance = 99
            , Login = 100

            , PurchaseAlreadyExcute = 201

            , EventTeamTempErr = 301
            , EventTeamTempOver = 302

            , TakeoverUpdate = 998
            , DataUpdate = 999
            , BanUser = 1000
            , EncryptError = 1001

            , UnknowErr = 9999
        }

        // Names some callers use for the codes above.
        public enum APIErrorCodes { API_ERROR_MAINTENANCE = (int)errRes.Mentenance }
        /// <summary>
        /// NONE has the same numeric value as errRes.None, which is 0, so results can be compared
        /// under either enum.
        /// </summary>
        public enum ERROR_API { NONE = (int)errRes.None }

        /// <summary>
        /// CheckEndPoint compares this with the server's "review_version"; only an exact string
        /// match selects switchEndPoint(false).
        /// </summary>
        public const string CONNECT_CHANGE_VERSION = "9007.9.0";

        public const int REQUEST_VALUE = 9000;
        /// <summary>
        /// Fixed loader id given to every SHOP_BUY_STONE request, so that request can be loaded and
        /// polled apart from the batch through CallRunPurchase and isFinishPurchase.
        /// </summary>
        public const int PURCHASE_ID = 9999;

        /// <summary>
        /// checkEnctyptionFile fetches this file from the AWS endpoint and looks up the two check
        /// keys in it; each encryption flag is cleared only when its key's value equals the
        /// matching release code.
        /// </summary>
        public const string ENCRYPT_CHECK_FILE = "GB99yM2b.json";
        public const string CONNECT_ENCRYPT_CHECK_KEY = "gzR65dgZ";
        public const string PURCHASE_ENCRYPT_CHECK_KEY = "Rxyjdmm4";
        public const string ENCRYPT_RELEASE_CODE = "YOUR_ENCRYPT_RELEASE_CODE";
        public const string ENCRYPT_PURCHASE_RELEASE_CODE = "YOUR_ENCRYPT_PURCHASE_RELEASE_CODE";

        /// <summary>
        /// Created only when CallRun gets a callback, because this class is not a MonoBehaviour and
        /// needs a component to run the loading coroutine; init destroys both.
        /// </summary>
        private GameObject go;
        private EmptyMono mb;

        private APIDefine apidef;
        private LoadManager loadmanager;
        /// <summary>
        /// Keyed by the id loadmanager.add returns; the loader fills each response object, which
        /// isErr, getJson and getData read later.
        /// </summary>
        private Dictionary<int, KN_Loader.Response> resList;
        /// <summary>
        /// Same keys as resList; gives the API id for endpoint names in error logs and for the
        /// purchase test in isEncryption.
        /// </summary>
        private Dictionary<int, APIDefine.API_IDS> apiIDList;

        /// <summary>
        /// Ids of the check requests that CallRun queues itself; the matching check callbacks use
        /// them to find their own responses.
        /// </summary>
        private int client_version_load_id;
        private int asset_version_load_id;
        private int db_version_load_id;
        private int takeover_load_id;

        private static APIManager _instance = null;
        /// <summary>
        /// Private, so the only instance comes from Instance; the shared LoadManager is captured
        /// once here and reused for every batch.
        /// </summary>
        private APIManager()
        {
            apidef = new APIDefine();
            loadmanager = LoadManager.Instance;
            resList = new Dictionary<int, KN_Loader.Response>();
            apiIDList = new Dictionary<int, APIDefine.API_IDS>();

        }
        /// <summary>
        /// Creates the instance on first access and returns that same object afterwards.
        /// </summary>
        public static APIManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new APIManager();
                }
                return _instance;
            }

        }
        ~APIManager()
        {

        }

        /// <summary>
        /// Filled by checkTakeover from the "takeover_id" field of a successful USER_TAKEOVER_INFO
        /// response.
        /// </summary>
        public string takeover_id_str = "";//リクエスト用のなにか。

        /// <summary>
        /// Set only when a response has no "res" field, and cleared whenever a response with "res"
        /// is checked, so it reflects the latest response isErr examined.
        /// </summary>
        private string error_str = "";
        /// <summary>
        /// Set from the server message for res -4, -5 and -7; cleared like error_str.
        /// </summary>
        private string maintenance_str = "";
        public string MaintenanceMsg { get { return maintenance_str; } }

        //デバッグフラグ
        public bool DebugFlg = false;//アプリケーション単位で

        /// <summary>
        /// Both start true and are reset to true at the start of checkEnctyptionFile; only a
        /// matching release code in the remote file clears them.
        /// </summary>
        private bool encryption = true;
        private bool encryption_p = true;

        public int EnvNo()
        {
            return apidef.ENV_NO;
        }

        /// <summary>
        /// Returns a fixed value without consulting Application.platform, unlike GetAWSStaticURL,
        /// which does check it.
        /// </summary>
        public bool isAndroid()
        {
            return true;
        }

        public bool isiOs()
        {
            return false;
        }

        /// <summary>
        /// Coroutine that picks the API endpoint before calling action. If apidef.CanSwitch is
        /// false it selects switchEndPoint(true) and calls action at once. Otherwise it discards
        /// pending requests with init, queues one review-version request and waits for it frame by
        /// frame. action runs on both paths, whatever the request's result.
        /// </summary>
        public IEnumerator CheckEndPoint(Action action)
        {
            if (!apidef.CanSwitch)
            {
                apidef.switchEndPoint(true);
                action();
                yield break;
            }
            Instance.init();
            var form = AW_API_PostCreate.PostCreate.PostCommon();
            int id = Instance.CallStack(APIDefine.API_IDS.SYS_GET_REVIEW_VERSION, form);
            // A null callback makes CallRun call loadmanager.load() directly, so the loop below is
            // what waits; both checks are on, so a logged-in user's check requests join this
            // batch.
            Instance.CallRun(null,true,true);
            while (!Instance.isFinish())
            {
                yield return null;
            }
            int err = Instance.isErr(id);
            // The true endpoint is selected before the result is inspected, so a failed request or
            // a different version still leaves it in place; for example, a review_version of
            // "9007.9.0" then switches to false, any other value keeps true.
            apidef.switchEndPoint(true);
            if (err == (int)APIManager.errRes.None)
            {
                var data_dic = Instance.getData(id);
                string version = data_dic["review_version"].ToString();
                if (CONNECT_CHANGE_VERSION == version)
                {
                    apidef.switchEndPoint(false);
                }
            }
            action();
        }

        public float Progress
        {
            get { return loadmanager.progress; }
        }

        /// <summary>
        /// Counts every request queued since the last init, finished or not, because resList is
        /// cleared only by init.
        /// </summary>
        public int stackCount {
            get { return resList.Count; }
        }

        /// <summary>
        /// Destroys the helper object, resets the loader with flg and empties both id maps; after
        /// this, isErr returns IDErr for any id from an earlier batch.
        /// </summary>
        public void init(bool flg = false) {
            if (mb != null && go != null)
            {
                UnityEngine.GameObject.Destroy(mb);
                UnityEngine.GameObject.Destroy(go);
                mb = null;
                go = null;
            }
            loadmanager.init(flg);
            resList.Clear();
            apiIDList.Clear();
        }

        /// <summary>
        /// Asks apidef for the endpoint, registers a new response object with the loader as a text
        /// POST, and records it under the returned id. Because Dictionary.Add throws on a repeated
        /// key and SHOP_BUY_STONE always gets PURCHASE_ID, only one purchase request can be queued
        /// between init calls.
        /// </summary>
        public int CallStack(APIDefine.API_IDS api_id ,Dictionary<string, string> sendData , System.Action callback = null)
        {
            string url = apidef.getEndPoint(api_id);
            KN_Loader.Response mApiRes = new KN_Loader.Response();
            int id;
            if (api_id == APIDefine.API_IDS.SHOP_BUY_STONE)
            {
                id = loadmanager.add(url, mApiRes, KN_Loader.Loader.LoadType.TEXT, KN_Loader.Loader.RequestType.POST, sendData, callback, PURCHASE_ID);
            }
            else
            {
                id = loadmanager.add(url, mApiRes, KN_Loader.Loader.LoadType.TEXT, KN_Loader.Loader.RequestType.POST, sendData, callback);
            }
            resList.Add(id, mApiRes);
            apiIDList.Add(id, api_id);

            return id;
        }


        /// <summary>
        /// Starts only the request queued under PURCHASE_ID; poll isFinishPurchase for its
        /// completion.
        /// </summary>
        public void CallRunPurchase() {
            loadmanager.loadTarget(PURCHASE_ID);
        }

        /// <summary>
        /// Before starting the batch, queues up to three extra requests, each only when the user id
        /// is above 0, the uuid is non-empty and TutorialEnd is 1. Each extra request carries its
        /// own check method as its callback, and that method later reads its result by the stored
        /// id.
        /// </summary>
        public void CallRun(System.Action callback = null , bool dbCheck = true , bool takeoverCheck = true)
        {
            #region BDCHECK
            if (dbCheck)
            {
                int userid = UserLoginManager.Instance.UserId;
                string uuid = UserLoginManager.Instance.UUid;
                if (userid > 0 && uuid != "" && UserLoginManager.Instance.TutorialEnd == 1)
                {
                    Dictionary<string, string> form = AW_API_PostCreate.PostCreate.PostUserCommon(userid, uuid);
                    // Database version is queued before client version, and both come before the
                    // takeover request, so they sit in the loader's queue in that order.
                    db_version_load_id = CallStack(APIDefine.API_IDS.SYS_DATABASE_VERSION, form, checkDbVersion);
                }

                if (userid > 0 && uuid != "" && UserLoginManager.Instance.TutorialEnd == 1)
                {
                    Dictionary<string, string> form = AW_API_PostCreate.PostCreate.PostUserCommon(userid, uuid);
                    client_version_load_id = CallStack(APIDefine.API_IDS.SYS_CLIENT_VERSION, form, checkClientVersion);
                }
            }
            #endregion

            #region TAKEOVER
            if (takeoverCheck)
			{
                int userId = UserLoginManager.Instance.UserId;
                string uuid = UserLoginManager.Instance.UUid;
                if (userId > 0 && uuid != "" && UserLoginManager.Instance.TutorialEnd == 1)
				{
                    Dictionary<string, string> form = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuid);
                    takeover_load_id = Instance.CallStack(APIDefine.API_IDS.USER_TAKEOVER_INFO, form, checkTakeover);
				}
			}
            #endregion

            // With no callback, loading starts directly and callers must poll isFinish; otherwise
            // the loader's coroutine calls ReleseObject and then the callback.
            if (callback == null)
                loadmanager.load();
            else
            {
                // Created only when both are null, so repeated CallRun calls reuse one helper
                // object until init destroys it.
                if (mb == null && go == null)
                {
                    go = new GameObject("APIManager");
                    mb = go.AddComponent<EmptyMono>();
                }
                mb.StartCoroutine(loadmanager.loadWithCallbackTwo(ReleseObject, callback));
            }
        }

        /// <summary>
        /// Passed as the first delegate to loadWithCallbackTwo and called by isFinish once loading
        /// is done; the helper object itself is destroyed only by init.
        /// </summary>
        public void ReleseObject()
        {
            if (mb != null && go != null) 
            {
            }            
        }

        /// <summary>
        /// Intended for polling each frame, as CheckEndPoint does; a true result also triggers
        /// ReleseObject.
        /// </summary>
        public bool isFinish()
        {
            bool res = loadmanager.isFinish();
            if (res) ReleseObject();
            return res;
        }

        /// <summary>
        /// Reports the loader's state for the PURCHASE_ID entry alone, regardless of other queued
        /// requests.
        /// </summary>
        public bool isFinishPurchase()
        {
            if (loadmanager.isFinishTarget(PURCHASE_ID))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks run in a fixed order: a non-empty loader error string gives DLErr, then a timeout
        /// gives TimeOut, then a failed connection gives NotConnect; only then is the body parsed.
        /// An empty body or one that is not a JSON object gives DLErr, a body without "res" gives
        /// APIErr, and an id not in resList gives IDErr.
        /// </summary>
        public int isErr(int id)
        {
            int err = (int)errRes.None;
            if (resList.ContainsKey(id))
            {
                if (resList[id].err != null && resList[id].err != "")
                {
                    err = (int)errRes.DLErr;
                    UnityEngine.Debug.LogError("DLERR ID:" + id + " API：" + apidef.getEndPoint(apiIDList[id]) + resList[id].err);
                }
                else if (resList[id].isTimeOut)
                {
                    err = (int)errRes.TimeOut;
					//NetworkConnecterror
                }
                else if (resList[id].notConnect == true)
                {
                    err = (int)errRes.NotConnect;
                }
                else
                {
                    Dictionary<string, object> dic = null;
                    // getData is skipped for an empty body, so dic stays null and the request
                    // falls to the DLErr branch below.
                    if (!string.IsNullOrEmpty(resList[id].text))
                    {
                        dic = getData(id);
                    }
                    int api_err = -1;
                    if (dic != null)
                    {
                        if (!dic.ContainsKey("res"))
                        {
                            err = (int)errRes.APIErr;
                            error_str = "API Err:" + resList[id].text;
                            UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), resList[id].text));
                        }
                        else
                        {
                            error_str = "";
                            maintenance_str = "";
                            // The parsed "res" number is converted to int for the switch; 0 is
                            // success and leaves err as None.
                            api_err = Convert.ToInt32(dic["res"]);
                            switch (api_err)
                            {
                                case 0:
                                    break;
                                case -1:
                                case -2:
                                    err = (int)errRes.InputErr;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));
                                    break;

                                case -3:
                                    err = (int)errRes.DataErr;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case -4:
                                case -5:
                                    // Full-width underscores in the server message become line
                                    // breaks; for example "A＿B" is stored as "A" and "B" on two
                                    // lines, and the result is Mentenance (99).
                                    maintenance_str = dic["msg"].ToString().Replace("＿", "\n");
                                    err = (int)errRes.Mentenance;
                                    break;

								case -7:
                                    // Only the text before the first '[' is kept as the message;
                                    // for example "Stopped[42" becomes "Stopped", and the result
                                    // is BanUser (1000).
                                    string[] mes = dic["msg"].ToString().Split(new char[] { '[' });
                                    maintenance_str = mes[0].ToString().Replace("＿", "\n");
                                    err = (int)errRes.BanUser;
									break;

                                case -8:

                                    err = (int)errRes.EncryptError;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                // Codes 1001 to 1013 map in order onto 50 to 54, 60 to 61 and 70
                                // to 75; each error case logs the endpoint, the code, the server's
                                // "msg" and the sent form fields.
                                case 1001:
                                    err = (int)errRes.UserCreateFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1002:
                                    err = (int)errRes.SignatureCheckFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1003:
                                    err = (int)errRes.NonceMisMatch;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1004:
                                    err = (int)errRes.UserNameTooLong;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1005:
                                    err = (int)errRes.UserNameNg;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1006:
                                    err = (int)errRes.UserMasterFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1007:
                                    err = (int)errRes.UserStatusFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1008:
                                    err = (int)errRes.TakeOverIdFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));


                                    break;

                                case 1009:
                                    err = (int)errRes.TakeOverPassFaild;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1010:
                                    err = (int)errRes.TakeOverInfoFaild;

                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1011:
                                    err = (int)errRes.TakeOverAlready;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1012:
                                    err = (int)errRes.TakeOverUserDel;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 1013:
                                    err = (int)errRes.TakeOverUserBan;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));
                                    break;

                                case 2001:
                                    err = (int)errRes.IsFriend;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));


                                    break;

                                // 2002 maps to IsFriendIncomming (82) and 2003 to
                                // IsFriendOutcomming (81), the reverse of their order in the enum.
                                case 2002:
                                    err = (int)errRes.IsFriendIncomming;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 2003:
                                    err = (int)errRes.IsFriendOutcomming;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 2004:
                                    err = (int)errRes.IsTargetUserFriendMax;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 2005:
                                    err = (int)errRes.IsFriendRequestMax;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;
#region PURCHSETEST
                                case 3000://SystemErr
                                    err = (int)errRes.InputErr;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 4103://Purchase Already Excute
                                    err = (int)errRes.PurchaseAlreadyExcute;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;
#endregion

                                case 5001:
                                    err = (int)errRes.EventTeamTempErr;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                case 5002:
                                case 5003:
                                    err = (int)errRes.EventTeamTempOver;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));

                                    break;

                                // Any "res" value not listed gives UnknowErr (9999); the body must
                                // still contain "msg", since it is read for the log.
                                default:
                                    err = (int)errRes.UnknowErr;
                                    UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), api_err, dic["msg"].ToString()));
                                    UnityEngine.Debug.LogError(__postString(id));
                                    break;
                            }
                        }
                    }
                    else
                    {
                        err = (int)errRes.DLErr;
                        UnityEngine.Debug.LogError(__errString(apidef.getEndPoint(apiIDList[id]), resList[id].text));

                    }
                }
            }
            else
            {
                err = (int)errRes.IDErr;
            }

            return err;
        }


        private string __errString(string api, string msg)
        {
            return string.Format("API Error:{0} \n {1}", api, msg);
        }

        /// <summary>
        /// Puts the code before the endpoint; for example res -3 gives "API Error:-3
        /// &lt;endpoint&gt;" followed by the message on the next line.
        /// </summary>
        private string __errString(string api, int res, string msg)
        {
            string str = string.Format("API Error:{0} {1}\n {2}", res, api, msg);
            return str;
        }
        /// <summary>
        /// Builds one "Key:… Value:…" line per form field sent with the request, taken from the
        /// loader's stored entry; used only in isErr's error logs.
        /// </summary>
        private string __postString(int id)
        {
            Dictionary<string, string> sendData = loadmanager.getStack(id).sendData;
            string sendStr = "";
            foreach (string key in sendData.Keys)
            {
                sendStr += string.Format("Key:{0} Value:{1}\n",  key , sendData[key]);
            }

            string postStr = string.Format("---Post Data---\n{0}", sendStr);
            return postStr;
        }

        /// <summary>
        /// Returns the raw response body; the dictionary indexer throws KeyNotFoundException for an
        /// id not in the current batch.
        /// </summary>
        public string getJson(int id)
        {
            return resList[id].text;
        }

        /// <summary>
        /// Returns null when MiniJSON throws, and also when the root value is not a JSON object,
        /// because the as-cast then yields null; the empty dictionary made first is always
        /// replaced.
        /// </summary>
        public Dictionary<string, object> getData(int id)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                data = MiniJSON.Deserialize(resList[id].text) as Dictionary<string, object>;
            }
            catch (Exception ex)
            {
               
                UnityEngine.Debug.LogError(ex.Message);
                data = null;
                
            }
            return data;
        }

        /// <summary>
        /// Returns the message isErr stored for a response without "res", or an empty string
        /// otherwise.
        /// </summary>
        public string getErrorMag()
        {
            return error_str;
        }

        public void Retry()
        {
            loadmanager.Retry();
        }

        public string GetAWSURL(string path)
        {
            // The path is appended directly to the endpoint with no separator added.
            string url = apidef.getAwsEndPoint() + path;
            return url;
        }

        /// <summary>
        /// Picks the platform folder under "static/"; for example path "a.png" on an iPhone player
        /// gives endpoint + "static/ios/a.png", and any platform other than Android or iPhone falls
        /// back to the Android folder.
        /// </summary>
        public string GetAWSStaticURL(string path)
        {
            string url = "";
            if (Application.platform == RuntimePlatform.Android) 
            {
                url = apidef.getAwsEndPoint() + "static/android/" + path;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
                url = apidef.getAwsEndPoint() + "static/ios/" + path;
            }
            else 
            {
                url = apidef.getAwsEndPoint() + "static/android/" + path;
            }

            return url;
        }

        /// <summary>
        /// Callback set by CallRun; forwards the parsed response to MasterManager only when isErr
        /// reports None, and on any error does nothing further.
        /// </summary>
        public void checkClientVersion()
        {
            int res = isErr(client_version_load_id);
            if (res == (int)errRes.None)
            {
                MasterManager.Instanse.checkClientVersion(getData(client_version_load_id));
            }
        }

        public void checkDbVersion()
        {
            int res = isErr(db_version_load_id);
            if (res == (int)errRes.None)
            {
                MasterManager.Instanse.checkDBVersion(getData(db_version_load_id));
            }
        }

        /// <summary>
        /// Reads the response stored under asset_version_load_id and, as the other checks do,
        /// forwards it only on success.
        /// </summary>
        public void checkAssetVersion()
        {
            int res = isErr(asset_version_load_id);
            if (res == (int)errRes.None)
            {
                MasterManager.Instanse.checkAssetVersion(getData(asset_version_load_id));
            }
        }

        /// <summary>
        /// On success stores the "takeover_id" field as a string in takeover_id_str; on any error
        /// the previous value is kept.
        /// </summary>
        public void checkTakeover()
        {
            int res = isErr(takeover_load_id);
            if (res == (int)errRes.None)
            {
                var data_dic = APIManager.Instance.getData(takeover_load_id);
                takeover_id_str = data_dic["takeover_id"].ToString();
            }
        }

        public void NoDebugLog(){
            // Turns off the shared Unity logger, which also silences the LogError calls made by
            // isErr and getData.
            UnityEngine.Debug.logger.logEnabled = false;
        }

        /// <summary>
        /// Clears the caller's variable through the ref parameter.
        /// </summary>
        public void NoDebugTBC(ref bool flag)
        {
            flag = false;
        }

        public string SmartBeatPath()
        {
            string path = "YOUR_SMARTBEAT_APP_KEY";
            return path;
        }

        public string getConnectEndPoint()
        {
            return apidef.CONNECT_ENDPOINT;
        }
        /// <summary>
        /// Synchronously requests the check file and reads res.text as soon as GetRequestSimple
        /// returns. An empty body, or JSON whose root is not an object, returns early with both
        /// flags left true. Otherwise each flag is cleared on its own when its key is present and
        /// its value matches.
        /// </summary>
        public void checkEnctyptionFile()
        {
            encryption = true;
            encryption_p = true;
            KN_Loader.Loader loader = new KN_Loader.Loader();
            KN_Loader.Response res = new KN_Loader.Response();
            string url = apidef.getAwsEndPoint() + ENCRYPT_CHECK_FILE;
            loader.GetRequestSimple(url, res, KN_Loader.Loader.LoadType.TEXT);
            if (string.IsNullOrEmpty(res.text))
            {
                return;
            }
            Dictionary<string, object> data = MiniJSON.Deserialize(res.text) as Dictionary<string, object>;
            if (data == null)
            {
                return;
            }
            if (data.ContainsKey(CONNECT_ENCRYPT_CHECK_KEY) && data[CONNECT_ENCRYPT_CHECK_KEY].ToString() == ENCRYPT_RELEASE_CODE)
            {
                encryption = false;
            }
            if (data.ContainsKey(PURCHASE_ENCRYPT_CHECK_KEY) && data[PURCHASE_ENCRYPT_CHECK_KEY].ToString() == ENCRYPT_PURCHASE_RELEASE_CODE)
            {
                encryption_p = false;
            }
        }

        /// <summary>
        /// For a SHOP_BUY_STONE request the result is true only when both flags are true; for any
        /// other request it is just encryption. For example, encryption true with encryption_p
        /// false gives false for the purchase request but true for all others. apiIDList's indexer
        /// throws for an id not in the current batch.
        /// </summary>
        public bool isEncryption(int id)
        {
            if (apiIDList[id] == APIDefine.API_IDS.SHOP_BUY_STONE)
            {
                if (encryption == true)
                {
                    return encryption_p;
                }
            }
            else
            {
                return encryption;
            }
            return false;
        }
    }
}
