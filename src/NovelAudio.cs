/*
 * Wraps one audio clip for the novel player. The clip is loaded from an asset bundle in local mode
 * or downloaded otherwise, and it is classified as BGM, SE or voice so that Play picks the
 * matching Audio.SimpleAudioPlayer call. Local mode sets the type from path segments, and the clip
 * arrives through a loader callback. Remote mode downloads the clip, sets the type from later URL
 * segments and then invokes OnLoad, which the local path never invokes. The source returned by
 * Play is kept so that IsPlaying, Stop and FadeVolume act on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NovelAudio : MonoBehaviour
{
    public UnityEvent OnLoad;
    public AudioClip clip;
    public bool local = true;

    //現存のシステムによるBGM再生関数を使おう!
    private TYPE type;
    private Audio.SimpleAudioSource source;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Expects at least three '/'-separated segments. A folder segment of global_audio_bgm, se or
    /// voice decides the type directly, as in "a/global_audio_se/x". Otherwise the first two
    /// characters of segment 2 decide: "SE" gives SE, "VO" gives voice, and anything else gives
    /// BGM.
    /// </summary>
    public void Init(string url)
    {
        if (local)
        {
            string[] splitURL = url.Split('/');
            if (splitURL[1] == "global_audio_bgm")
            {
                type = TYPE.BGM;
            }
            else if (splitURL[1] == "global_audio_se")
            {
                type = TYPE.SE;
            }
            else if (splitURL[1] == "global_audio_voice")
            {
                type = TYPE.VOICE;
            }
            else
            {
                string audio_type = splitURL[2].Substring(0, 2);
                if (audio_type == "SE")
                {
                    type = TYPE.SE;
                }
                else if (audio_type == "VO")
                {
                    type = TYPE.VOICE;
                }
                else
                {
                    type = TYPE.BGM;
                }
            }

            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
            //ダウンロードコンテンツを考えていない
            if (AssetBundles.AssetBundleManager.LoadingDataResources)
            {
                loader.parentName = splitURL[0] + "/" + splitURL[1];
            }
            else
            {
                loader.parentName = splitURL[1];
            }
            loader.childrenName = splitURL[2];
            // The clip is filled in later, when the asset loader calls back.
            loader.LoadCompCallbackAudio = (AudioClip asset) =>
            {
                clip = asset;
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
        }
        else
        {
            StartCoroutine("downloadAudio", url);
        }
        Debug.Log("Fetching audio from " + url);
    }

    private void SetType_(string url)
    {
        string[] splitURL = url.Split('/');
        if (splitURL[4] == "global_audio_bgm")
        {
            type = TYPE.BGM;
        }
        else if (splitURL[4] == "global_audio_se")
        {
            type = TYPE.SE;
        }
        else if (splitURL[4] == "global_audio_voice")
        {
            type = TYPE.VOICE;
        }
        else
        {
            string audio_type = splitURL[5].Substring(0, 2);
            if (audio_type == "SE")
            {
                type = TYPE.SE;
            }
            else if (audio_type == "VO")
            {
                type = TYPE.VOICE;
            }
            else
            {
                type = TYPE.BGM;
            }
        }
    }

    IEnumerator downloadAudio(string url)
    {
        WWW www = new WWW(url);

        yield return www;
        // The error is only logged. The clip is still assigned and OnLoad still fires.
        if (www.error != null && www.error != string.Empty)
        {
            Debug.LogWarning(www.error);
        }

        clip = www.audioClip;
        www.Dispose();
        SetType_(url);

        Debug.Log("Audio fetched!");
        OnLoad.Invoke();
    }

    //--------------------------------
    //IALibへ渡すといったもの
    //--------------------------------

    /// <summary>
    /// BGMとかを再生する
    /// </summary>
    /// <param name="volume"></param>
    /// <param name="loop"></param>
    /// <param name="skip"></param>
    public void Play(float volume = 1f, bool loop = false, bool skip = false)
    {
        // Only SE uses loop. An SE with skip true plays nothing and keeps the previous source.
        switch (type)
        {
            case TYPE.BGM:
                source = Audio.SimpleAudioPlayer.Instance.PlayBgm(clip, volume);
                break;
            case TYPE.SE:
                if (!skip)
                {
                    if (loop)
                    {
                        source = Audio.SimpleAudioPlayer.Instance.PlaySeLoop(clip, volume);
                    }
                    else
                    {
                        source = Audio.SimpleAudioPlayer.Instance.PlaySeOneShot(clip, volume);
                    }
                }
                break;
            case TYPE.VOICE:
                source = Audio.SimpleAudioPlayer.Instance.PlayVoice(clip, null, volume);
                break;
        }
    }

    //戻り値はbool!
    public bool IsPlaying()
    {
        if (source != null)
            return source.IsPlaying();
        else
            return false;
    }

    public void Stop()
    {
        if (source != null)
        {
            // Clearing source afterwards makes IsPlaying return false, and a second Stop does
            // nothing.
            source.Stop(true, true);
            source = null;
        }
    }

    public void FadeVolume(float target_vol, float duration, Action EndCallback)
    {
        // Without a source, the fade does not run and EndCallback is never called.
        if (source != null)
        {
            source.FadeVolume(target_vol, duration, EndCallback);
        }
    }

    //--------------------------------

    private enum TYPE
    {
        BGM,
        SE,
        VOICE,
    }
}
