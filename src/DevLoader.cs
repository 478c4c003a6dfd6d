/*
 * Loads a level's object list and, when loading online, its textures, then turns that list into
 * game objects. Init picks the source: online it starts a JSON request, and Update then steps a
 * string-keyed state machine through the object JSON, the material image, an optional tint image
 * and a run of graphics slices. Offline, a coroutine reads the JSON from a local asset bundle
 * instead. Both paths end in DevLoaderDone, which stops Update and hands control to the first
 * continuation object that is set. AddLevelObjects later spawns the objects across several frames,
 * and Kill releases the bundle, the request and the textures before reporting back to main.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using UnityEngine.Networking; using System; using Random = UnityEngine.Random;

public class DevLoader : MonoBehaviour
{
   /// <summary>
   /// Shared context from Init; game is read again in AddLevelObjects because it can change between
   /// loading and spawning.
   /// </summary>
   private Main main;
   private Game game;
   private Gfx gfx;
   public LoadLevel loadLevel;
   
   /// <summary>
   /// Current step of the online state machine: "idle", "waitJson", "waitLevelMaterial",
   /// "waitLevelTint", "waitLevelGfx", "waitAssetBundle" or "done". Update only reacts to the four
   /// "wait" states that have a branch there.
   /// </summary>
   private string status;
   /// <summary>
   /// Frames counted since the current request was started; every new request resets it to 0.
   /// </summary>
   private int time;
   
   /// <summary>
   /// Legacy request used only for the level JSON.
   /// </summary>
   private WWW www;
   
   /// <summary>
   /// One texture request at a time; the same field is reused for the material, the tint and each
   /// graphics slice in turn.
   /// </summary>
   private UnityWebRequest www2;
   
   /// <summary>
   /// Level graphics slices, filled in order by DoWaitLevelGfx; levelGfxLength is their count and
   /// levelGfxNr is the index of the next slice to fetch.
   /// </summary>
   public Texture2D[] levelGfxTex;
   public int levelGfxLength;
   private int levelGfxNr;
   
   /// <summary>
   /// Running counter handed to "continue" pickups; AddLevelObjects resets it at the start of each
   /// spawn pass.
   /// </summary>
   private int stashId;

   public Texture2D levelMaterialTex;
   public Texture2D levelTintTex;
   public DevLevelData devLevelData;
   public AssetBundle levelAssetBundle;

   /// <summary>
   /// Cleared by DevLoaderDone and by the unload coroutine so that Update stops stepping once
   /// loading is over.
   /// </summary>
   private bool isActive = true;
   
   /// <summary>
   /// Root object of the level JSON that JsonUtility fills; the field name must match the JSON key
   /// "objects".
   /// </summary>
   [Serializable]
   public class DevLevelData
   {
      public List<DevLevelObject> objects;
   }
   
   /// <summary>
   /// One editor-placed level object. Its fields are shared by every object type, so each Add
   /// method reads only the subset it needs, and unset fields come out as 0, false or null. Because
   /// this is a struct, the changes that AddPickup and AddLevelEnemy make to it land on a copy and
   /// never alter the entries in devLevelData.
   /// </summary>
   [Serializable]
   public struct DevLevelObject
   {
      public string type;
      public string mode;
      public int ver;
      public int alt;
      public string weapon;
      public int ammo; //pickup + enemy
      public bool nodrop;
      public int damage; //crates in general
      public int x;
      public int y;
      public int triggerx;
      public int triggery; //crates in general
      public bool guard; // enemy
      public bool fall; // enemy
      public bool jump; // enemy
      public string waitdoor; // enemy
      public bool shooting; // stick
      public int score; // pickup
      public string status; // pickup
      public int dir; //bird
      public int rot;
      public int appear;
      public int appearx;
      public int appeary;
      public int appearwidth;
      public int appearheight;
      public int appeartime;
      public int bountyhurt;
      public string bountyid;
      public int[] path;
      public int vehicle; //stashguy
      public int vehicledir;
      public string stillid; //still
      public int framenr; //still
      public string animid; //animation
      public string soundid; //animation
      public string idleid; //animation
      public int musicduck;
      public int soundloop; // animation
      public int start;
      public int start2;
      public int open;
      public int close;
      public int leftx;
      public int rightx;
      public bool passenger; // grasshopper
      public float px;
      public float py;
      public float px2;
      public float py2;
      public bool notoken;
      public bool meds;
      public string enemyid; // animation
      public int armor;
      public int cover; // hiddenwall
      public int material;
      public int tiles; // animation
      public int syncid; // animation
      public string isoundid; // animation
      public int isoundloop; // animation
      public int iopen; // animation
      public int imusicduck; // animation
      public bool coop;
      public int exclusive; // 0 = appear in both modes, 1 = arcade exclusive, 2 = story exclusive 
   }
   
   /// <summary>
   /// Must run before Update can do anything useful. It also creates the bird grouping lists that
   /// AddBird relies on.
   /// </summary>
   public void Init(Main inMain)
   {
      main = inMain;
      game = main.game;
      time = 0;
      status = "idle";

      birds = new List<Bird>();
      birdIds = new List<int>();

      // Online loading goes through the server and Update; offline loading reads a bundle in a
      // coroutine and never enters the Update chain.
      if (main.loadLevelsOnline)
      {
         // The random number in the query string makes each request URL different.
         float tRandR = Random.value * 10000.0f;
         // With a build version set, the build-specific URL is used and no arcade prefix is added.
         // Without one, arcade mode asks for "arcade_load" instead of "load".
         if (main.buildVersion > 0)
         {
            www = new WWW(main.serveraddress + "load/?n=" + main.devLevelName + "&r=" + tRandR + "&b=" + main.buildVersion);
         }
         else
         {
            www = new WWW(main.serveraddress + (main.gameData.gameMode == GameMode.Arcade ? "arcade_" : "") + "load/?n=" + main.devLevelName + "&r=" + tRandR);
         }
         status = "waitJson";
      }
      else
      {
         StartCoroutine(LoadLevelAssetBundle());
         status = "waitAssetBundle";
      }
   }
   
   /// <summary>
   /// Offline path. It only fills devLevelData from a TextAsset inside the bundle and loads no
   /// textures itself. The bundle is kept in levelAssetBundle until Kill unloads it.
   /// </summary>
   private IEnumerator LoadLevelAssetBundle()
   {
      string tLevel = main.gameData.GetLevelAssetBundleName();
      
      AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/levels/" + tLevel);
      
      yield return bundleLoadRequest;

      levelAssetBundle = bundleLoadRequest.assetBundle;
      // The asset name mirrors the online arcade split: for level "X" it reads "Objects_X", or
      // "Arcade_Objects_X" in arcade mode.
      devLevelData = JsonUtility.FromJson<DevLevelData>(levelAssetBundle.LoadAsset<TextAsset>((main.gameData.gameMode == GameMode.Arcade ? "Arcade_" : "") + "Objects_" + tLevel).text);

      DevLoaderDone();
   }
   
   /// <summary>
   /// Polls the pending request once per frame and moves to the next state when it completes. Each
   /// Do method either waits or starts the next request and changes status, so only one request is
   /// in flight at a time.
   /// </summary>
   private void Update()
   {
      if (!isActive)
      {
         return;
      }
      
      time++;
      
      if (status == "waitJson")
      {
         DoWaitJson();
      }
      else if (status == "waitLevelMaterial")
      {
         DoWaitLevelMaterial();
      }
      else if (status == "waitLevelTint")
      {
         DoWaitLevelTint();
      }
      else if (status == "waitLevelGfx")
      {
         DoWaitLevelGfx();
      }
   }
   
   /// <summary>
   /// Step 1 of the online chain: parse the object list, then request the material image.
   /// </summary>
   private void DoWaitJson()
   {
      if (www.isDone)
      {
         devLevelData = JsonUtility.FromJson<DevLevelData>(www.text);
         www.Dispose();
         
         // When restarting from a checkpoint, only the object data is reloaded; the texture
         // downloads are skipped and the loader finishes at once.
         if (game != null && game.restartFromCheckpoint)
         {
            DevLoaderDone();
            return;
         }
         
         float tRand = Random.value * 10000.0f;
         if (main.buildVersion > 0)
         {
            www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "builds/" + main.buildVersion + "/material/" + main.devLevelName + ".png?r=" + tRand);
         }
         else
         {
            www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "levels/material/" + main.devLevelName + ".png?r=" + tRand);
         }
         www2.Send();
         time = 0;
         status = "waitLevelMaterial";
      }
   }
   
   /// <summary>
   /// Step 2: store the material image and work out how many graphics slices to fetch.
   /// </summary>
   private void DoWaitLevelMaterial()
   {
      if (www2.isDone)
      {
         levelMaterialTex = DownloadHandlerTexture.GetContent(www2);
         www2.Dispose();
         
         // The slice count is the material width times 16, divided by 1024 and rounded up. For
         // example, a width of 200 gives 3200 / 1024 = 3.125, so 4 slices. A width of 0 gives 0,
         // which the next line raises to 1.
         levelGfxLength = Mathf.CeilToInt(levelMaterialTex.width * 16 / 1024f);
         if (levelGfxLength < 1) levelGfxLength = 1;
         levelGfxTex = new Texture2D[levelGfxLength];
         levelGfxNr = 0;
         main.Trace("LEVEL MATERIAL LOADED: size:" + levelMaterialTex.width + " x " + levelMaterialTex.height + " = " + levelGfxLength + " level images!");
         
         
         // LOAD TINT (if exists)
         float tRand = Random.value * 10000.0f;
         if (main.buildVersion > 0)
         {
            www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "builds/" + main.buildVersion + "/tint/" + main.devLevelName + ".png?r=" + tRand);
         }
         else
         {
            www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "levels/tint/" + main.devLevelName + ".png?r=" + tRand);
         }
         www2.Send();
         time = 0;
         status = "waitLevelTint";
      }
   }
   
   /// <summary>
   /// Step 3: the tint image is optional. If the request reports an error, levelTintTex is left
   /// null and loading still goes on to the graphics slices.
   /// </summary>
   private void DoWaitLevelTint()
   {
      if (www2.error != null)
      {
         levelTintTex = null;
         www2.Dispose();
         
         LoadNextLevelGfx();
      }
      else if (www2.isDone)
      {
         levelTintTex = DownloadHandlerTexture.GetContent(www2);
         www2.Dispose();

         LoadNextLevelGfx();
      }
   }
   
   /// <summary>
   /// Requests the slice with index levelGfxNr; the server receives that index as the "v"
   /// parameter.
   /// </summary>
   private void LoadNextLevelGfx()
   {
      float tRand = Random.value * 10000.0f;
      
      if (main.buildVersion > 0)
      {
         www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "loadgfxfull/?n=" + main.devLevelName + "&v=" + levelGfxNr + "&r=" + tRand + "&b=" + main.buildVersion);
      }
      else
      {
         www2 = UnityWebRequestTexture.GetTexture(main.serveraddress + "loadgfxfull/?n=" + main.devLevelName + "&v=" + levelGfxNr + "&r=" + tRand);
      }
      www2.Send();
      time = 0;
      status = "waitLevelGfx";
   }
   
   /// <summary>
   /// Step 4, repeated once per slice. Each finished slice is stored at its index with point
   /// filtering, and the loop continues until levelGfxNr reaches levelGfxLength. With 4 slices,
   /// indices 0 to 3 are fetched and then DevLoaderDone runs.
   /// </summary>
   private void DoWaitLevelGfx()
   {
      if (www2.isDone)
      {
         levelGfxTex[levelGfxNr] = DownloadHandlerTexture.GetContent(www2);
         levelGfxTex[levelGfxNr].filterMode = FilterMode.Point;
         www2.Dispose();
         www2 = null;
         time = 0;
         levelGfxNr++;
         
         if (levelGfxNr == levelGfxLength)
         {
            DevLoaderDone();
         }
         else
         {
            LoadNextLevelGfx();
         }
      }
   }
   
   /// <summary>
   /// Common end of both loading paths. Only the first non-null continuation, checked in the order
   /// loadLevel, restartFromCheckpoint, gotoBoss, is notified. If none is set, loading simply
   /// stops.
   /// </summary>
   private void DevLoaderDone()
   {
      status = "done";
      isActive = false;
      
      if (loadLevel != null)
      {
         loadLevel.ContinueFromDevLoader();
      }
      else if (main.restartFromCheckpoint != null)
      {
         main.restartFromCheckpoint.ContinueFromDevLoader();
      }
      else if (main.gotoBoss != null)
      {
         main.gotoBoss.ContinueFromDevLoader();
      }
   }

   /// <summary>
   /// Coroutine that spawns every object in devLevelData. It must run after loading is done, and it
   /// waits frame by frame until the game reports that it has been initiated. levelObjectsLoaded
   /// stays false for the whole pass, which the unload coroutine checks.
   /// </summary>
   public IEnumerator AddLevelObjects()
   {
      game = main.game;
      gfx = main.gfx;

      game.levelObjectsLoaded = false;

      while (!game.gameInitiated)
      {
         main.Trace("add level object, wait for game initiated...");
         yield return null;
      }

      int tL = devLevelData.objects.Count;
      stashId = 0; // Reset value at each new level load
      DevLevelObject o;
      float tStartTime = Time.realtimeSinceStartup;
      // Objects are created in list order. Types not listed in the switch are skipped without a
      // warning.
      for (int i = 0; i < tL; i++)
      {
         o = devLevelData.objects[i];
         // exclusive 0, or any value other than 1 and 2, keeps the object in both modes.
         if(o.exclusive == 1 && main.gameData.gameMode != GameMode.Arcade)
         {
            continue;
         }
         else if (o.exclusive == 2 && main.gameData.gameMode != GameMode.Story)
         {
            continue;
         }
         
         switch (o.type)
         {
            case "crate": AddLevelCrate(o); break;
            case "carcrate": AddLevelCarCrate(o); break;
            case "enemy": AddLevelEnemy(o); break;
            case "pickup": AddPickup(o); break;
            case "weapon": AddWeapon(o); break;
            case "door": AddDoor(o); break;
            case "leveldone": AddLevelDone(o); break;
            case "checkpoint": AddCheckpoint(o); break;
            case "still": AddStill(o); break;
            case "animation": AddAnimation(o); break;
            case "platform": AddPlatform(o); break;
            case "mine": AddMine(o); break;
            case "firetrap": AddFiretrap(o); break;
            case "cam": AddCamGuide(o); break;
            case "poi": AddCamPoi(o); break;
            case "reverb": AddReverb(o); break;
            case "bird": AddBird(o); break;
            case "firearea": AddFireArea(o); break;
            case "firelogs": AddFireLogs(o); break;
            case "platformbounce": AddPlatformBounce(o); break;
            case "hangingcrate": AddHangningCrate(o); break;
            case "chain": AddChain(o); break;
         }

         // Spreads the work over frames: once more than 50 ms have passed since the last yield, it
         // waits one frame and restarts the timer. A long list therefore takes several frames
         // instead of stalling one.
         if (Time.realtimeSinceStartup - tStartTime > 0.050f)
         {
            yield return null;
            tStartTime = Time.realtimeSinceStartup;
         }
      }

      // Bird groups are only matched within one pass, so the lists are emptied for the next load.
      birds.Clear();
      birdIds.Clear();

      game.levelInitiated = true;
      game.levelObjectsLoaded = true;
   }
   
   private void AddWeapon(DevLevelObject o)
   {
      main.snd.AddLevelClipsFromId(o.mode);
      // Placed weapons never carry a score type or status, and their direction is fixed at 1.
      gfx.GetPickupInactive(o.mode, o.x, o.y, ScoreType.None, "", o.ammo, 1);
   }
   
   /// <summary>
   /// Parallel lists that map a bird group id (the object's alt) to the first Bird created with
   /// that id. The same index is used in both lists.
   /// </summary>
   private List<Bird> birds;
   private List<int> birdIds;
         
   private void AddPickup(DevLevelObject o)
   {
      // Each "continue" pickup gets the next stash number in ammo: the first in a level gets 1,
      // the second 2, and so on.
      if(o.mode == "continue")
      {
         stashId++;
         o.ammo = stashId;
      }
      
      // Score values 1, 2 and 3 from the editor are moved up to 4, 5 and 6 before the cast to
      // ScoreType; any other value is cast unchanged.
      if (o.mode == "score")
      {
         if (o.score == 1) o.score = 4;
         else if (o.score == 2) o.score = 5;
         else if (o.score == 3) o.score = 6;
      }
      
      // Melee pickups ignore the ammo stored in the level and use the game's default ammo for that
      // weapon.
      if (game.gameValues.GetWeaponIsMelee(o.mode)) o.ammo = main.gameValues.GetWeaponAmmo(o.mode);
      
      main.snd.AddLevelClipsFromId(o.mode);
      gfx.GetPickupInactive(o.mode, o.x, o.y, (ScoreType)o.score, o.status, o.ammo, o.dir);
   }
   
   private void AddDoor(DevLevelObject o)
   {
      Door tDoor = new Door(main, o.x, o.y, o.ver, "Level");
      game.AddLevelObject(tDoor);
      // The hidden area is fixed relative to the door. A door at (1000, 500) hides the rect at
      // (1072, 296) that is 290 wide and 280 high.
      tDoor.SetHiddenArea(new Rect(o.x + 72, o.y - 204, 290, 280));
   }
   
   private void AddLevelDone(DevLevelObject o)
   {
      game.AddLevelObject(new LevelDone(main, o.x, o.y));
   }
   
   private void AddCheckpoint(DevLevelObject o)
   {
      game.AddLevelObject(new Checkpoint(main, o.x, o.y, 1, o.vehicledir, o.alt, o.appearheight));
   }
   
   private void AddStill(DevLevelObject o)
   {
      // A still with a null or empty id is reported and skipped, so it creates no object.
      if(o.stillid == "" || o.stillid == null)
      {
         Debug.LogWarning("*** Warning! Still image without id. Check in PREDITOR.");
         return;
      }
      // The branch is picked in this order: "hidden" mode makes a hidden wall, "fadeout" makes a
      // parallax object with fade values, any non-zero parallax factor makes a plain parallax
      // object, and everything else becomes a static still frame.
      if(o.mode == "hidden")
      {
         game.AddLevelObject(new HiddenWall(main, o.stillid, o.framenr, o.x, o.y, o.weapon, o.ammo, o.cover, o.material));
         
      }
      
      else if(o.mode == "fadeout")
      {
         // In fadeout mode, a start value of 0 or less defaults to 80, and a start2 value of 0 or
         // less defaults to 0.
         game.AddLevelObject(new ParallaxObject(main, o.px, o.py, o.stillid, o.framenr, o.x, o.y, "Walls", 1000, o.start > 0 ? o.start : 80, o.start2 > 0 ? o.start2 : 0, (int)o.px2, (int)o.py2, o.fall));
      }
      
      else if(o.px != 0.0f || o.py != 0.0f)
      {
         game.AddLevelObject(new ParallaxObject(main, o.px, o.py, o.stillid, o.framenr, o.x, o.y, "Walls", 1000, 0, 0, (int)o.px2, (int)o.py2, o.fall));
      }
      
      else 
      {
         // Static stills are looked up under the "Anims/" prefix; the other branches pass the id
         // unchanged.
         game.levelObjects.still.Add("Anims/" + o.stillid, o.framenr, o.x, o.y, "Walls");
      }
   }
   
   private void AddCamGuide(DevLevelObject o)
   {
      // The top edge moves down by 0.01 and the height shrinks by the same amount, so the bottom
      // edge stays at appeary + appearheight.
      Rect tRect = new Rect(o.appearx, o.appeary + 0.01f, o.appearwidth, o.appearheight - 0.01f);
      game.AddGuideCamRect(tRect);
   }
   
   private void AddCamPoi(DevLevelObject o)
   {
      // The area is widened by 1 on each side and shifted down by 1; its height is unchanged.
      Rect tRect = new Rect(o.appearx - 1, o.appeary + 1, o.appearwidth + 2, o.appearheight);
      game.AddCamPoi(tRect, o.mode, o.px, o.py, o.ver, o.appeartime, o.open, o.leftx, o.rightx, o.alt, o.notoken);
   }
   
   private void AddReverb(DevLevelObject o)
   {
      // Widened by 1 on each side, its top moved down by 0.01 and its height grown by 2, so it
      // reaches about 2 past the editor area at the bottom.
      Rect tRect = new Rect(o.appearx - 1, o.appeary + 0.01f, o.appearwidth + 2, o.appearheight + 2);
      game.AddReverbRect(tRect, o.ver);
   }
   
   /// <summary>
   /// Birds that share a positive alt form one flock. The first one creates and registers a Bird,
   /// and later ones are added to it instead of becoming separate objects. An alt of 0 or less
   /// always makes a standalone bird. Every bird is placed 8 units above its editor y.
   /// </summary>
   private void AddBird(DevLevelObject o)
   {
      int tId = o.alt;
      if (tId > 0 && birdIds.Contains(tId))
      {
         birds[birdIds.IndexOf(tId)].AddBird(o.dir, o.x, o.y - 8, o.ver);
      }
      else
      {
         Bird bird = new Bird(main, o.dir, o.x, o.y - 8, o.ver, tId);
         if (tId > 0)
         {
            birds.Add(bird);
            birdIds.Add(tId);
         }
         game.AddLevelObject(bird);
      }
   }
   
   private void AddFireArea(DevLevelObject o)
   {
      game.AddLevelObject(new FireArea(main, o.x, o.y, o.ver));
   }
   
   /// <summary>
   /// Builds up to three objects from one entry: a triggered sound, an idle sound and the
   /// animation. The sounds are created first so the animation can receive references to them.
   /// Without an animid, the sounds are still added on their own.
   /// </summary>
   private void AddAnimation(DevLevelObject o)
   {
      SoundObject tSoundObject = null;
      SoundObject tIdleSoundObject = null;
      if (o.soundid != "" && o.soundid != null)
      {
         tSoundObject = new SoundObject(main, o.soundid, o.x, o.y, o.appear, o.appearx, o.appeary, 
            o.appearwidth, o.appearheight, o.appeartime, o.bountyid, o.bountyhurt, o.soundloop, 0, false, o.open);
         game.AddLevelObject(tSoundObject);
      }

      if (o.isoundid != "" && o.isoundid != null)
      {
         // The idle sound has no appear area, timing or bounty data; only its loop, music duck and
         // open values come from the entry.
         tIdleSoundObject = new SoundObject(main, o.isoundid, o.x, o.y, 0, 0, 0, 
            0, 0, 0, null, 0, o.isoundloop, o.imusicduck, false, o.iopen);
         game.AddLevelObject(tIdleSoundObject);
      }
      
      if (o.animid != "" && o.animid != null)
      {
         game.AddLevelObject(new AnimObject(main, o.animid, o.x, o.y, o.appear, o.appearx, o.appeary, 
            o.appearwidth, o.appearheight, o.appeartime, o.bountyid, o.bountyhurt, tSoundObject, 1,
            o.idleid, o.enemyid, o.tiles, o.syncid, tIdleSoundObject));
      }
   }

   private void AddFireLogs(DevLevelObject o)
   {
      game.AddLevelObject(new FallingFireLogs(main, o.x, o.y, o.start));
   }
   
   private void AddPlatform(DevLevelObject o)
   {
      game.AddLevelObject(new Platform(main, o.x, o.y, o.ver, o.start, o.open, o.close));
   }
   
   private void AddPlatformBounce(DevLevelObject o)
   {
      // Bounce platforms take only position and version from the level data; every other argument
      // is fixed.
      game.AddLevelObject(new PlatformBounce(main, o.x, o.y, o.ver, null, 0, 0, 0, 0, null, "Level"));
   }
   
   private void AddFiretrap(DevLevelObject o)
   {
      // Maps the editor rotation to 90 minus the rotation, modulo 360: 0 becomes 90, 90 becomes 0,
      // 180 becomes 270 and 270 becomes 180. Any other value falls back to 90.
      int tRot = 90;
      int tX = o.x;
      int tY = o.y;
      if(o.rot == 90) tRot = 0;
      else if(o.rot == 180) tRot = 270;
      else if(o.rot == 270) tRot = 180;
      
      game.AddLevelObject(new FireTrap(main, tX, tY, o.ver, o.start, o.open, o.close, tRot));
   }
   
   private void AddMine(DevLevelObject o)
   {
      game.AddLevelObject(new Mine(main, o.x, o.y, o.ver));
   }

   private void AddChain(DevLevelObject o)
   {
      game.AddLevelObject(new Chain(main, o.ver, o.x, o.y, o.alt));
   }
   
   private void AddLevelCrate(DevLevelObject o)
   {
      // Version 6 crates become indestructible crates; every other version is a normal crate with
      // the same trigger and damage data.
      if (o.ver == 6)
      {
         game.AddLevelObject(new IndestructibleCrate(main, o.x, o.y, 6, o.triggerx, o.triggery, o.damage));
      }
      else
      {
         game.AddLevelObject(new Crate(main, o.x, o.y, o.ver, o.triggerx, o.triggery, o.damage));
      }
   }
   
   private void AddLevelCarCrate(DevLevelObject o)
   {
      game.AddLevelObject(new CarCrate(main, o.x, o.y, o.ver, o.alt, 0, "run"));
   }
   
   private void AddHangningCrate(DevLevelObject o)
   {
      game.AddLevelObject(new HangingCrate(main, o.x, o.y, o.ver));
   }
   
   /// <summary>
   /// Picks an enemy class from ver, and for the generic versions from mode, after the weapon and
   /// ammo fixes below. The later fixes override the earlier ones, so nodrop always clears any
   /// weapon set here. A ver or mode combination that no branch handles creates no enemy.
   /// </summary>
   private void AddLevelEnemy(DevLevelObject o)
   {
      if(game.atBounty && !o.notoken) return;   // Don't add any enemies except notoken ones in bounty hunts
      
      // An alt value with no line here, such as 1, keeps the weapon from the level data; ammo is
      // still reset to that weapon's default.
      if (o.ver == 7) // Homerun or bonus goon determine weapon by alt
      {
         if (o.alt == 0) o.weapon = "baseball"; //redcap
         if (o.alt == 2) o.weapon = "crowbar"; //shogun
         if (o.alt == 3) o.weapon = "hockeystick"; //mustache
         if (o.alt == 4) o.weapon = "wrench"; //masked
         if (o.alt == 5) o.weapon = "katana"; //biohazard
         if (o.alt == 6) o.weapon = "hockeystick"; //mirrorblue
         if (o.alt == 7) o.weapon = "crowbar"; //mirrorred
         if (o.alt == 8) o.weapon = "katana"; //mirrorgreen
         o.ammo = main.gameValues.GetWeaponAmmo(o.weapon);
      }
      if (o.ver == 11) // Quick enemy
      {
         o.weapon = "hockeystick";
         o.ammo = 3;
      }
      if(o.nodrop)
      {
         o.weapon = null;
         o.ammo = 0;
      }
      
      if (o.ver == 15) // Cautious
      {
         game.AddLevelObject(new EnemyCautious(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.soundid, o.syncid));
      }
      else if (o.ver == 16) // Sniper
      {
         // Snipers with a mode other than "run", "stand" or "hide" are not created.
         if (o.mode == "run")
         {
            game.AddLevelObject(new EnemySniperRun(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken));
         }
         else if (o.mode == "stand" || o.mode == "hide")
         {
            game.AddLevelObject(new EnemySniperStand(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken));
         }
      }
      else if (o.ver == 17) // Stinger
      {
         game.AddLevelObject(new EnemyStinger(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.waitdoor == "true", o.triggerx, o.triggery, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.armor));
      }
      else if (o.ver == 18) // Jetpack
      {
         game.AddLevelObject(new EnemyJetpack(main, o.x, o.y, o.ver, o.alt, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.soundid, o.syncid));
      }
      else if (o.ver == 19) // Biker
      {
         // A leftx or rightx of 0 or less means no limit on that side, so the range falls back to
         // 0 or int.MaxValue. The same rule is used for motocross and grasshopper enemies.
         int tLimitLeft = 0;
         int tLimitRight = int.MaxValue;
         if (o.leftx > 0) tLimitLeft = o.leftx;
         if (o.rightx > 0) tLimitRight = o.rightx;
         game.AddLevelObject(new EnemyBike(main, o.x, o.y, o.ver, o.alt, tLimitLeft, tLimitRight, 300.0f, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.soundid, o.syncid));
      }
      else if (o.ver == 21) // Motocross
      {
         int tLimitLeft = 0;
         int tLimitRight = int.MaxValue;
         if (o.leftx > 0) tLimitLeft = o.leftx;
         if (o.rightx > 0) tLimitRight = o.rightx;
         game.AddLevelObject(new EnemyMotocross(main, o.x, o.y, o.ver, o.alt, tLimitLeft, tLimitRight, 300.0f, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken, o.soundid, o.syncid));
      }
      else if (o.ver == 20) // Flash
      {
         game.AddLevelObject(new EnemyFlash(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.waitdoor == "true", o.triggerx, o.triggery, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.armor, o.soundid, o.syncid));
      }
      else if (o.ver == 22) // Ninja
      {
         game.AddLevelObject(new EnemyNinja(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken));
      }
      else if (o.ver == 25) // Mech
      {
         game.AddLevelObject(new EnemyMech(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken));
      }
      else if (o.ver == 26) // Grasshopper
      {
         int tLimitLeft = 0;
         int tLimitRight = int.MaxValue;
         if (o.leftx > 0) tLimitLeft = o.leftx;
         if (o.rightx > 0) tLimitRight = o.rightx;
         game.AddLevelObject(new EnemyGrasshopper(main, o.x, o.y, o.ver, o.alt, o.passenger, true, tLimitLeft, tLimitRight, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.soundid, o.syncid));
      }
      else if (o.ver == 27) // Taxi boss
      {
         // The taxi ignores ver and always passes 27, with 0 as the following argument.
         game.AddLevelObject(new EnemyTaxi(main, o.x, o.y, 27, 0, o.alt));
      }
      else if (o.ver == 31) // Practice dummies
      {
         game.AddLevelObject(new EnemyBruceLee(main, o.x, o.y, o.dir, o.ver, o.alt, o.mode, null, 0, false, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken));
      }
      else if (o.ver == 37) // Thunder - Dog monster
      {
         game.AddLevelObject(new EnemyDog(main, o.x, o.y, o.alt, o.dir, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken, o.jump));
      }
      else if (o.ver == 38) // Thunder - Fat Hammer monster
      {
         game.AddLevelObject(new EnemyHammer(main, o.x, o.y, o.alt, o.dir, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken));
      }
      else if (o.ver == 39) // Thunder - Flamer boy
      {
         game.AddLevelObject(new EnemyFlamerBoy(main, o.x, o.y, o.alt, o.dir, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken));
      }
      else if (o.ver == 40) // Thunder - Crab drone
      {
         game.AddLevelObject(new EnemyCrabDrone(main, o.x, o.y, o.alt, o.dir, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken));
      }
      else if (o.ver == 41) // Thunder - Hover drone
      {
         // Unlike bikers, the hover drone receives leftx and rightx as they are, with no defaults
         // for 0.
         game.AddLevelObject(new EnemyHoverDrone(main, o.x, o.y, o.leftx, o.rightx, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken));
      }
      else if (o.ver == 43) // Hoverboarder
      {
         // The hoverboarder takes the px value truncated to an int.
         game.AddLevelObject(new EnemyHoverboard(main, o.x, o.y, (int)o.px, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.notoken));
      }
      else
      {
         // Generic enemies are chosen by mode. "hide" and "stand" build the same EnemyHide with
         // identical arguments.
         if (o.mode == "run")
         {
            game.AddLevelObject(new EnemyRun(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken, o.armor, o.coop));
         }
         else if (o.mode == "hide")
         {
            game.AddLevelObject(new EnemyHide(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken, o.armor, o.coop, o.soundid, o.syncid));
         }
         else if (o.mode == "stand")
         {
            game.AddLevelObject(new EnemyHide(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.triggerx, o.triggery, o.guard, o.fall, o.waitdoor == "true", o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken, o.armor, o.coop, o.soundid, o.syncid));
         }
         else if (o.mode == "stick")
         {
            game.AddLevelObject(new EnemyStick(main, o.x, o.y, o.fall, o.waitdoor == "true", o.alt, o.shooting, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.weapon, o.ammo, o.bountyhurt, o.bountyid, o.jump, o.meds, o.notoken, o.armor, o.coop));
         }
         else if (o.mode == "still")
         {
            game.AddLevelObject(new EnemyStill(main, o.x, o.y, o.ver, o.alt, o.weapon, o.ammo, o.waitdoor == "true", o.triggerx, o.triggery, o.appear, o.appearx, o.appeary, o.appearwidth, o.appearheight, o.appeartime, o.bountyhurt, o.bountyid, o.meds, o.notoken, o.armor, o.coop, o.soundid, o.syncid));
         }
         else if (o.mode == "stash")
         {
            // Stash guys use the path and vehicle data and none of the appear or bounty fields.
            game.AddLevelObject(new EnemyStashGuy(main, o.x, o.y, o.path, o.vehicle, o.alt, o.vehicledir, o.armor));
         }
      }
   }

   /// <summary>
   /// Frees everything this loader holds, then reports to main. The bundle is unloaded 0.3 s after
   /// the call, with false, so objects already loaded from it stay alive. If spawning has not
   /// finished, it waits a single extra 0.2 s and then goes on regardless.
   /// </summary>
   private IEnumerator UnloadLevelAssetBundleAndKill()
   {
      // Unload previous level asset bundle
      if (levelAssetBundle != null)
      {
         yield return new WaitForSeconds(.3f);
         
         levelAssetBundle.Unload(false);
         levelAssetBundle = null;
      }
      
      if (!game.levelObjectsLoaded)  // Pause a little until level objects are loaded
      {
         yield return new WaitForSeconds(.2f);
      }
      
      // Only the JSON request is disposed here; www2 is already disposed by the state that
      // finished it.
      if (www != null)
      {
         www.Dispose();
         www = null;
      }
      
      // Slice references are dropped one by one before the array itself is released.
      if (levelGfxTex != null)
      {
         int tL = levelGfxTex.Length;
         for (int i = 0; i < tL; i++)
         {
            levelGfxTex[i] = null;
         }
      }
      
      // CLEAR:
      levelGfxTex = null;
      levelMaterialTex = null;
      
      isActive = false;
      
      // CLEAR LEVEL DATA:
      devLevelData = null;
      
      // UN - REFERENCE:
      loadLevel = null;
      
      // Final step; main is told only after all of the loader's references have been cleared.
      main.EndDevLoader();
   }

   /// <summary>
   /// Starts the unload coroutine, so cleanup finishes over later frames and not during this call.
   /// </summary>
   public void Kill()
   {
      StartCoroutine(UnloadLevelAssetBundleAndKill());
   }
   
}
