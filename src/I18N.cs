/*
 * Looks up localized text by key. Every call loads the language's JSON resource, deserializes it
 * into an I18NFile and reads the key from its data map.
 */
using UnityEngine;
using RENNOTIA.REST;
using fastJSON;
using FullSerializer;

public class I18N : Singleton<I18N>, ISingleton {

    void ISingleton.Initialize() {
        Debug.Log("[Singleton] Initialization");
    }

    /// <summary>
    /// An empty language means the device language's enum name, so English loads BASE/I18N/English.
    /// A missing file throws, and an unknown key returns the key wrapped in dollar signs.
    /// </summary>
    public string Get(string identifier, string language = "",string resource = "BASE/I18N") {
        if (language == string.Empty) {
            language = Application.systemLanguage.ToString();
        }
        TextAsset textAsset = Resources.Load(resource + "/" + language + "") as TextAsset;
        if (textAsset == null) {
            throw new UnityException("Missing I18N file: " + resource + "/" + language);
        }

        I18NFile file = (I18NFile)StringSerializationAPI.Deserialize(typeof(I18NFile), textAsset.text);
        if (file.data.ContainsKey(identifier)) {
            return file.data[identifier];
        }

        return "$" + identifier + "$";

    }

}
