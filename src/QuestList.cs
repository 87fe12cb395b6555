/*
 * Builds a collapsible quest list from a JSON response. OnEnable clears old entries, disables
 * three tab buttons and requests the list for Category. ApplyTemplate then creates one entry per
 * top-level key and re-enables the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using AW_GameDefine;

public class QuestList : JSONTemplate
{
    public string Category;

    public override void ApplyTemplate(FullSerializer.fsData res)
    {
        Debug.Log(res);
        var dataList = res.AsDictionary;
        var keys = new System.Collections.Generic.List<string>(dataList.Keys);

        // Only the first key gets the delayed expansion, so the list opens with one entry shown
        // and the rest closed.
        bool autoExpand = true;
        foreach (string key in keys)
        {
            GameObject go = Instantiate(templatePrefab);
            go.transform.SetParent(transform, false);

            Utils.FindChild(go, "Title").GetComponentInChildren<Text>().text = key;

            var chapterList = go.GetComponentInChildren<ChapterList>();
            // Each key is both the visible title and the ChapterList's questID, and the key's
            // value is passed down as that list's data.
            chapterList.questID = key;
            chapterList.ApplyTemplate(dataList[key]);

            var chapters = dataList[key].AsList;
            var nclear = 0;
            // The subtitle shows cleared over total, with the total taken from the length of the
            // key's JSON array and the cleared count held at 0; for example, four chapters give
            // 0/4.
            Utils.FindChild(go, "Subtitle").GetComponentInChildren<Text>().text = nclear.ToString() + "/" + chapters.Count;

            if (autoExpand)
            {
                Utils.DelayedAction(() => go.GetComponent<DropDown>().ToggleExpansion(), 0.1f);
                autoExpand = false;
            }
        }
        GameObject.Find("btnEventSelection").GetComponent<Button>().interactable = true;
        GameObject.Find("btnCharSelection").GetComponent<Button>().interactable = true;
        GameObject.Find("btnMainSelection").GetComponent<Button>().interactable = true;
    }

    void OnEnable()
    {
        Clear();
        GameObject.Find("btnEventSelection").GetComponent<Button>().interactable = false;
        GameObject.Find("btnCharSelection").GetComponent<Button>().interactable = false;
        GameObject.Find("btnMainSelection").GetComponent<Button>().interactable = false;

        var url = RENNOTIA.REST.JSONRequest.URL_API;
        // URL_API is static and shared, so the saved address is put back once LoadTemplate
        // returns.
        RENNOTIA.REST.JSONRequest.URL_API = "http://www.quest-server.example/aw/quest_list.php?cat=" + Category;

        var request = new RENNOTIA.REST.RestRequest();
        request.Auth = new RENNOTIA.REST.RestAuth();
        request.Auth.user_masters_id = 2;
        request.Auth.unique_token = "YOUR_UNIQUE_TOKEN";
        LoadTemplate(request);

        RENNOTIA.REST.JSONRequest.URL_API = url; // backup url
    }

    void Clear()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
