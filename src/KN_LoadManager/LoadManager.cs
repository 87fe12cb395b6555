using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EmptyMonoBehaviour;
using KN_Loader;
using AW_GameTimeManager;

namespace KN_LoadManager
{
	/// <summary>
	/// ロードマネージャー: a queue of requests (LoadStack) in targets. add() stacks a request under a target
	/// (0 unless given); load() / loadTarget() send every waiting request of that target; isFinish() /
	/// isFinishTarget() say when they have all come back. A request's callback runs on the main thread when
	/// its answer has come. Every answer's "server_time" sets the game clock.
	/// </summary>
	public class LoadManager
	{
		public const int DEFAULT_TARGET = 0;

		private class Entry
		{
			public LoadStack stack;
			public int target;
			public bool started;
			public bool done;
		}

		private static LoadManager instance = null;
		public static LoadManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LoadManager();
				}
				return instance;
			}
		}

		private readonly Dictionary<int, Entry> entries = new Dictionary<int, Entry>();
		private int nextId = 0;
		private EmptyMono runner;

		/// <summary>The share of the default target's requests that have come back (1 with none).</summary>
		public float progress
		{
			get
			{
				var list = entries.Values.Where(e => e.target == DEFAULT_TARGET).ToList();
				return list.Count == 0 ? 1f : (float)list.Count(e => e.done) / list.Count;
			}
		}

		/// <summary>
		/// Empties the queue; the ids start again from 0, as the callers count on (the first request after
		/// init is 0). With keepRunning, requests that are on their way stay and finish, and new ids follow theirs.
		/// </summary>
		public void init(bool keepRunning)
		{
			foreach (int id in entries.Keys.ToList())
			{
				if (!keepRunning || !entries[id].started || entries[id].done)
				{
					entries.Remove(id);
				}
			}
			nextId = entries.Count == 0 ? 0 : entries.Keys.Max() + 1;
		}

		public int add(string url, Response res, Loader.LoadType loadType, Loader.RequestType reqType, Dictionary<string, string> sendData, Action callback, int target = DEFAULT_TARGET)
		{
			var stack = new LoadStack();
			stack.url = url;
			stack.res = res;
			stack.loadType = loadType;
			stack.reqType = reqType;
			stack.sendData = sendData;
			stack.callback = callback;
			int id = nextId++;
			entries[id] = new Entry { stack = stack, target = target };
			return id;
		}

		public LoadStack getStack(int id)
		{
			return entries[id].stack;
		}

		public void load()
		{
			loadTarget(DEFAULT_TARGET);
		}

		public void loadTarget(int target)
		{
			foreach (Entry entry in entries.Values.Where(e => e.target == target && !e.started).ToList())
			{
				Send(entry);
			}
		}

		/// <summary>Sends again every request that came back with a transfer error, a time-out or no connection.</summary>
		public void Retry()
		{
			foreach (Entry entry in entries.Values.Where(e => e.done && (!string.IsNullOrEmpty(e.stack.res.err) || e.stack.res.isTimeOut || e.stack.res.notConnect)).ToList())
			{
				Send(entry);
			}
		}

		public bool isFinish()
		{
			return isFinishTarget(DEFAULT_TARGET);
		}

		public bool isFinishTarget(int target)
		{
			return entries.Values.Where(e => e.target == target).All(e => e.done);
		}

		/// <summary>Sends the default target, waits for it, then calls release and the callback.</summary>
		public IEnumerator loadWithCallbackTwo(Action release, Action callback)
		{
			load();
			while (!isFinish())
			{
				yield return null;
			}
			if (release != null)
			{
				release();
			}
			if (callback != null)
			{
				callback();
			}
		}

		private void Send(Entry entry)
		{
			entry.started = true;
			entry.done = false;
			Runner.StartCoroutine(Run(entry));
		}

		private IEnumerator Run(Entry entry)
		{
			LoadStack stack = entry.stack;
			yield return new Loader().Request(stack.url, stack.res, stack.loadType, stack.reqType, stack.sendData);
			SetServerTime(stack.res.text);
			entry.done = true;
			if (stack.callback != null)
			{
				stack.callback();
			}
		}

		private static void SetServerTime(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			var data = SG.Util.MiniJSON.Deserialize(text) as Dictionary<string, object>;
			object time;
			if (data != null && data.TryGetValue(AW_TableDefines.DEFAULT_DEFINE.SERVER_TIME, out time) && time != null)
			{
				GameTimeManager.Instance.SaverTime = Convert.ToInt64(time);
				UserLoginManager.Instance.ServerTime = time.ToString();
			}
		}

		private EmptyMono Runner
		{
			get
			{
				if (runner == null)
				{
					var go = new GameObject("LoadManager");
					UnityEngine.Object.DontDestroyOnLoad(go);
					runner = go.AddComponent<EmptyMono>();
				}
				return runner;
			}
		}
	}
}
