/*
 * Shows one character's mission chapters under a parent DropDown, with the same end-of-frame
 * auto-expansion as the chapter list view. Display clones a row for every chapter in reverse
 * order, using no mission info and the normal background. It then requests the character mission
 * asset bundle and, once that loads, sets this character's face and name sprites. No row list is
 * kept, so campaign costs are set once and never refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using AW_GameDefine;
using AssetBundles;

public class CharacterListView : MonoBehaviour, IView<CharacterChapterListModel>
{
    public GameObject prefab;
    public Transform origin;
    public Image face;
    public Image char_name;

    public bool OnEnableToExpansion = false;

    private bool started = false;
    private Coroutine routine;

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void Start()
    {
        // Set here so that OnEnable, which runs before Start the first time, does not schedule a
        // second expansion.
        started = true;
        DropDown dd = transform.parent.GetComponent<DropDown>();
        if (OnEnableToExpansion && !dd.Expanded)
        {
            routine = StartCoroutine(WaitForEndOfFrame(() =>
            {
                dd.ToggleExpansion();
                routine = null;
            }));
        }
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void OnEnable()
    {
        DropDown dd = transform.parent.GetComponent<DropDown>();
        if (started && OnEnableToExpansion && !dd.Expanded)
        {
            routine = StartCoroutine(WaitForEndOfFrame(() =>
            {
                dd.ToggleExpansion();
                routine = null;
            }));
        }
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void OnDisable()
    {
        if (routine != null) StopCoroutine(routine);
        routine = null;
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    private IEnumerator WaitForEndOfFrame(System.Action act)
    {
        yield return new WaitForEndOfFrame();
        act();
    }

    public void Display(CharacterChapterListModel data)
    {

    }

    /// <summary>
    /// Unlike ChapterListView, every chapter is shown, with no clear-based cutoff.
    /// </summary>
    public void Display(CharacterChapterListModel data, Dictionary<GameDefine.CampaignType, int> campaign = null)
    {
        List<ChapterModel> models = new List<ChapterModel>();

        int index = 0;
        foreach (ChapterModel cm in data.chapterModels)
        {
            index++;
            models.Add(cm);
        }

        models.Reverse();

        index = 0;
        foreach (ChapterModel cm in models)
        {
            GameObject go = Utils.CloneObject(prefab, origin, false, false);
            ChapterElement ce = go.GetComponentInChildren<ChapterElement>();
            ce.model = cm;

            // Rows get null mission info; as Character chapters, they skip the clear-mark branch
            // in ChapterElement anyway.
            UserMissionModel.MissionInfo mi = null;
            ce.Display(cm, mi, true, campaign);

            index++;
        }

        //キャラクターの画像を差し込む

        //アセットバンドルのロード要求をする。
        ChildrenAssetLoader obj = new ChildrenAssetLoader();
        obj.parentName = Utility.GetBundlePath (Utility.PathList.CHARACTER_MISSION_PATH);

        // Runs when the bundle load completes, after Display returns, and uses the character id of
        // the data passed to this call.
        obj.LoadCompCallbackAssetBundle = delegate (AssetBundleOperation bundle) {
            face.sprite = bundle.LoadSprite (CardPaths.CharacterMissionFace(data.character_id));
            char_name.sprite = bundle.LoadSprite (CardPaths.CharacterMissionName(data.character_id));
        } ;

        AssetBundleManager.Instance.LoadAssetStorage(obj);
    }
}
