/*
 * Shows chapter text that arrives as one string holding a title and a multi-line description.
 */
using AW_GameDefine;
using AW_ScriptableObject;
using DG.Tweening;
using QuavoVio;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using static Utils;

public class ChapterDetailsPopupView : MonoBehaviour,  IView<ChapterModel> {
	
	// Declaration of public variable
	public Text title;
    public Text description;

    public void Display(ChapterModel model)
    {
    }

	/// <summary>
	/// Splits on the full-width colon. "A：x＿y" gives title "A:" and a description of x and y, each
	/// followed by a line break. Fewer than two parts leaves both texts unchanged.
	/// </summary>
	public void Display(string str)
    {
        var strSplit = str.Split('：');
        if(strSplit.Length < 2) {
            return;
        }
        var ary = strSplit[1].Split('＿');
        var desc = string.Empty;
        for(var i=0; i<ary.Length; i++) {
            desc += ary[i];
            desc += "\n";
        }
        title.text = strSplit[0] + ":";
        description.text = desc;
    }
}
