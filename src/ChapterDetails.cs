/*
 * Shows chapter details. Enabling the component opens a web view attached to the assigned rect,
 * and disabling it closes that view. A JSON template can fill the Title and Text child labels from
 * its title and description fields.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using FullSerializer;
using static UniWebViewManager;

public class ChapterDetails : JSONTemplate
{
    [SerializeField] RectTransform webViewAtach;

    UniWebViewManager.UniWebViewHelper webView;

    /// <summary>
    /// Blanks both labels at startup and skips any child that is missing, unlike ApplyTemplate.
    /// </summary>
    void Start()
    {
            GameObject title = null;
            title = Utils.FindChild(gameObject, "Title");
            if (title) title.GetComponent<Text>().text = string.Empty;

            GameObject text = null;
            text = Utils.FindChild(gameObject, "Text");
            if (text) text.GetComponent<Text>().text = string.Empty;

    }

    public override void ApplyTemplate(fsData res)
    {
        Debug.Log("ApplyTemplate");

        Dictionary<string, fsData> dataDictionary = res.AsDictionary;
        Utils.FindChild(gameObject, "Title").GetComponent<Text>().text = dataDictionary["title"].AsString;
        Utils.FindChild(gameObject, "Text").GetComponent<Text>().text = dataDictionary["description"].AsString;
    }

    void OnEnable()
    {
        // RequestData opens the same page whatever chapter ID it is given.
        RequestData(string.Empty);
    }

    void OnDisable()
    {
        // Closes the helper stored by the most recent RequestData call.
        webView.Close();
    }

    public void RequestData(string chapterID)
    {
        string url = "http://203.0.113.10/webview/index2.html";
        webView = UniWebViewManager.OpenUrl(url, webViewAtach);
    }
}
