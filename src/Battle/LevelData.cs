/*
 * Reads a level description as JSON from a Resources path or an http URL and overwrites this
 * component's fields with it. It then requests every http actor file and wave enemy through
 * HTTPCache, so they are cached before battle. Entries that are not URLs are left for later
 * loading.
 */
using UnityEngine;
using System;

namespace Battle { 
[Serializable]
public class WaveInfo
{
    public string name = "undefined";
    public string[] enemies;
    public bool bossAppearance = false;
}
public class LevelData : MonoBehaviour 
{
    public static string levelName = "BASE/Data/Levels/EndOfDays";
    public string  StageName;
    public float StageModifier;
    public string[] ActorDataFilename;
    public WaveInfo[] Waves;

    private void FromJSON(string jsonData)
    {
        // FromJsonOverwrite only replaces fields present in the JSON; absent fields keep their
        // current values.
        JsonUtility.FromJsonOverwrite(jsonData, this);

        //download all things up-front
        foreach (var x in ActorDataFilename)
        {
            if (x.StartsWith("http"))
            {
                // The returned text is discarded; the call is made only so the download lands in
                // the cache.
                string jsonString = Battle.HTTPCache.GetOrDownload(x);
            }
        }

        foreach (WaveInfo waveInfo in Waves)
        {
            foreach (var x in waveInfo.enemies)
            {
                if (x.StartsWith("http"))
                {
                    string jsonString = Battle.HTTPCache.GetOrDownload(x);
                }
            }
        }

        Debug.LogError("Preloaded all");
    }

    public void Load(string url)
    {
        if (url.StartsWith("http"))
        {
            string jsonData = Battle.HTTPCache.GetOrDownload(url);
            FromJSON(jsonData);
        }
        else
        {
            // Resources paths are relative to a Resources folder and given without a file
            // extension.
            string jsonData = Resources.Load<TextAsset>(url).text;
            FromJSON(jsonData);
        }
    }
}
}
