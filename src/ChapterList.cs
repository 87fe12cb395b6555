/*
 * Builds one child per entry of a JSON list. Each child is a clone of templatePrefab parented
 * here, shows the entry as text, and gets the list's questID and the entry as its ChapterElement's
 * chapterID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

using FullSerializer;

public class ChapterList : JSONTemplate
{
    public string questID { get; set; }

    public override void ApplyTemplate(fsData res)
    {
        Debug.Log(res);
        List<string> ids = new List<string>();
        foreach(fsData fd in res.AsList)
        {
            GameObject go = Instantiate(templatePrefab);
            go.transform.SetParent(this.transform, false);
            // String entries are shown and parsed as given, and other entries are read as 64-bit
            // integers; the string "12" and the number 12 both give chapterID 12. A non-numeric
            // string makes int.Parse throw.
            go.GetComponentInChildren<Text>().text = fd.Type == fsDataType.String ? fd.AsString : fd.AsInt64.ToString();
            ChapterElement ce = go.GetComponent<ChapterElement>();
            ce.questID = questID;
            ce.chapterID = fd.Type == fsDataType.String ? int.Parse(fd.AsString) : (int)fd.AsInt64;
        }
    }
}
