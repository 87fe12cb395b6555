/*
 * Shows one novel image that starts fully transparent. The sprite comes from an asset bundle in
 * local mode or from a download otherwise. Each load sets the Image to its native size and gives
 * it a per-instance copy of its material with the texture offset zeroed, leaving the shared
 * material untouched. Only the download path invokes OnLoad. OnDestroy destroys the material copy,
 * sprite and texture that this component created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NovelImage : MonoBehaviour
{
    public UnityEvent OnLoad;
    public bool local = true;
    private Material instancedMaterial;
    private Sprite createdSprite;
    private Texture2D createdTexture;

    void Start()
    {
        GetComponentInChildren<Image>().color = Color.clear;
    }

    void OnDestroy()
    {
        var img = GetComponentInChildren<Image>();
        img.sprite = null;
        if (instancedMaterial != null) Destroy(instancedMaterial);
        if (createdSprite != null) Destroy(createdSprite);
        if (createdTexture != null) Destroy(createdTexture);
    }

    public void Init(string url)
    {
        Image img = GetComponentInChildren<Image>();
        if (local)
        {
            // Uses the same segment layout as NovelAudio.Init: segment 1, optionally prefixed by
            // segment 0, is the bundle, and segment 2 is the asset.
            string[] splitURL = url.Split('/');
            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();

            if (AssetBundles.AssetBundleManager.LoadingDataResources)
            {
                loader.parentName = splitURL[0] + "/" + splitURL[1];
            }
            else
            {
                loader.parentName = splitURL[1];
            }

            loader.childrenName = splitURL[2];
            // A bundle sprite is not stored in createdSprite, so OnDestroy does not destroy it.
            loader.LoadCompCallbackSprite = (Sprite asset) =>
            {
                img.sprite = asset;
                img.SetNativeSize();
                if (instancedMaterial == null) instancedMaterial = Instantiate(img.material);
                img.material = instancedMaterial;
                img.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
        }
        else
        {
            StartCoroutine("downloadTexture", url);
        }
        Debug.Log("Fetching img from " + url);
    }

    IEnumerator downloadTexture(string url)
    {
        WWW www = new WWW(url);

        yield return www;
        // The error is only logged. The texture is still used and OnLoad still fires.
        if (www.error != null && www.error != string.Empty)
        {
            Debug.LogWarning(www.error);
        }

        Texture2D tex = www.texture;
        Debug.Log("Texture width: " + tex.width + " Texture height: " + tex.height);

        SetSprite(tex);

        Debug.Log("DOWNLOAD");
        OnLoad.Invoke();
    }

    private void SetSprite(Texture2D tex)
    {
        Image img = GetComponentInChildren<Image>();
        // Destroys the sprite and texture from a previous load before replacing them, but keeps
        // the texture when the same one is passed in again.
        if (createdSprite != null) Destroy(createdSprite);
        if (createdTexture != null && createdTexture != tex) Destroy(createdTexture);
        createdTexture = tex;
        // The sprite covers the whole texture, with its pivot at the centre.
        img.sprite = createdSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        img.SetNativeSize();
        if (instancedMaterial == null) instancedMaterial = Instantiate(img.material);
        img.material = instancedMaterial;
        img.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
    }

    public void SetLayer(int layer)
    {
        // Requires a Canvas on this object. Higher sortingOrder values draw on top.
        GetComponent<Canvas>().sortingOrder = layer;
    }
}
