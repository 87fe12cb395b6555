/*
 * Holds one asset request's state as public fields: parent and child names, an id, a caching flag
 * that starts true, progress, a LoadCondition stage, and completion callbacks, each with a variant
 * that also takes an int.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public class ChildrenAssetLoader
	{
		public string parentName = string.Empty;

		public string childrenName = string.Empty;

		public int id;

		public bool caching = true;

		public float downloadProgress;

		public ChildrenAssetLoader.LoadCondition loadCondition;

		public Action<UnityEngine.Object> LoadCompCallbackAsset;

		public Action<Sprite> LoadCompCallbackSprite;

		public Action<AudioClip> LoadCompCallbackAudio;

		public Action<UnityEngine.Object, int> LoadCompCallbackAssetId;

		public Action<Sprite, int> LoadCompCallbackSpriteId;

		public Action<AudioClip, int> LoadCompCallbackAudioId;

		public Action<AssetBundleOperation> LoadCompCallbackAssetBundle;

		public enum LoadCondition
		{
			Ready,
			Create,
			NotFoundPath,
			Done
		}
	}
}
