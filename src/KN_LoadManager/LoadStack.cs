using UnityEngine;
using System.Collections.Generic;
using KN_Loader;

namespace KN_LoadManager{
	/// <summary>
	/// リクエストスタック構造体.
	/// </summary>
	public struct LoadStack{
		/// <summary>
		/// ロードリクエスト先URL.
		/// </summary>
		public string url;
		/// <summary>
		/// 送信データ.
		/// </summary>
		public Dictionary<string, string> sendData;
		/// <summary>
		/// ロードリクエストのタイプ.
		/// </summary>
		public Loader.LoadType loadType;
		/// <summary>
		/// リクエストタイプ.
		/// </summary>
		public Loader.RequestType reqType;
		/// <summary>
		/// リスポンス結果.
		/// </summary>
		public Response res;
		/// <summary>
		/// コールバック有り.メインスレッドで実行されます.
		/// </summary>
		public System.Action callback;

	}
}
