/*
 * Holds version-check state: current and new bundle versions, a name-to-uint map for each,
 * download counters and progress values, a Condition stage and a completion callback.
 */
using System;
using System.Collections.Generic;

namespace AssetBundles
{
	public class StorageVersionLoader
	{
		public enum Condition
		{
			Nore,
			VersionCheck,
			Download,
			Done
		}

		public Dictionary<string, uint> bundlePack = new Dictionary<string, uint>();

		public uint bundleVersion;

		public StorageVersionLoader.Condition condition;

		public int dowaloadMax;

		public int downloadNow;

		public float downloadProgress;

		public float listProgress;

		public Action LoadCompCallback;

		public uint newBundleVersion;

		public Dictionary<string, uint> newBundlePack = new Dictionary<string, uint>();
	}
}
