/*
 * Adds one formatted entry per dialogue line to the log list by cloning a template under
 * contentOrigin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NovelLog : MonoBehaviour
{
    public Transform contentOrigin;
    public GameObject contentTemplate;

    public void Add(NovelDialogue dialogue)
    {
        string text = string.Empty;
        if (dialogue.speaker != string.Empty)
        {
            text = dialogue.speaker + "\r\n「" + dialogue.text.Replace("\n", "\r\n　") + "」\r\n";
        }
        else
        {
            text = dialogue.text + "\r\n";
        }
        // The template can stay inactive, because each clone is activated here.
        GameObject content = Utils.CloneObject(contentTemplate, contentOrigin, false, false);
        content.SetActive(true);
        content.GetComponent<Text>().text = text;
    }
}
