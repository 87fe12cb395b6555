/*
 * Downloads, decrypts, stores and opens Unity asset bundles for the app through a single
 * MonoBehaviour that is kept across scenes. Before the first scene loads, one manager object is
 * created. Init then points it at a server folder and at a storage folder under
 * persistentDataPath, and most storage methods throw until that folder is set. Version downloads
 * compare the server's list of bundle names and CRC values with the local BU_DATA.txt, fetch and
 * decrypt only the bundles that changed, and record each finished one in inter.log so that an
 * interrupted run can resume. Loaders open bundles from storage, pass assets to the loader's
 * callbacks, and may keep bundles in a cache whose oldest queued entries are evicted past
 * queue_Size. While LoadingDataResources is set, loads finish at once or read from Resources
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartBeat;
using QuavoVio;

namespace AssetBundles
{
	public class AssetBundleManager : MonoBehaviour
	{
		public delegate void FunctionCallback (AssetBundle bundle);

		public delegate void ObjectCallback (UnityEngine.Object asset);

		/// <summary>
		/// Caching.expirationDelay is measured in seconds: 150 days × 86,400 s = 12,960,000, which
		/// matches the trailing note. It is applied in Initialize.
		/// </summary>
		private const int cachingExpirationTime = 12960000; // 150 Day  
		/// <summary>
		/// Seconds of real time that a bundle download in _WWWVersionDownload may go without its
		/// progress value changing before it is treated as timed out. The deadline is pushed back
		/// on every frame in which progress moves.
		/// </summary>
		private const float timeOut = 30f;

		/// <summary>
		/// Holds "&lt;folder&gt;/AssetBundles/&lt;platform&gt;/" and is built by SetAssetBundleURL.
		/// It keeps its previous value when that method is given an empty folder URL. Every
		/// download URL is combined onto it.
		/// </summary>
		private string downloadingHostURL = string.Empty;

		[SerializeField]
		private string assetBundleFolderURL = string.Empty;
		/// <summary>
		/// Set by SearchData to persistentDataPath/AssetsData. Every bundle file, BU_DATA.txt and
		/// inter.log is read and written relative to this path.
		/// </summary>
		private string localStoragePath = string.Empty;

		/// <summary>
		/// Open bundles kept for reuse, keyed by the name they were loaded under. Only names also
		/// placed in queue_Cache are subject to eviction by QueueCheck. Entries added without
		/// queueing stay until something unloads them explicitly.
		/// </summary>
		private Dictionary<string, AssetBundle> downloadingBundle_Cache = new Dictionary<string, AssetBundle> ();

		/// <summary>
		/// Cached bundle names in the order they arrived. QueueCheck removes names from the front
		/// while more than queue_Size are held. With a size of 12, the 13th enqueue unloads and
		/// drops the oldest name.
		/// </summary>
		private Queue<string> queue_Cache = new Queue<string> ();
		private int queue_Size = 12;

		private AssetBundleManifest assetBundleManifest;
		/// <summary>
		/// Set to true only by SearchData. Many methods throw when it is false, because
		/// localStoragePath would still be empty.
		/// </summary>
		private bool storageOn = false;

		//AsyncQueue
		private Queue<ChildrenAssetLoader> queue_Async = new Queue<ChildrenAssetLoader> ();
		/// <summary>
		/// True while a QueueStackLoad coroutine is draining queue_Async. LoadAssetAsyncStorage
		/// starts a runner only while it is false, so queued loads run one after another in arrival
		/// order.
		/// </summary>
		private bool queue_Stack = false;

		public string ServerPath {
			get{ return "https://assets.example/assets"; }
		}
		/// <summary>
		/// The per-loader enumerator that QueueStackLoad is currently waiting on. It is kept so
		/// that StopLoadAsyncs can stop it.
		/// </summary>
		private IEnumerator nowAsyncLoader = null;

		/// <summary>
		/// Bundles opened by LoadUsingAssetBundle. They are kept apart from the evicting cache and
		/// are released only in OnDestroy.
		/// </summary>
		private Dictionary<string, AssetBundle> usingBundles = new Dictionary<string, AssetBundle> ();

		/// <summary>
		/// Moves from 0 toward 1 as the scene coroutines copy AsyncOperation.progress each frame.
		/// It is set to exactly 1 once the load has finished.
		/// </summary>
		public float SceneLoadProgress { get; private set; }

		public bool SceneLoadDone { get; private set; }

		public bool QueueStack {
			get{ return queue_Stack; }
		}

		/// <summary>
		/// When true, LoadScene loads scenes by name from the build instead of opening a scene
		/// bundle first.
		/// </summary>
		static bool sceneLocalLoad = false;

		/// <summary>
		/// When true, downloads and bundle loads are skipped. Loaders complete immediately, or get
		/// their assets from Resources through ResourcesLoad.
		/// </summary>
		static bool loadingDataResources = false;

		public static bool LoadingDataResources {
			get {
				return loadingDataResources;
			}
			set {
				loadingDataResources = value;
			}
		}

		public static bool SceneLocalLoad {
			get {
				return sceneLocalLoad;
			}
			set {
				sceneLocalLoad = value;
			}
		}

		static AssetBundleManager instance = null;

		/// <summary>
		/// Finds the component in the scene on first access and caches it. Returns null if no such
		/// component exists.
		/// </summary>
		public static AssetBundleManager Instance {
			get {
				if (instance == null) {
					instance = (AssetBundleManager)FindObjectOfType (typeof(AssetBundleManager));
				}
				return instance;
			}
		}

		/// <summary>
		/// Has an empty body, so every progress message passed to it is discarded.
		/// </summary>
		void _LogPrinting (string message)
		{
		}

		/// <summary>
		/// Runs before the first scene loads and creates the manager's object, so no scene needs to
		/// contain it. It also turns off multi-touch for the whole app.
		/// </summary>
		[RuntimeInitializeOnLoadMethod (RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void RuntimeInitialization ()
		{
			GameObject ins = new GameObject ("AssetBundleManager");
			ins.AddComponent<AssetBundleManager> ();
			// Lock multiple
			Input.multiTouchEnabled = false;
		}

		/// <summary>
		/// If instance is already set and its ID differs from this object's ID, this object is
		/// destroyed. Otherwise the object survives scene loads, is made non-editable in the
		/// Inspector and is initialised.
		/// </summary>
		private void Awake ()
		{
			if (instance != null) {
				if (instance.GetInstanceID () != gameObject.GetInstanceID ()) {
					Destroy (this.gameObject);
					return;
				}
			}
			DontDestroyOnLoad (this.gameObject);
			this.gameObject.hideFlags = HideFlags.NotEditable;
			this.Initialize ();
		}

		/// <summary>
		/// Unloads every cached bundle together with the objects loaded from it, then does the same
		/// for each bundle in usingBundles.
		/// </summary>
		private void OnDestroy ()
		{
			this.UnloadAllAssetBundle (true);
			foreach (KeyValuePair<string, AssetBundle> data in usingBundles) {
				if (data.Value != null) {
					data.Value.Unload (true);
				}
			}
			usingBundles.Clear ();
		}

		/// <summary>
		/// Sets the cache lifetime and calls SetAssetBundleURL with an empty string, which only
		/// logs a warning and leaves the host URL unset. The real URL is supplied later by Init.
		/// </summary>
		void Initialize ()
		{
			Caching.expirationDelay = cachingExpirationTime;

			this.SetAssetBundleURL (string.Empty);

			this.gameObject.AddComponent<SmartBeatBehaviour> ();
		}

		/// <summary>
		/// Must run before any storage method is used. It fetches the "assets" URL from the API
		/// manager, builds the host URL from it, and then calls SearchData to create the storage
		/// folder and turn storageOn on.
		/// </summary>
		public void Init ()
		{
			if (LoadingDataResources) {
				Debug.Log ("Loading Data Resouces!!");
			}

			SetAssetBundleURL (QuavoVio.APIManager.Instance.GetAWSURL ("assets"));
			SearchData ();
		}

		/// <summary>
		/// Example: a url U on platform P gives the host "U/AssetBundles/P/". An empty url returns
		/// early and leaves downloadingHostURL as it was.
		/// </summary>
		public void SetAssetBundleURL (string url)
		{
			assetBundleFolderURL = url;
			string platform = Utility.GetPlatformName ();
			Debug.Log ("Bundle Simulation Type : " + platform);

			if (assetBundleFolderURL.Length == 0) {
				Debug.LogWarning ("Asset Bundle Server URL not found !!");
				return;
			} else {
				downloadingHostURL = assetBundleFolderURL + "/AssetBundles/" + platform + "/";
				Debug.Log ("Conect Server... " + this.downloadingHostURL);
			}
		}

		public void LoadUsingAssetBundle (string bundleName)
		{
			StartCoroutine (this._LoadUsingAssetBundle (bundleName));
		}

		/// <summary>
		/// Opens a bundle from storage once and keeps it in usingBundles. A name that is already
		/// present is skipped, and a missing file only logs a warning. A file that fails to open
		/// throws inside the coroutine, and so does calling before storage is set up.
		/// </summary>
		IEnumerator _LoadUsingAssetBundle (string bundleName)
		{
			Debug.Log ("Using Load " + bundleName);

			if (LoadingDataResources) {
				yield break;
			}

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			if (usingBundles.ContainsKey (bundleName)) {
				yield break;
			}

			string filepath = Utility.Combine (this.localStoragePath, bundleName);
			if (File.Exists (filepath)) {
				AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync (filepath);
				yield return bundle;

				if (bundle.assetBundle == null) {
					throw new Exception ("Not found bundle data or Corrupt files");
				}
				usingBundles.Add (bundleName, bundle.assetBundle);
			} else {
				Debug.LogWarning ("Not found bundle file " + bundleName);
			}
		}

		/// <summary>
		/// Passing true also destroys objects already loaded from the bundle, while the default
		/// false keeps them. The name stays in queue_Cache; QueueCheck later finds it missing from
		/// the cache and simply drops it.
		/// </summary>
		public void UnloadAssetBundle (string assetBundleName, bool loadUnload = false)
		{
			if (this.downloadingBundle_Cache.ContainsKey (assetBundleName)) {
				this.downloadingBundle_Cache [assetBundleName].Unload (loadUnload);
				this.downloadingBundle_Cache.Remove (assetBundleName);
			}
		}

		/// <summary>
		/// Besides unloading and clearing the cache, this empties queue_Async, resets queue_Stack
		/// and stops every coroutine on this component, which includes downloads and scene loads in
		/// progress.
		/// </summary>
		public void UnloadAllAssetBundle (bool loadAsset = false)
		{
			foreach (KeyValuePair<string, AssetBundle> data in downloadingBundle_Cache) {
				if (data.Value != null) {
					data.Value.Unload (loadAsset);
				}
			}
			this.queue_Stack = false;
			this.queue_Async.Clear ();
			this.downloadingBundle_Cache.Clear ();
			this.queue_Cache.Clear ();
			StopAllCoroutines ();
		}

		/// <summary>
		/// Stops the current loader and clears queue_Cache while leaving queue_Async as it is.
		/// Resetting queue_Stack lets the next LoadAssetAsyncStorage call start a fresh runner.
		/// </summary>
		public void StopLoadAsyncs ()
		{
			if (nowAsyncLoader != null) {
				StopCoroutine (nowAsyncLoader);
			}
			queue_Cache.Clear ();
			nowAsyncLoader = null;
			queue_Stack = false;
		}

		/// <summary>
		/// Looks only in the cache and never touches disk. Returns null when the bundle is not
		/// cached.
		/// </summary>
		public UnityEngine.Object LoadAsset (string assetBundleName, string assetName)
		{
			if (downloadingBundle_Cache.ContainsKey (assetBundleName)) {
				return (downloadingBundle_Cache [assetBundleName].LoadAsset (assetName));
			}
			return null;
		}

		public Sprite LoadSprite (string bundleName, string assetName)
		{
			if (downloadingBundle_Cache.ContainsKey (bundleName)) {
				return (downloadingBundle_Cache [bundleName].LoadAsset<Sprite> (string.Format ("{0}", assetName)));
			}
			return null;
		}

		/// <summary>
		/// Frees unused assets and forces a garbage collection before starting the load.
		/// SceneLocalLoad decides between a plain build-scene load and the bundle path.
		/// </summary>
		public void LoadScene (string assetBundleName, string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Resources.UnloadUnusedAssets ();
			GC.Collect ();
			if (SceneLocalLoad) {
				StartCoroutine (_LocalSceneLoad (sceneName, mode));
			} else {
				StartCoroutine (LoadSceneOnes (assetBundleName, sceneName, mode));
			}
		}

		/// <summary>
		/// Waits one frame after starting the operation, then copies its progress each frame until
		/// it is done.
		/// </summary>
		public IEnumerator _LocalSceneLoad (string sceneName, LoadSceneMode mode)
		{
			SceneLoadProgress = 0.0f;
			SceneLoadDone = false;
			AsyncOperation operation = SceneManager.LoadSceneAsync (sceneName, mode);

			yield return null;

			while (!operation.isDone) {
				SceneLoadProgress = operation.progress;
				yield return null;
			}
			SceneLoadDone = true;
			SceneLoadProgress = 1.0f;
		}

		/// <summary>
		/// A scene named "main" is always loaded straight from the build. Any other scene first has
		/// its bundle opened from storage, so that the scene becomes loadable by name. For example,
		/// "Stage One" is read from the file "stage_one". The bundle is unloaded with false one
		/// second after the scene finishes, so the objects in the loaded scene stay intact. Throws
		/// if storage is not set up.
		/// </summary>
		public IEnumerator LoadSceneOnes (string assetBundleName, string sceneName, LoadSceneMode mode)
		{
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			this.SceneLoadProgress = 0.0f;
			this.SceneLoadDone = false;

			Debug.Log ("Loading scene ... " + sceneName);

			string url = this.downloadingHostURL + assetBundleName.ToLower ();

			if (sceneName == "main") {
				AsyncOperation ope = SceneManager.LoadSceneAsync (sceneName, mode);
				while (!ope.isDone) {
					SceneLoadProgress = ope.progress;
					yield return null;
				}
				SceneLoadProgress = 1.0f;
				SceneLoadDone = true;
			} else {
				assetBundleName = assetBundleName.ToLower ().Replace (" ", "_");
				string filepath = Utility.Combine (this.localStoragePath, assetBundleName);

				AssetBundleCreateRequest sceneData = AssetBundle.LoadFromFileAsync (filepath);
				yield return sceneData;

				AssetBundle bundle = sceneData.assetBundle;
				AsyncOperation asyncScene = SceneManager.LoadSceneAsync (sceneName, mode);
				while (!asyncScene.isDone) {
					SceneLoadProgress = asyncScene.progress;
					yield return null;
				}

				SceneLoadProgress = 1.0f;
				SceneLoadDone = true;

				yield return new WaitForSeconds (1.0f);
				if (bundle != null) {
					bundle.Unload (false);
				}
			}
		}

		/// <summary>
		/// Same as UnloadAllAssetBundle(true), followed by releasing unused assets and a forced
		/// garbage collection.
		/// </summary>
		public void ALLCleanCache ()
		{
			UnloadAllAssetBundle (true);
			Resources.UnloadUnusedAssets ();
			System.GC.Collect ();
		}

		/// <summary>
		/// Destroys every cached bundle and its loaded objects. Unlike UnloadAllAssetBundle, it
		/// leaves coroutines and queue_Async untouched.
		/// </summary>
		public void CleanCache ()
		{
			foreach (KeyValuePair<string, AssetBundle> data in downloadingBundle_Cache) {
				if (data.Value != null) {
					data.Value.Unload (true);
				}
			}
			this.downloadingBundle_Cache.Clear ();
			this.queue_Cache.Clear ();
			Resources.UnloadUnusedAssets ();
			System.GC.Collect ();
		}

		/// <summary>
		/// Behaves like UnloadAssetBundle, except that by default it also destroys objects already
		/// loaded from the bundle.
		/// </summary>
		public void CleanChcheBundle (string bundleName, bool loadAsset = true)
		{
			if (this.downloadingBundle_Cache.ContainsKey (bundleName)) {
				this.downloadingBundle_Cache [bundleName].Unload (loadAsset);
				this.downloadingBundle_Cache.Remove (bundleName);
			}
		}

		/// <summary>
		/// Can be called repeatedly: each missing folder is created, and the storage path and flag
		/// are set again.
		/// </summary>
		public void SearchData ()
		{
			string contentPath = Application.persistentDataPath;
			if (Directory.Exists (contentPath) == false) {
				Directory.CreateDirectory (contentPath);
			}
			contentPath = Utility.Combine (contentPath, "AssetsData");
			if (Directory.Exists (contentPath) == false) {
				Directory.CreateDirectory (contentPath);
			}
			this.localStoragePath = contentPath;
			Debug.Log ("local StoragePath " + this.localStoragePath);
			this.storageOn = true;
		}

		// Storage ローカルストレージダウンロード
		public void WWWDownloadOnStorage (StorageLoader loader)
		{
			StopCoroutine ("_WWWDownloadOnStorage");
			StartCoroutine (_WWWDownloadOnStorage (loader));
		}

		/// <summary>
		/// Treats a file that already exists in storage as finished, without checking versions.
		/// Otherwise it downloads name + AesCreate.packingExtension, decrypts its payload and
		/// writes the result under the bundle name. Progress goes 0–0.5 during the download, 0.6
		/// before decryption, 0.75 after it and 1 once written. On a network or decryption error,
		/// the callback is invoked and then the coroutine throws.
		/// </summary>
		public IEnumerator _WWWDownloadOnStorage (StorageLoader loader)
		{
			if (LoadingDataResources) {
				loader.downloadProgress = 1f;
				if (loader.LoadCompCallback != null) {
					loader.LoadCompCallback ();
				}
				yield break;
			}

			loader.downloadProgress = 0f;
			// Lower-cases the name before the storage check. It is normalised again below with
			// spaces turned into underscores, so "My Pack" becomes "my_pack".
			loader.bundleName = loader.bundleName.ToLower ();
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			yield return null;

			loader.bundleName = loader.bundleName.ToLower ().Replace (" ", "_");
			string filepath = Utility.Combine (localStoragePath, loader.bundleName);

			// ファイルが存在するか
			if (File.Exists (filepath)) {
				_LogPrinting ("Load on Storage " + loader.bundleName);
				loader.downloadProgress = 1f;
				yield return null;
				if (loader.LoadCompCallback != null) {
					loader.LoadCompCallback ();
				}
				yield break;
			}

			string downloadURL = Utility.Combine (this.downloadingHostURL, loader.bundleName + AesCreate.packingExtension);

			using (WWW www = new WWW (downloadURL)) {
				_LogPrinting ("Download WWW" + loader.bundleName);

				while (!www.isDone) {
					loader.downloadProgress = www.progress * 0.5f;
					yield return null;
				}

				if (www.error != null) {
					if (loader.LoadCompCallback != null) {
						loader.LoadCompCallback ();
					}
					throw new Exception ("WWW Class Exception Error " + www.error);
				}

				// The downloaded bundle wraps the encrypted data as a TextAsset named after the
				// bundle. If that asset is missing, the wrapper is unloaded and the callback runs
				// without anything being written.
				AssetBundleRequest operation = www.assetBundle.LoadAssetAsync (loader.bundleName, typeof(TextAsset));
				yield return operation;
				if (operation.asset == null) {
					_LogPrinting ("TextAsset Load Error " + loader.bundleName);
					www.assetBundle.Unload (true);
					if (loader.LoadCompCallback != null) {
						loader.LoadCompCallback ();
					}
					yield break;
				}

				TextAsset dec = (TextAsset)operation.asset;
				AesCreate aes = new AesCreate ();

				loader.downloadProgress = 0.6f;
				_LogPrinting ("Aes Start " + loader.bundleName);
				yield return null;

				byte[] decryptData = aes.Decrypt (dec.bytes);

				if (decryptData == null) {
					www.assetBundle.Unload (true);
					if (loader.LoadCompCallback != null) {
						loader.LoadCompCallback ();
					}
					throw new Exception ("Decrypt Exception Error");
				}

				dec = null;
				// The wrapper bundle is released before the write, so only the decrypted bytes
				// remain in memory.
				www.assetBundle.Unload (true);
				loader.downloadProgress = 0.75f;
				_LogPrinting ("Aes Comp " + loader.bundleName);
				yield return null;
				File.WriteAllBytes (filepath, decryptData);

				decryptData = null;
				loader.downloadProgress = 1f;
				yield return null;
			}

			Resources.UnloadUnusedAssets ();
			System.GC.Collect ();

			if (loader.LoadCompCallback != null) {
				loader.LoadCompCallback ();
			}
		}

		// master Version
		public void WWWMasterVersionCheck (Action<int> callback)
		{
			StopCoroutine ("_WWWMasterVersionCheck");
			StartCoroutine (this._WWWMasterVersionCheck (callback));
		}

		/// <summary>
		/// Reads masterVersion.txt and takes the second comma-separated field as the version, so
		/// the text "master,37" yields 37. On a network error the callback is not invoked here; it
		/// is handed to the error dialog instead. With LoadingDataResources set but no callback,
		/// the network path still runs.
		/// </summary>
		public IEnumerator _WWWMasterVersionCheck (Action<int> callback = null)
		{
			if (LoadingDataResources && callback != null) {
				callback (0);
				yield break;
			}

			if (storageOn == false) {
				SearchData ();
			}

			WWW version = new WWW (Utility.Combine (downloadingHostURL, "masterVersion.txt"));
			yield return version;

			if (version.error != null) {
				Debug.LogError (version.error);
				version.Dispose ();
				ErrorDialogCallbackList.VersionCheckConnectErrorDialog (callback);
				yield break;
			}

			string[] v = version.text.Split (new char[] { ',' }, Utility.splitOption);
			// int.Parse throws when the text has fewer than two fields or the second field is not
			// a number.
			int masterVersion = int.Parse (v [1]);
			version.Dispose ();

			if (callback != null) {
				callback (masterVersion);
			}
		}

		//AutoServerで確かめてバージョン取得
		public void WWWVersionDownload (StorageVersionLoader loader)
		{
			// Uses the defaults, so the server version is read from masterVersion.txt.
			StopCoroutine ("_WWWVersionDownload");
			StartCoroutine (this._WWWVersionDownload (loader));
		}

		//serverVersionを指定して指定したがった数値で確かめ
		public void WWWVersionDownload (StorageVersionLoader loader, bool autoServer, uint serverVersion)
		{
			// Passes the flags on unchanged; the error dialogs receive the same values so they can
			// retry with them.
			StopCoroutine ("_WWWVersionDownload");
			StartCoroutine (this._WWWVersionDownload (loader, autoServer, serverVersion));
		}

		//serverVersionを指定してバージョン取得
		public void WWWVersionDownload (StorageVersionLoader loader, uint version)
		{
			// Unlike the other overloads, this one does not stop a running version download first.
			StartCoroutine (this._WWWVersionDownload (loader, false, version));
		}


		/// <summary>
		/// Updates storage to a server version. It reads the local pack, gets the target version,
		/// lists the bundles whose CRC differs, removes those already in inter.log, downloads and
		/// decrypts the rest one by one, and finally rewrites BU_DATA.txt. Each failure shows a
		/// dialog and ends the coroutine without calling LoadCompCallback.
		/// </summary>
		public IEnumerator _WWWVersionDownload (StorageVersionLoader loader, bool autoServer = true, uint serverVersion = 0)
		{
			loader.downloadProgress = 0;
			loader.newBundleVersion = 0;

			if (LoadingDataResources) {
				loader.downloadProgress = 1f;
				if (loader.LoadCompCallback != null) {
					loader.LoadCompCallback ();
				}
				yield break;
			}

			// When offline, the same arguments are passed to the dialog so that a retry repeats
			// the identical request.
			if (!Utility.GetNetworkCondition ()) {
				Debug.LogError ("Network Offline!!");
				ErrorDialogCallbackList.DownloadErrorDialog (loader, autoServer, serverVersion);
				yield break;
			}

			if (storageOn == false) {
				SearchData ();
			}

			yield return null;
			//ローカルバージョン情報取得

			GetLocalStoragePack (loader);

			// The local pack has been loaded by now, so any bundlePack comparisons below use the
			// stored CRC values.
			loader.condition = StorageVersionLoader.Condition.VersionCheck;

			// With autoServer set, the version comes from masterVersion.txt; otherwise the
			// serverVersion argument is used as given.
			if (autoServer) {
				WWW version = new WWW (Utility.Combine (downloadingHostURL, "masterVersion.txt"));
				yield return version;

				if (version.error != null) {
					Debug.LogError (version.error);
					ErrorDialogCallbackList.MessageDialog (1, string.Empty);
					yield break;
				}

				string[] v = version.text.Split (new char[] { ',' }, Utility.splitOption);
				serverVersion = uint.Parse (v [1]);
				version.Dispose ();
			}

			//アペンド判定
			bool appedStream = false;

			//サーバーバージョン情報を参照
			loader.newBundleVersion = serverVersion;
			loader.newBundlePack.Clear ();

			// The pack list lives in a folder named after the version:
			// "<host>/<version>/versionPack.txt".
			WWW versionData = new WWW (Utility.Combine (downloadingHostURL, serverVersion.ToString (), "versionPack.txt"));
			yield return versionData;

			if (versionData.error != null) {
				Debug.LogError (versionData.error);
				ErrorDialogCallbackList.MessageDialog (1, string.Empty);
				yield break;
			}

			string strWWW = versionData.text;
			versionData.Dispose ();

			yield return null;

			List<string> newDownloadBundleName = new List<string> ();
			string[] lines = strWWW.Split (new char[] { '\r', '\n' }, Utility.splitOption);
			int lineLength = lines.Length;
			// Each line is "name,crc". Example: with the local pack holding ui→100 and a server
			// list of "ui,100" and "map,7", ui is skipped and map is queued. Every server line
			// goes into newBundlePack whatever its CRC, and a duplicate name makes Dictionary.Add
			// throw.
			for (int i = 0; i < lineLength; i++) {
				string[] readStr = lines [i].Split (new char[] { ',' }, Utility.splitOption);
				uint crc = uint.Parse (readStr [1]);

				loader.newBundlePack.Add (readStr [0], crc);

				if (loader.bundlePack.ContainsKey (readStr [0])) {
					if (loader.bundlePack [readStr [0]] == crc)
						continue;
				}

				newDownloadBundleName.Add (readStr [0]);
			}

			yield return null;

			//内部ログ読み込み
			strWWW = Utility.Combine (localStoragePath, "inter.log");
			Debug.Log (strWWW);
			// inter.log lists bundles that an earlier interrupted run already finished, and those
			// names are removed here so they are not downloaded again. Once the log exists, later
			// writes append to it instead of overwriting it.
			if (File.Exists (strWWW)) {
				using (StreamReader logReader = new StreamReader (strWWW)) {
					lines = logReader.ReadToEnd ().Split (new char[] { '\r', '\n' }, Utility.splitOption);
				}

				lineLength = lines.Length;
				for (int i = 0; i < lineLength; i++) {
					if (newDownloadBundleName.Contains (lines [i])) {
						newDownloadBundleName.Remove (lines [i]);
					}
				}

				appedStream = true;
			}

			//作業量取得
			int dlCountMax = loader.dowaloadMax = newDownloadBundleName.Count;
			int dlCountNow = loader.downloadNow = 0;

			System.GC.Collect ();

			// With nothing to fetch, progress is set to full here. Condition is still moved to
			// Download below and ends at Done after BU_DATA.txt is rewritten.
			if (dlCountMax == 0) {
				loader.downloadProgress = 1f;
				loader.condition = StorageVersionLoader.Condition.Done;
			}

			yield return null;


			//ダウンロード開始
			loader.condition = StorageVersionLoader.Condition.Download;

			// A single AesCreate is reused to decrypt every bundle in this run.
			AesCreate create = new AesCreate ();

			float endTime = 0f;

			// Each bundle comes from "<host>/<version>/<name>", is decrypted, and is written to
			// storage under the same name.
			while (dlCountNow < dlCountMax) {
				loader.listProgress = 0f;
				yield return null;

				string assetPath = Utility.Combine (downloadingHostURL, serverVersion.ToString (), newDownloadBundleName [dlCountNow]);
				using (WWW www = new WWW (assetPath)) {
					_LogPrinting ("Download WWW" + newDownloadBundleName [dlCountNow]);

					endTime = Time.realtimeSinceStartup + timeOut;

					while (!www.isDone) {
						float progress = www.progress * 0.5f;
						if (loader.listProgress != progress) {
							endTime = Time.realtimeSinceStartup + timeOut;
						} else {
							if (endTime < Time.realtimeSinceStartup) {
								Debug.LogWarning ("Bundle Download Time Out!!");
								ErrorDialogCallbackList.DownloadErrorDialog (loader, autoServer, serverVersion);
								yield break;
							}
						}
						loader.listProgress = progress;
						yield return null;
					}

					if (www.error != null) {
						Debug.LogError (www.error);
						ErrorDialogCallbackList.DownloadErrorDialog (loader, autoServer, serverVersion);
						yield break;
					}

					// A null result stops the run before the file or the journal is written, so
					// this bundle is fetched again next time.
					byte[] decryptData = create.Decrypt (www.bytes);
					if (decryptData == null) {
						ErrorDialogCallbackList.MessageDialog (0, string.Empty);
						yield break;
					}

					loader.listProgress = 0.75f;

					File.WriteAllBytes (Utility.Combine (localStoragePath, newDownloadBundleName [dlCountNow]), decryptData);

					//書き込み完了後メモリー消去
					decryptData = null;

					loader.listProgress = 1f;
				}

				//ローカルログに記載
				StreamWriter logWriter = new StreamWriter (strWWW, appedStream);
				logWriter.WriteLine (newDownloadBundleName [dlCountNow]);
				logWriter.Flush ();
				logWriter.Dispose ();
				appedStream = true;
				dlCountNow++;
				loader.downloadNow = dlCountNow;
				// Starts from 0, which was set at entry. With four bundles it goes 0.25, 0.5,
				// 0.75, 1.
				loader.downloadProgress += 1f / dlCountMax;

				yield return null;
				System.GC.Collect ();
				yield return null;
			}

			//バージョン更新
			StreamWriter streamWriter = new StreamWriter (Utility.Combine (localStoragePath, "BU_DATA.txt"), false);

			// The first line is "BundleVersion,<n>", followed by one "name,crc" line per server
			// entry, in the format GetLocalStoragePack parses. It is written only after every
			// download succeeds, so an interrupted run keeps the old pack and relies on inter.log.
			streamWriter.WriteLine ("BundleVersion," + loader.newBundleVersion.ToString ());

			foreach (KeyValuePair<string, uint> item in loader.newBundlePack) {
				streamWriter.WriteLine (item.Key + "," + item.Value.ToString ());
			}
			streamWriter.Flush ();
			streamWriter.Close ();

			// The journal is removed once BU_DATA.txt records the new state, so the next update
			// starts clean.
			if (File.Exists (strWWW)) {
				File.Delete (strWWW);
			}

			loader.downloadProgress = 1f;
			loader.condition = StorageVersionLoader.Condition.Done;

			yield return null;

			//更新完了
			if (loader.LoadCompCallback != null) {
				loader.LoadCompCallback ();
			}
		}

		//ローカルバージョンデータ参照
		private void GetLocalStoragePack (StorageVersionLoader loader)
		{
			// Resets the loader first, so a missing BU_DATA.txt gives version 0 and an empty pack,
			// and every server bundle then counts as new. A "BundleVersion,n" line sets the
			// version; any other line is added as a name and CRC, and a duplicate name makes Add
			// throw.
			loader.bundlePack.Clear ();
			loader.bundleVersion = 0;
			string BU_DATApath = Utility.Combine (localStoragePath, "BU_DATA.txt");
			//バージョン情報
			if (File.Exists (BU_DATApath)) {
				StreamReader reader = new StreamReader (BU_DATApath);
				string strWWW = reader.ReadToEnd ();
				reader.Close ();

				string[] lines = strWWW.Split (new char[] { '\r', '\n' }, Utility.splitOption);
				int lineLength = lines.Length;
				for (int i = 0; i < lineLength; i++) {
					string[] readStr = lines [i].Split (new char[] { ',' }, Utility.splitOption);

					if (readStr [0] == "BundleVersion") {
						loader.bundleVersion = uint.Parse (readStr [1]);
					} else {
						loader.bundlePack.Add (readStr [0], uint.Parse (readStr [1]));
					}
				}
			}
		}

		// Storage
		public void DeleteAssetBundleOnStorage (StorageLoader loader)
		{
			// Destroys any cached copy and its loaded objects before deleting the file. The
			// callback runs even when the file was not found.
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}
			if (downloadingBundle_Cache.ContainsKey (loader.bundleName)) {
				downloadingBundle_Cache [loader.bundleName].Unload (true);
				downloadingBundle_Cache.Remove (loader.bundleName);
			}

			string filepath = Utility.Combine (localStoragePath, loader.bundleName);

			if (File.Exists (filepath)) {
				File.Delete (filepath);
			} else {
				Debug.LogError ("File Not Found!! " + loader.bundleName);
			}

			if (loader.LoadCompCallback != null) {
				loader.LoadCompCallback ();
			}
		}

		//指定Bundle Folder情報削除
		public void DeleteAssetBundleOnStorageFolder (StorageLoader loader)
		{
			StartCoroutine (this._DeleteAssetBundleOnStorageFolder (loader));
		}

		/// <summary>
		/// Treats bundleName as a subfolder of storage and deletes its top-level files one per
		/// frame. For each file, the cache entry named after the file without its extension is
		/// unloaded first. Progress is now/length, so three files give 0.33, 0.67, 1. An empty
		/// folder only warns, and the callback is never invoked.
		/// </summary>
		public IEnumerator _DeleteAssetBundleOnStorageFolder (StorageLoader loader)
		{
			loader.downloadProgress = 0f;
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			string filePath = Utility.Combine (localStoragePath, loader.bundleName);
			string[] fd = System.IO.Directory.GetFiles (filePath, "*", SearchOption.TopDirectoryOnly);

			int length = fd.Length;

			if (length < 1) {
				Debug.LogWarning ("Not File Data!");
				yield break;
			} else {
				_LogPrinting ("Check file Count " + length);
			}

			yield return null;

			int now = 0;
			while (now < length) {
				string name = System.IO.Path.GetFileNameWithoutExtension (fd [now]);
				if (downloadingBundle_Cache.ContainsKey (name)) {
					downloadingBundle_Cache [name].Unload (true);
					downloadingBundle_Cache.Remove (name);
				}

				File.Delete (fd [now]);

				now++;

				loader.downloadProgress = (float)now / (float)length;

				yield return null;
			}

			yield return null;

			if (loader.LoadCompCallback != null) {
				loader.LoadCompCallback ();
			}
		}

		// Storage内部ストレージフォルダ削除
		public void DeleteStorageFolder ()
		{
			// Deletes the whole storage tree, but storageOn stays true and the folder is not
			// recreated until SearchData runs again.
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}
			if (Directory.Exists (localStoragePath)) {
				Directory.Delete (localStoragePath, true);
			}
		}

		/// <summary>
		/// Does not require storageOn, because it rebuilds the path itself. Only top-level files
		/// are removed; subfolders and their contents remain.
		/// </summary>
		public void AllAssetDataDelete ()
		{
			string localPath = Utility.Combine (Application.persistentDataPath, "AssetsData");	
			if (Directory.Exists (localPath)) {
				string[] fd = Directory.GetFiles (localPath, "*", SearchOption.TopDirectoryOnly);
				int length = fd.Length;
				if (length < 1) {
					return;
				}
				for (int i = 0; i < length; i++) {
					File.Delete (fd [i]);
				}
				Debug.Log ("Delete Files Count " + length);
			}
		}



		// Storage層状態チェック
		public bool CheckAssetBundleOnStorage (StorageLoader loader)
		{
			// Reports only whether the file exists; nothing is opened or validated. Throws before
			// storage is set up.
			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			string path = Utility.Combine (localStoragePath, loader.bundleName);
			if (File.Exists (path)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 非同期アセットローダー
		/// </summary>
		public void LoadAssetAsyncStorage (ChildrenAssetLoader loader)
		{
			// Enqueues the loader and starts a runner only if none is active, so calls made during
			// a run simply join the queue.
			this.queue_Async.Enqueue (loader);
			if (!queue_Stack && 0 < queue_Async.Count) {
				queue_Stack = true;
				StartCoroutine (QueueStackLoad ());
			}
		}

		/// <summary>
		/// Runs each queued loader to completion, with an extra frame between loaders, until the
		/// queue is empty, then clears the running flag.
		/// </summary>
		private IEnumerator QueueStackLoad ()
		{
			while (0 < queue_Async.Count) {
				ChildrenAssetLoader loader = this.queue_Async.Dequeue ();
				nowAsyncLoader = _LoadAssetAsyncStorage (loader);
				yield return nowAsyncLoader;
				yield return null;
			}
			nowAsyncLoader = null;
			queue_Stack = false;
		}

		/// <summary>
		/// parentName is mapped through Utility.GetFolderParentPath before cache and file lookups.
		/// On a cache hit the callbacks run one frame later, and a null entry is removed and
		/// reloaded. After a fresh load the callbacks run before caching. With caching off, the
		/// bundle is unloaded with false, so assets the callbacks took stay valid. A missing file
		/// only logs, and the callbacks never run.
		/// </summary>
		public IEnumerator _LoadAssetAsyncStorage (ChildrenAssetLoader loader)
		{
			loader.downloadProgress = 0f;
			loader.loadCondition = ChildrenAssetLoader.LoadCondition.Ready;

			if (LoadingDataResources) {
				loader.loadCondition = ChildrenAssetLoader.LoadCondition.Done;
				ResourcesLoad (loader);
				yield break;
			}

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			yield return null;

			//キャッシュ内に存在するか
			string parentName = Utility.GetFolderParentPath (loader.parentName);

			if (downloadingBundle_Cache.ContainsKey (parentName)) {
				if (downloadingBundle_Cache [parentName] != null) {
					loader.downloadProgress = 1f;

					yield return null;

					loader.loadCondition = ChildrenAssetLoader.LoadCondition.Done;

					LoadComplateCallback (loader, downloadingBundle_Cache [parentName]);
					yield break;
				} else {
					downloadingBundle_Cache.Remove (parentName);
				}
			}

			//キャッシュになければ展開
			string filepath = Utility.Combine (this.localStoragePath, parentName);
			//ファイルが存在するか
			if (File.Exists (filepath)) {
				AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync (filepath);
				loader.loadCondition = ChildrenAssetLoader.LoadCondition.Create;
				while (!bundle.isDone) {
					loader.downloadProgress = bundle.progress;
					yield return null;
				}
				if (bundle.assetBundle == null) {
					throw new Exception ("Not found bundle data or Corrupt files");
				}

				loader.loadCondition = ChildrenAssetLoader.LoadCondition.Done;
				AssetBundle cash = bundle.assetBundle;
				LoadComplateCallback (loader, cash);
				if (cash != null) {
					if (loader.caching == true) {
						downloadingBundle_Cache.Add (parentName, cash);
						if (!queue_Cache.Contains (parentName)) {
							queue_Cache.Enqueue (parentName);
						}
					} else {
						bundle.assetBundle.Unload (false);
					}

					QueueCheck ();
				}
			} else {
				Debug.LogError ("Not Found Storage Data " + parentName);
			}
		}

		/// <summary>
		/// 読み込み関数
		/// </summary>
		public void LoadAssetStorage (ChildrenAssetLoader loader)
		{
			_LoadAssetStorage (loader);
		}

		/// <summary>
		/// Synchronous version of the parent-bundle load. When the file is missing it falls back to
		/// Resources. When the file cannot be opened it sets NotFoundPath and runs no callbacks.
		/// LoadingDataResources is checked before the storage check, so Resources loads work even
		/// before Init.
		/// </summary>
		public void _LoadAssetStorage (ChildrenAssetLoader loader)
		{
			loader.downloadProgress = 0f;
			loader.loadCondition = ChildrenAssetLoader.LoadCondition.Ready;

			if (LoadingDataResources) {
				ResourcesLoad (loader);
				return;
			}

			string parentName = Utility.GetFolderParentPath (loader.parentName);

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			//キャッシュ内に存在するか
			if (downloadingBundle_Cache.ContainsKey (parentName)) {
				if (downloadingBundle_Cache [parentName] != null) {
					loader.downloadProgress = 1f;
					LoadComplateCallback (loader, downloadingBundle_Cache [parentName]);
					return;
				} else {
					downloadingBundle_Cache.Remove (parentName);
				}

			}

			//キャッシュになければ展開
			string filepath = Utility.Combine (localStoragePath, parentName);
			//ファイルが存在するか
			if (File.Exists (filepath)) {
				loader.loadCondition = ChildrenAssetLoader.LoadCondition.Create;
				AssetBundle cash = AssetBundle.LoadFromFile (filepath);
				if (cash == null) {
					Debug.LogError ("Failed to create " + parentName + " The status of Bundle may not be update");
					loader.loadCondition = ChildrenAssetLoader.LoadCondition.NotFoundPath;
					return;
				}
				loader.loadCondition = ChildrenAssetLoader.LoadCondition.Done;
				LoadComplateCallback (loader, cash);

				if (cash != null) {
					if (loader.caching == true) {
						downloadingBundle_Cache.Add (parentName, cash);
						if (!queue_Cache.Contains (parentName)) {
							queue_Cache.Enqueue (parentName);
						}
					} else {
						cash.Unload (false);
					}

					QueueCheck ();
				}
			} else {
				Debug.LogError ("Not File Data!! " + parentName);
				ResourcesLoad (loader);
				return;
			}
		}

		public void LoadAssetAsyncChildrenStorageFunc (ChildrenAssetLoader loader)
		{
			StartCoroutine (LoadAssetAsyncChildrenStorage (loader));
		}

		/// <summary>
		/// Keys the cache by childrenName and reads the file at storage/parent/child. Unlike parent
		/// loads, it enqueues without a duplicate check, and a missing file falls back to
		/// Resources.
		/// </summary>
		public IEnumerator LoadAssetAsyncChildrenStorage (ChildrenAssetLoader loader)
		{
			loader.downloadProgress = 0f;

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			yield return null;

			//キャッシュ内に存在するか
			if (downloadingBundle_Cache.ContainsKey (loader.childrenName)) {
				_LogPrinting ("Load on cache " + loader.parentName + " : " + loader.childrenName);
				loader.downloadProgress = 1f;
				yield return null;
				LoadComplateCallback (loader, downloadingBundle_Cache [loader.childrenName]);
				yield break;
			}

			//キャッシュになければ展開
			string filepath = Utility.Combine (localStoragePath, loader.parentName, loader.childrenName);
			//ファイルが存在するか
			if (File.Exists (filepath)) {
				_LogPrinting ("Load on Storage " + loader.parentName + " : " + loader.childrenName);
				AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync (filepath);
				while (!bundle.isDone) {
					loader.downloadProgress = bundle.progress;
					yield return null;
				}

				if (bundle.assetBundle == null) {
					throw new Exception ("Not found bundle data or Corrupt files");
				}
				LoadComplateCallback (loader, bundle.assetBundle);
				if (loader.caching == true) {
					downloadingBundle_Cache.Add (loader.childrenName, bundle.assetBundle);
					queue_Cache.Enqueue (loader.childrenName);
				} else {
					bundle.assetBundle.Unload (false);
				}

				QueueCheck ();
			} else {
				Debug.LogWarning ("Not File Data!! " + loader.parentName);
				ResourcesLoad (loader);
			}

		}

		public void LoadAssetChildrenStorageFunc (ChildrenAssetLoader loader)
		{
			LoadAssetChildrenStorage (loader);
		}

		/// <summary>
		/// Synchronous child load. A missing file does nothing at all: no fallback and no callback.
		/// </summary>
		public void LoadAssetChildrenStorage (ChildrenAssetLoader loader)
		{
			loader.downloadProgress = 0f;

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			//キャッシュ内に存在するか
			if (downloadingBundle_Cache.ContainsKey (loader.childrenName)) {
				_LogPrinting ("Load on cache " + loader.childrenName);
				loader.downloadProgress = 1f;
				LoadComplateCallback (loader, downloadingBundle_Cache [loader.childrenName]);
				return;
			}

			//キャッシュになければ展開
			string filepath = Utility.Combine (localStoragePath, loader.parentName, loader.childrenName);
			//ファイルが存在するか
			if (File.Exists (filepath)) {
				_LogPrinting ("Load on Storage " + loader.childrenName);
				AssetBundle bundle = AssetBundle.LoadFromFile (filepath);
				if (bundle == null) {
					throw new Exception ("Not found bundle data or Corrupt files");
				}

				LoadComplateCallback (loader, bundle);
				if (loader.caching == true) {
					downloadingBundle_Cache.Add (loader.childrenName, bundle);
					queue_Cache.Enqueue (loader.childrenName);
				} else {
					bundle.Unload (false);
				}

				QueueCheck ();

			}
		}



		// 個別読み込み関数
		public void LoadCache (string bundleName, bool queue)
		{
			_LoadCache (bundleName, queue);
		}

		/// <summary>
		/// Opens a bundle into the cache without calling any loader. With queue false the bundle
		/// stays out of the eviction order and remains loaded until unloaded explicitly.
		/// </summary>
		private void _LoadCache (string bundleName, bool queue)
		{
			if (LoadingDataResources) {
				return;
			}

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}
			//キャッシュ内に存在するか
			if (this.downloadingBundle_Cache.ContainsKey (bundleName)) {
				Debug.Log ("Load Cache!! " + bundleName);
				return;
			}

			string path = Utility.Combine (localStoragePath, bundleName);
			if (!File.Exists (path)) {
				Debug.LogError ("Not found Bundle Path " + path);
				return;
			}

			AssetBundle bundle = AssetBundle.LoadFromFile (path);
			if (bundle != null) {
				this.downloadingBundle_Cache.Add (bundleName, bundle);
				if (queue) {
					queue_Cache.Enqueue (bundleName);
					QueueCheck ();
				}
				Debug.Log ("Load AssetBundle name " + bundleName);
			}
		}

		public void LoadAsyncCache (string bundleName, bool queue)
		{
			StartCoroutine (_LoadAsyncCache (bundleName, queue));
		}

		/// <summary>
		/// Same steps as _LoadCache, but the file is opened asynchronously; the cache is checked
		/// before the load starts.
		/// </summary>
		private IEnumerator _LoadAsyncCache (string bundleName, bool queue)
		{
			if (LoadingDataResources) {
				yield break;
			}

			if (storageOn == false) {
				throw new Exception ("Not Storage Connect Exception Error!!");
			}

			//キャッシュ内に存在するか
			if (this.downloadingBundle_Cache.ContainsKey (bundleName)) {
				Debug.Log ("Load Cache!! " + bundleName);
				yield break;
			}

			string filepath = Utility.Combine (localStoragePath, bundleName);
			if (!File.Exists (filepath)) {
				Debug.LogError ("Not found Bundle Path " + filepath);
				yield break;
			}

			AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync (filepath);
			yield return bundle;

			if (bundle.assetBundle != null) {
				this.downloadingBundle_Cache.Add (bundleName, bundle.assetBundle);
				if (queue) {
					queue_Cache.Enqueue (bundleName);
					QueueCheck ();
				}
				Debug.Log ("Load AssetBundle name " + bundleName);
			}
		}







		/// <summary>
		/// Evicts from the front of the queue until at most queue_Size names remain. Unload(false)
		/// keeps objects that were already taken from the bundle. A name whose bundle is already
		/// gone is just dropped.
		/// </summary>
		private void QueueCheck ()
		{
			while (queue_Size < queue_Cache.Count) {
				string name = queue_Cache.Dequeue ();
				if (downloadingBundle_Cache.ContainsKey (name)) {
					if (downloadingBundle_Cache [name] != null) {
						downloadingBundle_Cache [name].Unload (false);
					}
					downloadingBundle_Cache.Remove (name);
				}
			}
		}

		/// <summary>
		/// Mirrors LoadComplateCallback using Resources paths "parent/child", calling each non-null
		/// callback. With an empty childrenName, the bundle callback receives an operation that has
		/// no bundle and has loadResources set to true.
		/// </summary>
		public void ResourcesLoad (ChildrenAssetLoader loader)
		{
			//AssetBundle擬似的に再現
			if (loader.childrenName != string.Empty) {
				if (loader.LoadCompCallbackAsset != null) {
					loader.LoadCompCallbackAsset (ResourcesLoadAsset (loader.parentName, loader.childrenName));
				}
				if (loader.LoadCompCallbackSprite != null) {
					loader.LoadCompCallbackSprite (ResourcesLoadSprite (loader.parentName, loader.childrenName));
				}
				if (loader.LoadCompCallbackAudio != null) {
					loader.LoadCompCallbackAudio (ResourcesLoadAudio (loader.parentName, loader.childrenName));
				}

				if (loader.LoadCompCallbackAssetId != null) {
					loader.LoadCompCallbackAssetId (ResourcesLoadAsset (loader.parentName, loader.childrenName), loader.id);
				}
				if (loader.LoadCompCallbackSpriteId != null) {
					loader.LoadCompCallbackSpriteId (ResourcesLoadSprite (loader.parentName, loader.childrenName), loader.id);
				}
				if (loader.LoadCompCallbackAudioId != null) {
					loader.LoadCompCallbackAudioId (ResourcesLoadAudio (loader.parentName, loader.childrenName), loader.id);
				}

			} else {
				if (loader.LoadCompCallbackAssetBundle != null) {
					AssetBundleOperation loadAsset = new AssetBundleOperation ();
					loadAsset.parentName = loader.parentName;
					loadAsset.loadResources = true;
					loader.LoadCompCallbackAssetBundle (loadAsset);
				}
			}
		}

		private UnityEngine.Object ResourcesLoadAsset (string bundleName, string fileName)
		{
			string str = Utility.Combine (bundleName, fileName);
			return Resources.Load (str);
		}

		private Sprite ResourcesLoadSprite (string bundleName, string fileName)
		{
			string str = Utility.Combine (bundleName, fileName);
			return Resources.Load<Sprite> (str);
		}

		private AudioClip ResourcesLoadAudio (string bundleName, string fileName)
		{
			string str = Utility.Combine (bundleName, fileName);
			return Resources.Load<AudioClip> (str);
		}

		/// <summary>
		/// Calls every non-null callback, and each one loads its own asset from the bundle. An
		/// exception from a load or from a callback is logged and swallowed, so the callbacks after
		/// it are skipped.
		/// </summary>
		private void LoadComplateCallback (ChildrenAssetLoader loader, AssetBundle bundle)
		{
			try {
				if (loader.childrenName != string.Empty) {
					if (loader.LoadCompCallbackAsset != null) {

						loader.LoadCompCallbackAsset (bundle.LoadAsset (loader.childrenName));
					}
					if (loader.LoadCompCallbackSprite != null) {
						loader.LoadCompCallbackSprite (bundle.LoadAsset<Sprite> (string.Format ("{0}", loader.childrenName)));
					}
					if (loader.LoadCompCallbackAudio != null) {
						loader.LoadCompCallbackAudio (bundle.LoadAsset<AudioClip> (loader.childrenName));
					}

					if (loader.LoadCompCallbackAssetId != null) {
						loader.LoadCompCallbackAssetId (bundle.LoadAsset (loader.childrenName), loader.id);
					}
					if (loader.LoadCompCallbackSpriteId != null) {
						loader.LoadCompCallbackSpriteId (bundle.LoadAsset<Sprite> (string.Format ("{0}", loader.childrenName)), loader.id);
					}
					if (loader.LoadCompCallbackAudioId != null) {
						loader.LoadCompCallbackAudioId (bundle.LoadAsset<AudioClip> (loader.childrenName), loader.id);
					}
				} else {
					if (loader.LoadCompCallbackAssetBundle != null) {
						AssetBundleOperation loadAsset = new AssetBundleOperation ();
						loadAsset.assetBundle = bundle;
						loadAsset.parentName = loader.parentName;
						loadAsset.loadResources = false;
						loader.LoadCompCallbackAssetBundle (loadAsset);
					}
				}
			} catch (System.Exception e) {
				Debug.LogError (e.Message);
			}
		}
	}
}
