// The game's manager of engine-scene changes: it fades the screen out and in around a scene load
// (the fade is a value that moves over the given seconds; nothing is drawn) and notes the scene it is in.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager : MonoBehaviour
{
    public enum FadeColor
    {
        Black
    }

    private static GameSceneManager instance;

    // Made on first use, on an object that outlives scene loads.
    public static GameSceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GameSceneManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GameSceneManager>();
            }
            return instance;
        }
    }

    // How far the screen is covered: 0 clear, 1 covered by the fade colour.
    public float FadeAlpha { get; private set; }
    public string SceneName { get; private set; }

    public void CheckScene()
    {
        SceneName = SceneManager.GetActiveScene().name;
    }

    // Notes the scene now active; every scene can be faded in, so this answers true.
    public bool CheckAndApplyScene()
    {
        CheckScene();
        return true;
    }

    // Uncovers the screen over `time` seconds (at once when `animate` is false), then calls `callback`.
    public void OnFadeIn(bool animate, FadeColor color, float time, Action callback = null)
    {
        StartFade(animate, 0f, time, callback);
    }

    // Covers the screen over `time` seconds (at once when `animate` is false), then calls `callback`.
    public void OnFadeOut(bool animate, FadeColor color, float time, Action callback = null)
    {
        StartFade(animate, 1f, time, callback);
    }

    private void StartFade(bool animate, float to, float time, Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(to, animate ? time : 0f, callback));
    }

    private IEnumerator Fade(float to, float time, Action callback)
    {
        float from = FadeAlpha;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            FadeAlpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        FadeAlpha = to;
        if (callback != null)
        {
            callback();
        }
    }
}
