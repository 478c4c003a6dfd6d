/*
 * Queues asset bundles from StreamingAssets and loads them one bundle at a time through
 * coroutines, handing loaded clips and sprite sheets to the sound and graphics objects. There are
 * two separate queues. General bundles are built by AddBundlesToLoad and drained by
 * LoadNextBundle. Level-clip bundles are built by LoadLevelClip and drained once
 * StartLoadLevelClipBundles is called. For each bundle, one coroutine per file removes that file
 * from the bundle's record when it finishes; once the record empties, the bundle is unloaded after
 * a delay and the next one starts. Global audio loads on its own path and is signalled by
 * globalAudioLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadManager : MonoBehaviour {
	private Main main;
	private Game game;
	private Gfx gfx;
	private Snd snd;

	private LoadDictionary loadDictionary;

	/// <summary>
	/// bundleIds[i] is the bundle path of bundlesToLoad[i]. Both lists are always added to and
	/// removed from together, so IndexOf on the ids finds the matching record.
	/// </summary>
	private List<BundleToLoad> bundlesToLoad;
	private List<string> bundleIds;

	/// <summary>
	/// levelClipBundleIds keeps the same index pairing with levelClipBundlesToLoad.
	/// </summary>
	private List<LevelClipBundleToLoad> levelClipBundlesToLoad;
	private List<string> levelClipBundleIds;
	/// <summary>
	/// Holds "idle" or "loading"; IsLevelClipsLoaded reports true only for "idle", which is also
	/// its value before any load has started.
	/// </summary>
	private string levelClipStatus;
	/// <summary>
	/// Set from the queued file counts in StartLoadLevelClipBundles; together with levelClipsLoaded
	/// it drives GetLevelClipsLoadedPercentage.
	/// </summary>
	private int totalLevelClipsToLoad;
	private int levelClipsLoaded;
	public bool globalAudioLoaded;

	private int environmentDirLength;
	private List<string> environmentDir = new List<string>();
	
	private List<string> loadTimes; // for debugging
	private float totalLoadTime; // for debugging

	public void Init(Main inMain) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		snd = main.snd;

		loadDictionary = new LoadDictionary(main);

		main.Trace("Init LoadManager");

		bundlesToLoad = new List<BundleToLoad>();
		bundleIds = new List<string>();
		
		levelClipBundlesToLoad = new List<LevelClipBundleToLoad>();
		levelClipBundleIds = new List<string>();
		levelClipStatus = "idle";

		// Only need to do this because our directory structure doesn't match with our asset bundle name.
		// Environment parts are grouped into bundles by the prefix of their file name.
		environmentDir.Add("alarm");
		// Order matters because GetEnvironmentBundle returns the first prefix found at the start
		// of the name: a name starting with "riot" matches "riot" before the later "r", and moving
		// "r" above it would send such files to the "r" bundle.
		environmentDir.Add("bg");
		environmentDir.Add("car");
		environmentDir.Add("cave");
		environmentDir.Add("cop");
		environmentDir.Add("deep");
		environmentDir.Add("dog");
		environmentDir.Add("door");
		environmentDir.Add("e");
		environmentDir.Add("f");
		environmentDir.Add("g");
		environmentDir.Add("heat");
		environmentDir.Add("high");
		environmentDir.Add("hood");
		environmentDir.Add("horrors");
		environmentDir.Add("m");
		environmentDir.Add("psycho");
		environmentDir.Add("riot");
		environmentDir.Add("r");
		environmentDir.Add("se");
		environmentDir.Add("steam");
		environmentDir.Add("thunder");
		environmentDir.Add("water");
		environmentDir.Add("wind");
		environmentDir.Add("wood");
		environmentDirLength = environmentDir.Count;

		loadTimes = new List<string>();
	}

	public List<string> GetLoadTimes () {
		return loadTimes;
	}

	public void LoadGlobalAudio() {
		// Reset before the coroutine starts, so anyone polling sees false until the clips have
		// been handed to snd.
		globalAudioLoaded = false;
		StartCoroutine(LoadAllAudioClipsInGLobalBundle());
	}
	
	private IEnumerator LoadAllAudioClipsInGLobalBundle() {
		
		float tLoadTime = Time.time;
		string tGlobal = Application.streamingAssetsPath + "/audio/global";
		
		// check if already loaded. Loading an AssetBundle that is already loaded results in duplicate audioClips
		AssetBundle[] tAssetBundles = Resources.FindObjectsOfTypeAll<AssetBundle>();
		AssetBundle tAssetBundle = null;
		for( int i=0;i<tAssetBundles.Length;i++ ) {
			if( tAssetBundles[i].name == tGlobal ) {
				tAssetBundle = tAssetBundles[i];
			}
		}
			
		if( tAssetBundle == null ) {
			AssetBundleCreateRequest tBundleLoadRequest = AssetBundle.LoadFromFileAsync(tGlobal);
			yield return tBundleLoadRequest;
			tAssetBundle = tBundleLoadRequest.assetBundle;
		}
		
		// check again to be sure
		if( tAssetBundle == null) {
			tAssetBundles = Resources.FindObjectsOfTypeAll<AssetBundle>();
			for( int i=0;i<tAssetBundles.Length;i++ ) {
				if( tAssetBundles[i].name == tGlobal ) {
					tAssetBundle = tAssetBundles[i];
				}
			}
		}
		
		AssetBundleRequest tBundleRequest = tAssetBundle.LoadAllAssetsAsync<AudioClip>();
		yield return tBundleRequest;

		float tTime = Time.time;
		int tCount = 0;
		// The counter resets at each yield, so a yield happens after every 11 clips (tCount
		// reaches 11, which is > 10) or when the time check passes.
		foreach (AudioClip tAudio in tBundleRequest.allAssets) {
			snd.AddAudioClipFile (tAudio);
			
			tCount++;
			if( tCount > 10 || Time.time > tTime+0.005f ) {
				tCount = 0;
				tTime = Time.time;
				yield return tBundleRequest;
			}
		}
		
		main.Trace("Global audio added: " + tBundleRequest.allAssets.Length);
				
		// Unload(false) frees the bundle's data but keeps the clips already loaded, so the ones
		// passed to snd stay usable.
		StartCoroutine(UnloadLevelAssetBundle(tAssetBundle));

		totalLoadTime += Time.time - tLoadTime;
		loadTimes.Add("global assets: " + GetMs(Time.time - tLoadTime));
		globalAudioLoaded = true;
	}

	/// <summary>
	/// Truncates toward zero, e.g. 0.0129 s gives 12.9, which becomes "12 ms".
	/// </summary>
	public string GetMs(float inTime) {
		return (int)(inTime * 1000) + " ms";
	}

	private IEnumerator UnloadLevelAssetBundle(AssetBundle inAssetBundle) {
		yield return new WaitForSeconds(0.3f);
		inAssetBundle.Unload(false);
	}

	/// <summary>
	/// Both lists are cleared together so their indices stay paired.
	/// </summary>
	public void ClearBundlesToLoad() {
		bundlesToLoad.Clear();
		bundleIds.Clear();
	}

	/// <summary>
	/// inVer "gfx" skips audio and "audio" skips graphics; any other value, including the default
	/// "all", adds both.
	/// </summary>
	private void AddAssetsForId(string inId, string inVer = "all") {
		if( inVer != "gfx" ) {
			AddBundlesToLoad("audio",loadDictionary.GetAudio(inId));
		}
		if( inVer != "audio" ) {
			AddBundlesToLoad("gfx",loadDictionary.GetGraphics(inId));
		}
	}

	/// <summary>
	/// Splits each path at its last '/', e.g. "a/b/c" gives bundle "a/b" and file "c", and groups
	/// files that share a bundle into one record. Every path needs a '/', because with none
	/// Substring(0, -1) throws.
	/// </summary>
	private void AddBundlesToLoad(string inType, string[] inFiles) {
		string tBundle;
		string tFileName;
		foreach( string tFile in inFiles ) {
			int tIndex = tFile.LastIndexOf("/");
			tBundle = tFile.Substring(0, tIndex);
			tFileName = tFile.Substring(tIndex + 1, tFile.Length - (tIndex + 1));

			int tID = bundleIds.IndexOf(tBundle);
			if( tID > -1 ) {
				// The existing record keeps the type it was created with, and AddFile ignores a
				// name it already holds.
				bundlesToLoad[tID].AddFile (tFileName);
			} else {
				bundlesToLoad.Add(new BundleToLoad(tBundle, inType, new List<string>(new string[]{tFileName})));
				bundleIds.Add(tBundle);
			}
		}
	}

	/// <summary>
	/// Takes the front record, removing index 0 from both lists together. LoadBundle calls back
	/// here when it finishes, so one call drains the whole queue one bundle at a time.
	/// </summary>
	public void LoadNextBundle() {
		if( bundlesToLoad.Count == 0 ) {
			main.Trace("All bundles have been loaded!");
			return;
		}

		BundleToLoad tBundleToLoad = bundlesToLoad[0];
		bundlesToLoad.RemoveAt(0);
		bundleIds.RemoveAt(0);

		StartCoroutine(LoadBundle (tBundleToLoad));
	}

	private IEnumerator LoadBundle(BundleToLoad inBundleToLoad) {
		AssetBundleCreateRequest tBundleLoadRequest = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath+"/"+inBundleToLoad.id);
		yield return tBundleLoadRequest;

		AssetBundle tAssetBundle = tBundleLoadRequest.assetBundle;

		foreach (string tFile in inBundleToLoad.files) {
			// "*" means every clip in the bundle and is only supported for audio bundles.
			if (tFile == "*") {
				
				if( inBundleToLoad.type == "audio") {
					StartCoroutine( LoadAllAudioClipsInBundle( tAssetBundle, inBundleToLoad ) );
				} else {
					Debug.LogError ("error, only audio can load group of files");
				}
				
			} else {
				
				if( inBundleToLoad.type == "audio") {
					StartCoroutine( LoadAudioClipInBundle( tAssetBundle, tFile, inBundleToLoad ) );
				} else {
					StartCoroutine( LoadSpriteSheetInBundle( tAssetBundle, tFile, inBundleToLoad ) );
				}
				
			}
		}

		// isDone is set by RemoveFile once the last pending file is removed; the loop polls it
		// once per frame.
		while (!inBundleToLoad.isDone) {
			yield return null;
		}

		StartCoroutine(UnloadLevelAssetBundle (tAssetBundle));
		// Runs only after the current bundle is finished, so at most one bundle from this queue is
		// being read at a time.
		LoadNextBundle ();
	}

	private IEnumerator LoadAudioClipInBundle(AssetBundle inBundle, string inFile, BundleToLoad inBundleToLoad) {
		AssetBundleRequest tBundleRequest = inBundle.LoadAssetAsync<AudioClip>(inFile);
		yield return tBundleRequest;
		inBundleToLoad.RemoveFile(inFile);
	}

	/// <summary>
	/// Loads all clips in the bundle and yields once per asset before marking the "*" entry done.
	/// </summary>
	private IEnumerator LoadAllAudioClipsInBundle(AssetBundle inBundle, BundleToLoad inBundleToLoad) {
		AssetBundleRequest tBundleRequest = inBundle.LoadAllAssetsAsync<AudioClip>();
		yield return tBundleRequest;

		foreach (UnityEngine.Object tAsset in tBundleRequest.allAssets) {
			AudioClip tAudio = (AudioClip) tAsset;
			yield return tBundleRequest;
		}
		
		
		inBundleToLoad.RemoveFile("*");
	}

	/// <summary>
	/// Loads the named asset with its sub-assets as sprites, copies them into an array and
	/// registers them with gfx under the file name. The file is removed only after that, so the
	/// bundle isn't unloaded first.
	/// </summary>
	private IEnumerator LoadSpriteSheetInBundle(AssetBundle inBundle, string inFile, BundleToLoad inBundleToLoad) {
		AssetBundleRequest tBundleRequest = inBundle.LoadAssetWithSubAssetsAsync<Sprite>(inFile);
		yield return tBundleRequest;
			
		Sprite[] tSprites = new Sprite[tBundleRequest.allAssets.Length];
		int tCounter = 0;
		foreach (Sprite tSprite in tBundleRequest.allAssets) {
			tSprites[tCounter] = tSprite;
			tCounter++;
		}
		gfx.AddLevelGfx (inFile, tSprites);

		inBundleToLoad.RemoveFile(inFile);
	}

	// For Level Clips

	public void LoadLevelClip(string inId, string inAddress) {
		// Lower-cases the directory to form the bundle path but keeps the file name's case for
		// loading. For example, "Audio/Effects/Environment/WindGust" gives bundle
		// "audio/effects/environment"; the lower-cased name "windgust" then maps it to
		// "audio/effects/parts/wind".
		string tBundle;
		string tFileName;
		int tIndex = inAddress.LastIndexOf("/");
		tBundle = inAddress.Substring(0, tIndex).Replace('I', 'i').ToLower ();
		tFileName = inAddress.Substring(tIndex + 1, inAddress.Length - (tIndex + 1));
		
		// Environment parts are looked up by file name prefix, because lookup of directory is complicated
		if( tBundle.Contains("/environment") ) {
			tBundle = GetEnvironmentBundle (tBundle, tFileName.Replace('I', 'i').ToLower ());
		}
				
		// A repeated id within one bundle is ignored by AddFile, while the same id queued under
		// different bundles is loaded once per bundle.
		int tID = levelClipBundleIds.IndexOf(tBundle);
		if( tID > -1 ) {
			levelClipBundlesToLoad[tID].AddFile (inId,tFileName);
		} else {
			levelClipBundlesToLoad.Add(new LevelClipBundleToLoad(tBundle,inId,tFileName));
			levelClipBundleIds.Add(tBundle);
		}
	}

	/// <summary>
	/// Returns the bundle for the first listed prefix found at index 0 of the file name, or the
	/// original bundle path if none matches.
	/// </summary>
	private string GetEnvironmentBundle(string inBundle, string inFile) {
		for( int i=0;i<environmentDirLength;i++ ) {
			if( inFile.IndexOf (environmentDir[i]) == 0 ) {
				return "audio/effects/parts/" + environmentDir[i];
			}
		}
		
		return inBundle;
	}

	/// <summary>
	/// Call after all LoadLevelClip calls for the batch, since the total is counted from what is
	/// queued now. With an empty queue, the status simply becomes "idle".
	/// </summary>
	public void StartLoadLevelClipBundles() {
		totalLevelClipsToLoad = 0;
		levelClipsLoaded = 0;
		foreach (LevelClipBundleToLoad tBundle in levelClipBundlesToLoad) {
			totalLevelClipsToLoad += tBundle.files.Count;
		}
		LoadNextLevelClipBundle();
	}

	public void LoadNextLevelClipBundle() {
		if( levelClipBundlesToLoad.Count == 0 ) {
			main.Trace("All LevelClip bundles have been loaded!");
			levelClipStatus = "idle";
			// Adds a blank entry that separates batches in the timing log.
			AddLoadTime(" ");
			return;
		}

		levelClipStatus = "loading";
		
		LevelClipBundleToLoad tLevelClipBundleToLoad = levelClipBundlesToLoad[0];
		levelClipBundlesToLoad.RemoveAt(0);
		levelClipBundleIds.RemoveAt(0);

		StartCoroutine(LoadLevelClipBundle (tLevelClipBundleToLoad));
	}

	/// <summary>
	/// Returns 1 when nothing was queued; otherwise float division, e.g. 3 of 12 loaded gives 0.25.
	/// </summary>
	public float GetLevelClipsLoadedPercentage() {
		if( totalLevelClipsToLoad == 0 ) {
			return 1;
		}
		return levelClipsLoaded / (totalLevelClipsToLoad*1f);
	}

	/// <summary>
	/// Strips "audio/" and keeps only the latest 20 entries; adding the 21st drops the oldest.
	/// </summary>
	public void AddLoadTime(string inString) { // for debugging
		inString = inString.Replace("audio/","");
		loadTimes.Add( inString );
		if( loadTimes.Count > 20 ) {
			loadTimes.RemoveAt(0);
		}
	}

	public bool IsLevelClipsLoaded() {
		return levelClipStatus == "idle";
	}

	private IEnumerator LoadLevelClipBundle(LevelClipBundleToLoad inLevelClipBundleToLoad) {
		// use LoadFromFile as LoadFromFileAsync doesn't handle audioclips correctly.
		float tTime = Time.time;
		AssetBundle tAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath+"/"+inLevelClipBundleToLoad.bundle);

		foreach (LevelClipFile tLevelClip in inLevelClipBundleToLoad.files) {

			StartCoroutine( LoadLevelClipInBundle( tAssetBundle, tLevelClip, inLevelClipBundleToLoad ) );

		}

		while (!inLevelClipBundleToLoad.isDone) {
			yield return null;
		}
		
		// Logs the bundle's elapsed time, e.g. "40 ms : effects/parts/wind" once "audio/" is
		// stripped.
		AddLoadTime(GetMs(Time.time - tTime)+" : "+inLevelClipBundleToLoad.bundle);

		StartCoroutine(UnloadLevelAssetBundle(tAssetBundle));
		LoadNextLevelClipBundle ();
	}

	private IEnumerator LoadLevelClipInBundle(AssetBundle inBundle, LevelClipFile inLevelClipFile, LevelClipBundleToLoad inLevelClipBundleToLoad) {

		AssetBundleRequest tBundleRequest = inBundle.LoadAssetAsync<AudioClip>(inLevelClipFile.fileName);
		yield return tBundleRequest;
		// The clip is registered under the caller's id rather than its file name; the "as" cast
		// gives null if the asset is not an AudioClip.
		snd.AddLevelClipFile(inLevelClipFile.id, tBundleRequest.asset as AudioClip);

		inLevelClipBundleToLoad.RemoveFile(inLevelClipFile);
		// Counted per finished clip, so the percentage grows while a bundle is still loading.
		levelClipsLoaded ++;
	}


	/// <summary>
	/// Pending file names for one bundle path. type is the string passed to AddBundlesToLoad, and
	/// only "audio" is treated specially by LoadBundle.
	/// </summary>
	private class BundleToLoad {
		public string id;
		public List<string> files;
		public string type;
		public bool isDone;

		public BundleToLoad(string inId, string inType, List<string> inFiles) {
			id = inId;
			type = inType;
			files = inFiles;
			isDone = false;
		}

		public void AddFile (string inFile) {
			if (!files.Contains (inFile)) {
				files.Add (inFile);
			}
		}
		
		/// <summary>
		/// isDone becomes true whenever the list is empty after the call, even if the name was not
		/// in it.
		/// </summary>
		public void RemoveFile (string inFile) {
			if (files.Contains (inFile)) {
				files.Remove (inFile);
			}

			if (files.Count == 0) {
				isDone = true;
			}
		}
	}

	/// <summary>
	/// ids runs parallel to files and only ever grows, so a removed clip's id still blocks
	/// re-adding it to the same record.
	/// </summary>
	private class LevelClipBundleToLoad {
		public string bundle;
		public List<LevelClipFile> files;
		public List<string> ids;
		public bool isDone;
		
		public LevelClipBundleToLoad(string inBundle, string inId, string inFileName) {
			bundle = inBundle;
			files = new List<LevelClipFile>();
			ids = new List<string>();
			AddFile(inId,inFileName);
			isDone = false;
		}
		
		/// <summary>
		/// Returns false for an id already present and keeps the first file name given for it.
		/// </summary>
		public bool AddFile (string inId, string inFileName) {
			if (ids.Contains (inId)) {
				return false;
			} else {
				LevelClipFile tLevelClipFile = new LevelClipFile();
				tLevelClipFile.id = inId;
				tLevelClipFile.fileName = inFileName;
				files.Add (tLevelClipFile);
				ids.Add(inId);
				return true;
			}
		}
		
		/// <summary>
		/// For this struct, Contains and Remove compare by value, so an entry matches when both id
		/// and fileName are equal.
		/// </summary>
		public void RemoveFile (LevelClipFile inLevelClipFile) {
			if (files.Contains (inLevelClipFile)) {
				files.Remove (inLevelClipFile);
			}
			
			if (files.Count == 0) {
				isDone = true;
			}
		}
	}

	[Serializable]
	public struct LevelClipFile {
		public string id;
		public string fileName;
	}
}
