/*
 * Serves assets from an attached AssetBundle, or from Resources under parentName, and unloads
 * them. Every loader checks the same condition: loadResources must be false, the bundle must be
 * non-null and it must contain the name. Otherwise it loads the path that Utility.Combine builds
 * from parentName and the name through Resources. loadResources starts true, so a caller must set
 * it false and assign assetBundle before any lookup uses the bundle.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleOperation
	{
		public UnityEngine.Object LoadAsset(string name)
		{
			if (!this.loadResources && !(this.assetBundle == null) && this.assetBundle.Contains(name))
			{
				return this.assetBundle.LoadAsset(name);
			}
			return Resources.Load(Utility.Combine(new string[]
			{
				this.parentName,
				name
			}));
		}

		public T LoadAsset<T>(string name) where T : UnityEngine.Object
		{
			if (!this.loadResources && !(this.assetBundle == null) && this.assetBundle.Contains(name))
			{
				return this.assetBundle.LoadAsset<T>(name);
			}
			return Resources.Load<T>(Utility.Combine(new string[]
			{
				this.parentName,
				name
			}));
		}

		public IEnumerator LoadAssetAsync(string name)
		{
			if (!this.loadResources && !(this.assetBundle == null) && this.assetBundle.Contains(name))
			{
				AssetBundleRequest assetBundleRequest = this.assetBundle.LoadAssetAsync(name);
				// Yields null each frame until the request finishes, then yields the asset as the
				// last value, so a caller reads it from Current. The Resources branch loads
				// synchronously.
				while (!assetBundleRequest.isDone)
				{
					yield return null;
				}
				yield return assetBundleRequest.asset;
			}
			else
			{
				yield return Resources.Load(Utility.Combine(new string[]
				{
					this.parentName,
					name
				}));
			}
			yield break;
		}

		public Sprite LoadSprite(string name)
		{
			if (!this.loadResources && !(this.assetBundle == null) && this.assetBundle.Contains(name))
			{
				return this.assetBundle.LoadAsset<Sprite>(string.Format("{0}", name));
			}
			return Resources.Load<Sprite>(Utility.Combine(new string[]
			{
				this.parentName,
				name
			}));
		}

		public AudioClip LoadAudio(string name)
		{
			if (!this.loadResources && !(this.assetBundle == null) && this.assetBundle.Contains(name))
			{
				return this.assetBundle.LoadAsset<AudioClip>(name);
			}
			return Resources.Load<AudioClip>(Utility.Combine(new string[]
			{
				this.parentName,
				name
			}));
		}

		public void Unload(bool assetData = false)
		{
			if (this.assetBundle != null)
			{
				this.assetBundle.Unload(assetData);
			}
			// This runs even with no bundle. Passing true to Unload also destroys objects already
			// loaded from the bundle.
			Resources.UnloadUnusedAssets();
		}

		public AssetBundle assetBundle;

		public string parentName = string.Empty;

		public bool loadResources = true;
	}
}
