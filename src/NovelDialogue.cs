/*
 * Holds one dialogue line's speaker, text and sound index. Init turns each full-width underscore
 * into a newline, and Start makes the Text transparent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NovelDialogue : MonoBehaviour
{
    public string text;
    public string speaker;
    public int snd;

    void Start()
    {
        GetComponent<Text>().color = Color.clear;
    }

    public void Init(string speaker, string text, int snd)
    {
        this.text = text.Replace("＿", "\n");
        this.speaker = speaker;
        this.snd = snd;
    }
}
