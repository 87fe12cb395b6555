/*
 * Returns text for a path. Paths not starting with "http" load a bundled TextAsset from Resources.
 * URLs are downloaded with WWW on first request and kept in a dictionary keyed by URL on the most
 * recently enabled instance. The static method therefore needs an HTTPCache enabled in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    public class HTTPCache : MonoBehaviour
    {
        private static HTTPCache instance = null;
        public int cacheSize = 0;
        Dictionary<string, string> cache = new Dictionary<string, string>();

        private void OnEnable()
        {
            instance = this;
        }

        public static string GetOrDownload(string url)
        {
            if (!url.StartsWith("http"))
                return Resources.Load<TextAsset>(url).text;

            // Keys are exact URL strings, so two spellings of one address are downloaded and
            // stored separately.
            if (instance.cache.ContainsKey(url))
                return instance.cache[url];

            var startTime = Time.realtimeSinceStartup;

            Debug.Log("Downloading " + url);
            WWW www = new WWW(url);


            while (!www.isDone) ;

            // A non-empty error throws before anything is stored, so a later call for the same URL
            // downloads again.
            if (www.error != null && www.error != string.Empty)
            {
                string error = www.error;
                www.Dispose();
                throw new System.Exception("Error downloading " + url + ". error code: " + error);
            }

            Debug.LogWarning(string.Format("Downloaded in {0} msec", (int)((Time.realtimeSinceStartup - startTime) * 1000)));

            instance.cache[url] = www.text;

            instance.cacheSize++;
            www.Dispose();
            return instance.cache[url];
        }
    }

}
