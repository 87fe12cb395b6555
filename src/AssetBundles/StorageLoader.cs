/*
 * Holds a bundle name, progress, a cache flag and a completion callback.
 */
using System;

namespace AssetBundles
{
	public class StorageLoader
	{
		public string bundleName = string.Empty;

		public float downloadProgress;

		public bool LoadCache;

		public Action LoadCompCallback;
	}
}
