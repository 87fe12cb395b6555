using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace KN_Loader
{
	/// <summary>
	/// ローダー: sends one request through the engine's WWW, a form as POST or a plain GET, and fills a
	/// Response. A request that has not finished after TIME_OUT seconds is given up as timed out; with no
	/// network reachable nothing is sent and the Response says notConnect.
	/// </summary>
	public class Loader
	{
		public enum LoadType
		{
			TEXT,
		}

		public enum RequestType
		{
			POST,
			GET,
		}

		public const float TIME_OUT = 30f;

		/// <summary>Runs the request as a coroutine: it ends when res is filled.</summary>
		public IEnumerator Request(string url, Response res, LoadType loadType, RequestType reqType, Dictionary<string, string> sendData)
		{
			res.Clear();
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				res.notConnect = true;
				res.isDone = true;
				yield break;
			}
			using (WWW request = Create(url, reqType, sendData))
			{
				float start = Time.realtimeSinceStartup;
				while (!request.isDone)
				{
					if (Time.realtimeSinceStartup - start > TIME_OUT)
					{
						res.isTimeOut = true;
						res.isDone = true;
						yield break;
					}
					yield return null;
				}
				Fill(request, res);
			}
		}

		/// <summary>Sends a GET and waits for it here, so that res.text is filled when this returns.</summary>
		public void GetRequestSimple(string url, Response res, LoadType loadType)
		{
			res.Clear();
			using (WWW request = new WWW(url))
			{
				var wait = System.Diagnostics.Stopwatch.StartNew();
				while (!request.isDone)
				{
					if (wait.Elapsed.TotalSeconds > TIME_OUT)
					{
						res.isTimeOut = true;
						res.isDone = true;
						return;
					}
					Thread.Sleep(1);
				}
				Fill(request, res);
			}
		}

		private static WWW Create(string url, RequestType reqType, Dictionary<string, string> sendData)
		{
			if (reqType == RequestType.GET)
			{
				return new WWW(url);
			}
			WWWForm form = new WWWForm();
			if (sendData != null)
			{
				foreach (KeyValuePair<string, string> pair in sendData)
				{
					form.AddField(pair.Key, pair.Value ?? string.Empty);
				}
			}
			return new WWW(url, form);
		}

		private static void Fill(WWW request, Response res)
		{
			if (!string.IsNullOrEmpty(request.error))
			{
				res.err = request.error;
			}
			else
			{
				res.text = request.text;
			}
			res.isDone = true;
		}
	}
}
