/*
 * Central sound manager for gameplay and menus. Init builds one GameObject full of AudioSources
 * routed to the groups of a MasterMixer, and the rest of the game then calls in to play one-shots,
 * pooled loops, held weapon fire, player and enemy voice lines, music and ambience. Clips live in
 * two dictionaries: audioClips holds clips that stay loaded, and levelClips is filled per level by
 * InitGameSound and the weapon and character loaders, with levelClipsInUse marking which entries
 * ClearUnusedLevelClips keeps. Timed behaviour (weapon loop release, trap and jet tracking, reverb
 * blends, music fades) advances only when FrameEvent is called, and its counters count those
 * calls. Player weapon state sits in parallel p1/p2 fields that SetWeapon fills and the shoot and
 * stop methods read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

/// <summary>
/// Init must run before any other member is used, because every source, both clip dictionaries, the
/// pools and the mixer groups are created there; field initialisers only set up the name tables,
/// timers and a few lists.
/// </summary>
public class Snd : MonoBehaviour
{
    Main main;

    /// <summary>
    /// Main music source; every music start method loads its clip here through Resources.Load, so a
    /// music change replaces the clip on this one source.
    /// </summary>
    AudioSource musicSource;
    /// <summary>
    /// Second music source that holds either an intro part playing ahead of the delayed main loop,
    /// or the outgoing track during a crossfade; the volume, pitch, pause and mixer group setters
    /// change it together with musicSource.
    /// </summary>
    AudioSource musicIntroSource;
    /// <summary>
    /// The single GameObject that every AudioSource in this class is added to as a component,
    /// including sources added later when a pool runs dry.
    /// </summary>
    GameObject snd;
    /// <summary>
    /// Unpanned effect source; all calls use PlayOneShot, so many clips can overlap on it without
    /// cutting each other off.
    /// </summary>
    AudioSource effectSource;
    /// <summary>
    /// Five effect sources, each fixed at one pan value from panArray; PlayGameSound,
    /// PlayLevelGameSound and StartEnemyLoop snap a requested pan to one of these slots, because
    /// clips played with PlayOneShot share their source's pan.
    /// </summary>
    AudioSource[] panSources;
    float[] panArray;
    /// <summary>
    /// One shared source for the closing clips of stopped enemy loops, so starting a new end clip
    /// replaces whatever end clip was still set on it.
    /// </summary>
    AudioSource enemyEndSource;
    AudioSource ambienceSource;
    /// <summary>
    /// Clips that stay loaded across levels, keyed by id or by clip name.
    /// </summary>
    public Dictionary<string, AudioClip> audioClips;
    /// <summary>
    /// Clips that are loaded per level and per character; many weapon, voice and effect methods
    /// index this by fixed ids, so those ids must have been added for the current level first.
    /// </summary>
    public Dictionary<string, AudioClip> levelClips;

    /// <summary>
    /// Starts as muted, but the mixer is only touched when SetMuteEffects or SetBaseSoundVolume is
    /// called.
    /// </summary>
    bool effectsMute = true;
    bool musicMute;
    float soundVolume = 1;
    float musicVolume = 1;
    public bool copyrightedMusic = true;

    /// <summary>
    /// Set for the length of one PlayVoiceFromAssetBundle run; PlayVoiceAsync refuses a new request
    /// while it is true, so only one such bundle load runs at a time.
    /// </summary>
    bool voiceLoading;
    /// <summary>
    /// Set by PlayPlayerLevelClip before its bundle coroutine starts and cleared when the asset
    /// request ends, so a player comment counts as talking while it is still loading.
    /// </summary>
    bool playerVoiceLoading;

    /// <summary>
    /// Player 1 voice source; PlayPlayerClip plays comments here, and a new comment replaces the
    /// running one.
    /// </summary>
    AudioSource p1Voice;
    /// <summary>
    /// Player 1 weapon source for the shot clip or the held-fire loop, as set by SetWeapon.
    /// </summary>
    AudioSource p1Source1;
    /// <summary>
    /// Player 1 companion source for the end, start or charge clip; the minigun and gatling methods
    /// also swap clips on it directly.
    /// </summary>
    AudioSource p1Source2;
    AudioSource menuSource;
    AudioSource noDuckSource;
    AudioSource trapSource;
    /// <summary>
    /// Each entry holds a trap's x position in x and, in y, the Time.time at which that trap's clip
    /// finishes.
    /// </summary>
    List<Vector2> trapX = new List<Vector2>(); 
    /// <summary>
    /// Time.time of the last trap clip actually started, used to space retriggers at least 0.1 s
    /// apart.
    /// </summary>
    float lastTrapSound;

    /// <summary>
    /// One pooled looping source shared by every object in jetObjects; it is returned to the pool
    /// when the last object is removed.
    /// </summary>
    AudioSource jetSource;
    List<GeneralObject> jetObjects = new List<GeneralObject>();

    /// <summary>
    /// True when player 1's weapon has a held-fire loop; false means PlayShoot plays the clip once
    /// per shot.
    /// </summary>
    bool p1Loop;
    /// <summary>
    /// True while player 1's loop is sounding; FrameEvent ducks music and counts frames only while
    /// this is set.
    /// </summary>
    bool p1Looping;
    /// <summary>
    /// Length of player 1's loop clip, used to schedule the end clip for when the current loop pass
    /// finishes.
    /// </summary>
    float p1LoopLength;
    /// <summary>
    /// Minimum number of FrameEvent calls since the last shot before player 1's loop may be ended
    /// by releasing the fire key.
    /// </summary>
    int p1WeaponTime;
    /// <summary>
    /// FrameEvent calls since the last shoot call; each shoot method resets it to 0.
    /// </summary>
    int p1LoopTime;

    /// <summary>
    /// Player 2 counterparts of the player 1 voice, weapon sources and loop state above, with the
    /// same meanings.
    /// </summary>
    AudioSource p2Voice;
    AudioSource p2Source1;
    AudioSource p2Source2;
    bool p2Loop;
    bool p2Looping;
    float p2LoopLength;
    int p2WeaponTime;
    int p2LoopTime;

    /// <summary>
    /// Weapon tag from SetWeapon; null selects the generic loop ending (end clip queued after the
    /// current pass), while "uzi", "flamer", "minigun", "autoblaster" and "blaster" select their
    /// own start and stop handling.
    /// </summary>
    string p1Weapon;
    string p2Weapon;

    /// <summary>
    /// Number of idle sources in enemyLoopSource; the get and return methods keep it equal to the
    /// list size, and it starts at the number Init creates.
    /// </summary>
    int enemyLoopSourceLength = 8;
    List<AudioSource> enemyLoopSource;

    /// <summary>
    /// Idle count for voicesLoopSource, maintained the same way.
    /// </summary>
    int voicesLoopSourceLength = 2;
    List<AudioSource> voicesLoopSource;
    
    /// <summary>
    /// Idle count for menuLoopSource, maintained the same way.
    /// </summary>
    int menuLoopSourceLength = 1;
    List<AudioSource> menuLoopSource;

    /// <summary>
    /// Set from outside to force player 1's loop to end on the next FrameEvent check even while
    /// fire is still held; FrameEvent clears it again.
    /// </summary>
    public bool p1Slide;
    public bool p2Slide;

    /// <summary>
    /// Time.time stamps of the last chunk, gore explosion and small splash, each spacing its sound
    /// at least 0.1 s apart.
    /// </summary>
    float chunkTime;
    float goreExplodeTime;
    float waterSplashSmallTime;

    /// <summary>
    /// Ids in audioClips; PlayRicochet picks one of all fifteen at random.
    /// </summary>
    string[] ricochetArray = new string[] {
            "Ricochet1",
            "Ricochet2",
            "Ricochet3",
            "Ricochet4",
            "Ricochet5",
            "Ricochet6",
            "Ricochet7",
            "Ricochet8",
            "Ricochet9",
            "Ricochet10",
            "Ricochet11",
            "Ricochet12" ,
            "Ricochet13",
            "Ricochet14" ,
            "Ricochet15"
        };

    string[] ricochetHArray = new string[] {
            "RicochetH1",
            "RicochetH2",
            "RicochetH3",
            "RicochetH4",
            "RicochetH5",
            "RicochetH6",
            "RicochetH7",
            "RicochetH8"
        };

    string[] concreteArray = new string[] {
            "Concrete1",
            "Concrete2" ,
            "Concrete3" ,
            "Concrete4" ,
            "Concrete5" ,
            "Concrete6"
        };

    string[] glassArray = new string[] {
            "Glass1",
            "Glass2",
            "Glass3",
            "Glass4",
            "Glass5",
            "Glass6"
        };

    string[] barrelArray = new string[] {
            "Barrel1",
            "Barrel2" ,
            "Barrel3",
            "Barrel4"
        };

    string[] woodArray = new string[] {
            "Wood1",
            "Wood2" ,
            "Wood3" ,
            "Wood4"
        };

    string[] metalArray = new string[] {
            "Metal1",
            "Metal2",
            "Metal3",
            "Metal4"
        };

    /// <summary>
    /// Ids in audioClips; PlayBulletWhoosh picks one of all six at random.
    /// </summary>
    string[] bulletWhoosh = new string[] {
            "BulletWhoosh1",
            "BulletWhoosh2" ,
            "BulletWhoosh3",
            "BulletWhoosh4" ,
            "BulletWhoosh5" ,
            "BulletWhoosh6"          
        };

    /// <summary>
    /// Frames of ducking left; FrameEvent counts it down and raises music volume back toward 1.
    /// </summary>
    int musicDuck;
    /// <summary>
    /// "none", "crossfade" or "fade"; FrameEvent runs the crossfade, fade or duck step in that
    /// order of precedence, so ducking is skipped while any fade runs.
    /// </summary>
    string musicStatus = "none";
    /// <summary>
    /// Frames elapsed in the current fade; transitionMusicTime is the crossfade length in frames.
    /// </summary>
    int fadeMusicTime;
    int transitionMusicTime;

    /// <summary>
    /// Ids in audioClips for unarmoured impacts; armorArray is filled in Init with "ArmorHit1" to
    /// "ArmorHit7".
    /// </summary>
    string[] impactArray = new string[] { "Impact1", "Impact2", "Impact3" };
    string[] armorArray;

    /// <summary>
    /// Time of the last impact in milliseconds (Time.time * 1000), for a 100 ms gap.
    /// </summary>
    float impactTime;

    /// <summary>
    /// Random pool for PlayShell's default case; "shell2" and "shell3" are picked directly for
    /// fixed versions.
    /// </summary>
    string[] shellArray = new string[] {
        "Shell1_1",
        "Shell1_2",
        "shell1" };

    /// <summary>
    /// lastShellTime and bulletWhooshTime hold milliseconds, while explosionTime holds seconds.
    /// </summary>
    float lastShellTime;
    float explosionTime;
    float bulletWhooshTime;

    /// <summary>
    /// Millisecond stamp shared by all ricochet and surface-hit methods, so any of them played
    /// within 100 ms of another is skipped.
    /// </summary>
    float lastHitTime;
    /// <summary>
    /// Time.time of the last kick, for a 0.1 s gap.
    /// </summary>
    float lastKick;

    /// <summary>
    /// Rotating suffixes: step counters run 1 to 6, and attackNr keeps one counter per gender value
    /// 1 and 2.
    /// </summary>
    int stepArmorNr;
    int stepNr;
    int[] attackNr = new int[2];

    
    float[] pausedAudioVolumes;
    AudioSource[] pausedAudios;

    public AudioMixer masterMixer;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup effectsGroup;
    public AudioMixerGroup voicesGroup;
    public AudioMixerGroup menuGroup;
    public AudioMixerGroup noDuckGroup;

    string musicAddress;

    /// <summary>
    /// Flat table of reverb presets with 14 mixer parameters per preset; preset n (1-based)
    /// occupies indices (n-1)*14 to (n-1)*14+13, and entry i goes to the exposed mixer parameter
    /// "Param"+i.
    /// </summary>
    float[] reverbValues = { 0, -1000, -800, 1.49f, 0.67f, -2273f, 0.0f, -1691f, 0.011f, 50.0f, 100.0f, 5000.0f, 0.0f, 250.0f, 0.0f, -1000, -6000, 0.17f, 0.10f, -1204f, 0.001f, 207f, 0.002f, 100.000f, 100.0f, 5000.0f, 0.0f, 250.0f, 0.0f, -1000, -237, 2.70f, 0.79f, -1214f, 0.013f, 395f, 0.020f, 100.0f, 100.0f, 5000.0f, 0.0f, 250.0f, 0.0f, -1000, -1200f, 1.49f, 0.54f, -370, 0.007f, 1030.0f, 0.011f, 100.0f, 60.0f, 5000.0f, -2388.0f, 329.0f, 0.0f, -1000, -300f, 2.31f, 0.64f, -1500f, 0.012f, 83f, 0.017f, 100f, 100f, 5000f, 0f, 250f, 0f, -1000, -500f, 3.92f, 0.7f, -2767f, 0.02f, -430f, 0.029f, 100f, 100f, 5000f, 0f, 250f, 0f, -1000, -1000f, 7.89f, 0.23f, -602f, 0.02f, -289f, 0.03f, 100f, 100f, 5000f, 0f, 250f, 0f, -1000, -374f, 6.77f, 0.426f, -157f, 0.254f, -1314f, 0.1f, 100f, 100f, 5000f, -1825f, 250.0f, 0.0f, -1000, -1000f, 2.81f, 0.14f, 429f, 0.014f, 1023f, 0.021f, 80f, 60f, 5000, -1000f, 250f };
    
    /// <summary>
    /// Current, start and target value of each of the 14 reverb parameters during a transition.
    /// </summary>
    reverbVal[] reverbArray;
    /// <summary>
    /// reverbTime counts frames into a blend (30 in all), and reverbId is the last preset
    /// requested, 0 until the first SetReverb or SetReverbInstant.
    /// </summary>
    bool doReverbChange;
    int reverbTime;
    int reverbId;

    /// <summary>
    /// Ids in audioClips; PlayPunch picks one of the three at random.
    /// </summary>
    string[] punchVer = new string[] { "punch1", "punch2", "punch3" };

    /// <summary>
    /// Set while event or epic music replaces the area music; GotoLevelMusic only restarts area
    /// music when it is true.
    /// </summary>
    public bool playingSpecialMusic;
    public bool playingBountyMusic;

    /// <summary>
    /// Base folder of each player's comment bundles under streamingAssets, indexed by playerNr - 1
    /// and lowercased to match bundle file names.
    /// </summary>
    string[] commentPath;

    struct reverbVal
    {
        public float from;
        public float to;
        public float val;
    }

    /// <summary>
    /// Rotating suffixes for bird sounds: idle runs 1 to 3, fly runs 1 to 4.
    /// </summary>
    int birdIdleNr;
    int birdFlyNr;

    /// <summary>
    /// Level clip ids requested since the last ClearUnusedLevelClips; anything in levelClips that
    /// is not listed here gets unloaded by that call.
    /// </summary>
    List<string> levelClipsInUse = new List<string>();
    /// <summary>
    /// Resource folder of the character whose P1_/P2_ clips are currently loaded, so InitGameSound
    /// can keep them when the same character plays again.
    /// </summary>
    string p1inUse;
    string p2inUse;

    public string GetAudioSourceIdentifier(AudioSource inSource) {
        return "sound";
    }

    public float GetBaseSoundVolume() {
        return soundVolume;
    }

    /// <summary>
    /// Stores the 0..1 slider value in preferences, reapplies the effects mute state with the new
    /// level, and sets the menu group, which is not muted with effects.
    /// </summary>
    public void SetBaseSoundVolume(float inVol) {

        main.preferences.SetFloat("SoundVolume", inVol);

        soundVolume = inVol;
        SetMuteEffects(effectsMute);
        masterMixer.SetFloat("menuVolume", GetAudioVol(soundVolume));

    }

    /// <summary>
    /// A muted group is set to -80 dB, the bottom of GetAudioVol's range; unmuting restores the
    /// level from soundVolume.
    /// </summary>
    public void SetMuteEffects(bool inMute) {

        effectsMute = inMute;

        if (effectsMute) {
            masterMixer.SetFloat("effectVolume", -80);
        } else {
            masterMixer.SetFloat("effectVolume", GetAudioVol(soundVolume));
        }
    }

    public float GetBaseMusicVolume() {
        return musicVolume;
    }

    /// <summary>
    /// Stores the 0..1 music slider in preferences and reapplies the music mute state with the new
    /// level.
    /// </summary>
    public void SetBaseMusicVolume(float inVol) {

        main.preferences.SetFloat("MusicVolume", inVol);

        musicVolume = inVol;
        SetMuteMusic(musicMute);

    }

    public void SetMuteMusic(bool inMute) {

        musicMute = inMute;

        if (musicMute) {
            masterMixer.SetFloat("musicVolume", -80);
        } else {
            masterMixer.SetFloat("musicVolume", GetAudioVol(musicVolume));
        }
    }

    /// <summary>
    /// Maps a 0..1 slider to mixer decibels on a curve that keeps most of the range audible: 1
    /// gives 0 dB, 0.5 gives 0.5^0.2 ≈ 0.87 and so about -10.4 dB, 0.1 gives about -29.5 dB, and 0
    /// gives -80 dB.
    /// </summary>
    public float GetAudioVol(float inVol) {
        return Mathf.Lerp(-80, 0, Mathf.Pow(inVol, 0.2f));
    }

    /// <summary>
    /// Loads synchronously from Resources the first time an id is seen and asks Unity to load its
    /// audio data; later calls with the same id are ignored even if the address differs.
    /// </summary>
    public void AddAudioClip(string inId, string inAddress) {

        if(audioClips.ContainsKey(inId)) {
            return;
        }
        AudioClip tClip = Resources.Load<AudioClip>(inAddress);
        audioClips.Add(inId, tClip);
        tClip.LoadAudioData();
    }

    public void AddLevelClip(string inId, string inAddress) {

        // The id is marked as in use before the cache check, so a clip that is already loaded
        // still survives the next ClearUnusedLevelClips.
        if (!levelClipsInUse.Contains(inId)) {
            levelClipsInUse.Add(inId);
        }

        // A cached clip whose data has been unloaded is dropped and requested again; a cached clip
        // in any other load state is kept as is.
        if (levelClips.ContainsKey(inId)) {
            if (levelClips[inId].loadState == AudioDataLoadState.Unloaded) {
                main.Trace("***** Removing Unloaded sound file for id:" + inId);
                levelClips.Remove(inId);
            } else {
                return;
            }
        }
        // Loading itself is handed to main.loadManager under the same id.
        main.loadManager.LoadLevelClip(inId, inAddress);
    }

    /// <summary>
    /// Diagnostic only: traces every level clip whose audio data is unloaded and changes nothing.
    /// </summary>
    public void CheckUnloadedLevelClips() {

        foreach (KeyValuePair<string, AudioClip> tClip in levelClips) {
            if (tClip.Value.loadState == AudioDataLoadState.Unloaded) {
                main.Trace("Level clip: " + tClip.Value.name + " is UNLOADED!!!");
            }
        }
    }

    /// <summary>
    /// Marks the id as in use even when it is already cached, so the list can hold the same id more
    /// than once; Contains checks are unaffected.
    /// </summary>
    public void AddLevelClipFile(string inId, AudioClip inClip) {

        levelClipsInUse.Add(inId);

        if (levelClips.ContainsKey(inId)) {
            return;
        }
        levelClips.Add(inId, inClip);
        inClip.LoadAudioData();
    }

    /// <summary>
    /// Keyed by the clip's own name; a second clip with the same name is ignored.
    /// </summary>
    public void AddAudioClipFile(AudioClip inClip) {
        if (audioClips.ContainsKey(inClip.name)) {
            return;
        }
        audioClips.Add(inClip.name, inClip);
        inClip.LoadAudioData();
    }

    /// <summary>
    /// Throws KeyNotFoundException if the id was never added.
    /// </summary>
    public float GetLevelClipLength(string inId) {
        return levelClips[inId].length;
    }


    public void Init(Main inMain) {
        this.main = inMain;


        // Every source created below is a component of this one new GameObject.
        snd = new GameObject("Sound");

        audioClips = new Dictionary<string, AudioClip>();
        levelClips = new Dictionary<string, AudioClip>();

        //craft reverbs
        reverbArray = new reverbVal[14];

        // Seeds the current parameter values with preset 1, even though reverbId stays 0, so the
        // first SetReverb always blends from preset 1's values.
        for (int i = 0; i < 14; i++) {
            reverbVal tReverb = new reverbVal();
            tReverb.val = reverbValues[i];
            reverbArray[i] = tReverb;
        }

        // Unity plays lower priority numbers first when voices run short: music (64) comes before
        // weapon sources (80), player voices (96) and pooled loop sources (112), and unset sources
        // keep Unity's default of 128.
        p1Voice = snd.AddComponent<AudioSource>();
        p1Voice.priority = 96;
        p1Source1 = snd.AddComponent<AudioSource>();
        p1Source1.priority = 80;
        p1Source2 = snd.AddComponent<AudioSource>();
        p1Source2.priority = 80;

        p2Voice = snd.AddComponent<AudioSource>();
        p2Voice.priority = 96;
        p2Source1 = snd.AddComponent<AudioSource>();
        p2Source1.priority = 80;
        p2Source2 = snd.AddComponent<AudioSource>();
        p2Source2.priority = 80;

        musicSource = snd.AddComponent<AudioSource>();
        musicSource.priority = 64;
        musicIntroSource = snd.AddComponent<AudioSource>();
        musicIntroSource.priority = 64;
        effectSource = snd.AddComponent<AudioSource>();
        noDuckSource = snd.AddComponent<AudioSource>();
        enemyEndSource = snd.AddComponent<AudioSource>();
        menuSource = snd.AddComponent<AudioSource>();
        ambienceSource = snd.AddComponent<AudioSource>();

        // Music ignores reverb zones, and the menu source bypasses its own effects.
        musicSource.bypassReverbZones = true;
        musicIntroSource.bypassReverbZones = true;
        menuSource.bypassEffects = true;

        // The mixer is loaded from Resources, replacing any mixer assigned in the inspector; the
        // exposed parameters "effectVolume", "musicVolume", "menuVolume" and "Param0" to "Param13"
        // are set on it elsewhere in this class.
        masterMixer = Resources.Load("MasterMixer") as AudioMixer;

        // Each lookup takes the first group whose name matches.
        voicesGroup = masterMixer.FindMatchingGroups("Voices")[0];
        effectsGroup = masterMixer.FindMatchingGroups("Effects")[0];
        musicGroup = masterMixer.FindMatchingGroups("Music")[0];
        menuGroup = masterMixer.FindMatchingGroups("Menu")[0];
        noDuckGroup = masterMixer.FindMatchingGroups("NoDuck")[0];

        p1Voice.outputAudioMixerGroup = p2Voice.outputAudioMixerGroup = voicesGroup;
        // Player weapon sources, the plain effect source and the enemy end source share the
        // Effects group, so they follow the effects mute and volume.
        p1Source1.outputAudioMixerGroup = p1Source2.outputAudioMixerGroup = p2Source1.outputAudioMixerGroup = p2Source2.outputAudioMixerGroup = effectSource.outputAudioMixerGroup = enemyEndSource.outputAudioMixerGroup = effectsGroup;
        noDuckSource.outputAudioMixerGroup = noDuckGroup;
        musicSource.outputAudioMixerGroup = musicIntroSource.outputAudioMixerGroup = musicGroup;
        menuSource.outputAudioMixerGroup = menuGroup;
        // Ambience goes to the NoDuck group, not to Music, so the music volume and mute do not
        // reach it.
        ambienceSource.outputAudioMixerGroup = noDuckGroup;
        
        panSources = new AudioSource[5];
        // With the mapping used by PlayGameSound, slot 0 covers the far left and slot 4 the far
        // right.
        panArray = new float[] { -0.8f, -0.4f, 0f, 0.4f, 0.8f };
        for (int i = 0; i < 5; i++) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.panStereo = panArray[i];
            tSource.outputAudioMixerGroup = effectsGroup;
            panSources[i] = tSource;
        }

        // Pre-fills the enemy pool with eight sources; GetEnemyAudioSource adds more when it is
        // empty.
        enemyLoopSource = new List<AudioSource>();
        for (int i = 0; i < enemyLoopSourceLength; i++) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.priority = 112;
            tSource.outputAudioMixerGroup = effectsGroup;
            enemyLoopSource.Add(tSource);
        }

        voicesLoopSource = new List<AudioSource>();
        for (int i = 0; i < voicesLoopSourceLength; i++) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.priority = 112;
            tSource.outputAudioMixerGroup = voicesGroup;
            voicesLoopSource.Add(tSource);
        }

        // The menu pool starts with one source that bypasses reverb zones like the music sources.
        menuLoopSource = new List<AudioSource>();
        for (int i = 0; i < menuLoopSourceLength; i++) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.outputAudioMixerGroup = menuGroup;
            tSource.bypassReverbZones = true;
            menuLoopSource.Add(tSource);
        }

        armorArray = new string[7];
        for (int i = 1; i <= 7; i++) {
            armorArray[i - 1] = "ArmorHit" + i;
        }

        jetObjects = new List<GeneralObject>();

        // Builds, per voice category and for each of three character slots, a shuffled play order
        // and a cursor starting at 0; PlayPlayerLevelClip walks these so lines do not repeat until
        // all have played.
        voiceClipOrder = new Dictionary<string, int[][]>();
        playerVoiceIndex = new Dictionary<string, int[]>();
        foreach (KeyValuePair<string, int[]> tNumbers in voiceClipCounts) {
            playerVoiceIndex.Add(tNumbers.Key, new int[3]);
            voiceClipOrder.Add(tNumbers.Key, new int[3][]);
            voiceClipOrder[tNumbers.Key][0] = GetMixedIntArray(tNumbers.Value[0]);
            voiceClipOrder[tNumbers.Key][1] = GetMixedIntArray(tNumbers.Value[1]);
            voiceClipOrder[tNumbers.Key][2] = GetMixedIntArray(tNumbers.Value[2]);
        }
    }

    /// <summary>
    /// Unloads and forgets every level clip; levelClipsInUse is left unchanged.
    /// </summary>
    public void ClearLevelClips() {

        foreach (KeyValuePair<string, AudioClip> tClip in levelClips) {
            tClip.Value.UnloadAudioData();
        }

        levelClips.Clear();
    }

    /// <summary>
    /// Matches with Contains, not StartsWith, so any key containing the prefix anywhere is removed.
    /// </summary>
    public void ClearPlayerLevelClips(string inP = "P1_") {

        List<string> tToRemove = new List<string>();

        foreach (KeyValuePair<string, AudioClip> tClip in levelClips) {
            if (tClip.Key.Contains(inP)) {
                tToRemove.Add(tClip.Key);
            }
        }

        // Removal happens after enumeration because a Dictionary cannot be modified while it is
        // being enumerated.
        foreach (string iClip in tToRemove) {

            levelClips[iClip].UnloadAudioData();

            levelClips.Remove(iClip);
        }
        tToRemove.Clear();
    }

    /// <summary>
    /// Call this after the current level's clips have been requested: InitGameSound empties
    /// levelClipsInUse first, so calling this before those requests would unload every level clip.
    /// </summary>
    public void ClearUnusedLevelClips() {

        main.Trace("Snd - Clear Level Clips... ");

        List<string> tToRemove = new List<string>();

        foreach (KeyValuePair<string, AudioClip> tClip in levelClips) {
            if (!levelClipsInUse.Contains(tClip.Key)) {
                tToRemove.Add(tClip.Key);
            }
        }

        foreach (string iClip in tToRemove) {

            levelClips[iClip].UnloadAudioData();

            levelClips.Remove(iClip);
        }

        tToRemove.Clear();
        // Resets the marks so the next level starts from an empty in-use set.
        levelClipsInUse.Clear();
    }

    public void InitGameSound(bool inKeepLevelClips = false) {
        // Clears the marks so that only clips requested from here on count as in use for this
        // level.
        levelClipsInUse.Clear();

        //comments
        commentPath = new string[2];
        // Player 1's comment bundle folder, lowercased to match bundle file names.
        commentPath[0] = Application.streamingAssetsPath + "/audio/player/" + main.gameData.player1Character.ToString().Replace('I', 'i').ToLower() + "/comments/";
        string tP1Address = "Audio/Player/" + main.gameData.player1Character + "/" + main.gameData.player1Character;

        // The same character's clips are only kept if the reference clip P1_Landing is present and
        // fully loaded; otherwise the cache is forgotten so all P1_ clips are reloaded.
        if (p1inUse == tP1Address) {
            if (!levelClips.ContainsKey("P1_Landing") || levelClips["P1_Landing"].loadState != AudioDataLoadState.Loaded) {
                p1inUse = "";
            }
        }

        // On a character change (or a forgotten cache) all old P1_ clips are unloaded before the
        // new set is requested.
        if (p1inUse != tP1Address) {
            ClearPlayerLevelClips("P1_");
            p1inUse = tP1Address;
        }

        AddLevelClip("P1_Landing", tP1Address + "/Landing");
        AddLevelClip("P1_LandingHeavy", tP1Address + "/LandingHeavy");
        AddLevelClip("P1_Jump", tP1Address + "/Jump");
        AddLevelClip("P1_Dash", tP1Address + "/Dash");
        AddLevelClip("P1_DashAir", tP1Address + "/DashAir");
        AddLevelClip("P1_DashLand", tP1Address + "/DashLand");
        // Requests P1_FootStep1 to P1_FootStep10.
        for (int i = 1; i <= 10; i++) {
            AddLevelClip("P1_FootStep" + i, tP1Address + "/FootStep" + i);
        }

        AddLevelClip("P1_Die", "Audio/Player/" + main.gameData.player1Character + "/Comments/Damage/Dying");
        AddLevelClip("P1_Fall", "Audio/Player/" + main.gameData.player1Character + "/Comments/Damage/DyingFalling");
        AddLevelClip("P1_Hazard", "Audio/Player/" + main.gameData.player1Character + "/Comments/Damage/DyingHazard");

        // Adds P1_Hurt_1 to P1_Hurt_n, where n comes from voiceClipCounts for player 1's
        // character.
        AddPlayerVoiceClips(1, "Hurt", "/Comments/Damage/Hurt");

        if (main.gameData.gameMode == GameMode.Arcade) {
            InitArcadeModeSound();
        }
        // Runs after commentPath is allocated above, which InitTwoPlayerSound relies on.
        if (main.gameData.players == 2) {
            InitTwoPlayerSound();
        }

        // Runs last so character and start-weapon clips are also marked in use for this level.
        InitCharacterSound();
    }

    /// <summary>
    /// True only when the id exists and its audio data is fully loaded; false while loading,
    /// unloaded or failed.
    /// </summary>
    public bool IsLevelClipOK(string inName) {
        if (!levelClips.ContainsKey(inName)) {
            return false;
        }
        if (levelClips[inName].loadState != AudioDataLoadState.Loaded) {
            return false;
        }
        return true;
    }

    public void InitArcadeModeSound() {
        //arcade mode sounds
        string tPath = "audio/arcade/";
        AddLevelClip("DoubleKill", tPath + "DoubleKill");
        AddLevelClip("MultiKill", tPath + "MultiKill");
        AddLevelClip("OverKill", tPath + "OverKill");
        AddLevelClip("FireKill", tPath + "FireKill");
        AddLevelClip("KickBarrel", tPath + "KickBarrel");
        AddLevelClip("KickShaft", tPath + "KickShaft");
        AddLevelClip("KickShotgun", tPath + "KickShotgun");
        AddLevelClip("KillExplosion", tPath + "KillExplosion");
        AddLevelClip("KillSwapGuns", tPath + "KillSwapGuns");
        AddLevelClip("MeleeKill", tPath + "MeleeKill");
        AddLevelClip("BerserkStart", tPath + "BerserkStart");
        AddLevelClip("LetterType", tPath + "LetterType");
        AddLevelClip("ContinueBeep", tPath + "ContinueBeep");
        AddLevelClip("GameOverVoice", tPath + "GameOverVoice");
        AddLevelClip("TonyCounter", tPath + "TonyCounter");
        AddLevelClip("LifeCounter", tPath + "LifeCounter");
        AddLevelClip("Life", tPath + "Life");
        AddLevelClip("TonyLaugh", tPath + "TonyLaugh");
    }

    public void InitTwoPlayerSound() {
        // Requires commentPath to have been created by InitGameSound; it fills slot 1 for player
        // 2.
        commentPath[1] = Application.streamingAssetsPath + "/audio/player/" + main.gameData.player2Character.ToString().Replace('I', 'i').ToLower() + "/comments/";
        string tP2Address = "Audio/Player/" + main.gameData.player2Character + "/" + main.gameData.player2Character;

        // Same keep-or-reload rule as for player 1, checked on P2_Landing.
        if (p2inUse == tP2Address) {
            if (!levelClips.ContainsKey("P2_Landing") || levelClips["P2_Landing"].loadState != AudioDataLoadState.Loaded) {
                p2inUse = "";
            }
        }

        if (p2inUse != tP2Address) {
            ClearPlayerLevelClips("P2_");
            p2inUse = tP2Address;
        }

        AddLevelClip("P2_Landing", tP2Address + "/Landing");
        AddLevelClip("P2_LandingHeavy", tP2Address + "/LandingHeavy");
        AddLevelClip("P2_Jump", tP2Address + "/Jump");
        AddLevelClip("P2_Dash", tP2Address + "/Dash");
        AddLevelClip("P2_DashAir", tP2Address + "/DashAir");
        AddLevelClip("P2_DashLand", tP2Address + "/DashLand");
        for (int i = 1; i <= 10; i++) {
            AddLevelClip("P2_FootStep" + i, tP2Address + "/FootStep" + i);
        }
        AddLevelClip("P2_Die", "Audio/Player/" + main.gameData.player2Character + "/Comments/Damage/Dying");
        AddLevelClip("P2_Fall", "Audio/Player/" + main.gameData.player2Character + "/Comments/Damage/DyingFalling");
        AddLevelClip("P2_Hazard", "Audio/Player/" + main.gameData.player2Character + "/Comments/Damage/DyingHazard");
        AddPlayerVoiceClips(2, "Hurt", "/Comments/Damage/Hurt");

        AddLevelClip("Player1Retired", "Audio/Messages/Player1Retired");
        AddLevelClip("Player2Retired", "Audio/Messages/Player2Retired");
    }

    /// <summary>
    /// Adds the throwable clips tied to each character picked by either player, then the start
    /// weapon's clips unless it is the default "maingun".
    /// </summary>
    public void InitCharacterSound() {
        if (main.gameData.player1Character == Character.Mamba || main.gameData.player2Character == Character.Mamba) {
            AddLevelClipsFromId("tomahawk");
        }
        if (main.gameData.player1Character == Character.SawJaw || main.gameData.player2Character == Character.SawJaw) {
            AddLevelClipsFromId("boomerang");
        }
        if (main.gameData.player1Character == Character.MowMan || main.gameData.player2Character == Character.MowMan) {
            AddLevelClipsFromId("knife");

            // The extra explosion clip is only requested at Difficulty 3.
            if (main.gameData.Difficulty == 3) {
                AddLevelClip("MowManExplode", "Audio/Player/MowMan/Comments/Damage/MowManExplode");
            }
        }

        if (main.gameData.startWeapon != "maingun") {
            AddLevelClipsFromId(main.gameData.startWeapon);
        }
    }

    /// USED FOR CYCLING THROUGH A SET OF CLIPS
    public int[] GetMixedIntArray(int inSize) {

        // Fills 1..n and then swaps each slot with a random slot, giving a permutation of 1..n;
        // values start at 1 to match clip suffixes such as "Hurt1". For n = 4, [1,2,3,4] might
        // become [3,1,4,2].
        int[] tToReturn = new int[inSize];

        for (int i = 0; i < tToReturn.Length; i++) {
            tToReturn[i] = i + 1;
        }
        for (int i = 0; i < tToReturn.Length; i++) {
            int rnd = Random.Range(0, tToReturn.Length);
            int temp = tToReturn[rnd];
            tToReturn[rnd] = tToReturn[i];
            tToReturn[i] = temp;
        }
        return tToReturn;
    }

    /// <summary>
    /// Same 1..n numbering as GetMixedIntArray but left in order.
    /// </summary>
    public int[] GetSortedIntArray(int inSize) {

        int[] tToReturn = new int[inSize];
        for (int i = 0; i < tToReturn.Length; i++) {
            tToReturn[i] = i + 1;
        }

        return tToReturn;
    }

    public void AddPlayerVoiceClips(int inPlayerNr, string inName, string inPath) {

        // Clip count for this category and the player's character, indexed by the character's enum
        // value, so that value must be 0, 1 or 2.
        int tMax = voiceClipCounts[inName][(int)(inPlayerNr == 1 ? main.gameData.player1Character : main.gameData.player2Character)];

        // Ids get an underscore before the number but paths do not: with 5 clips,
        // "P1_Hurt_1".."P1_Hurt_5" load from ".../Comments/Damage/Hurt1".."Hurt5".
        inName = (inPlayerNr == 1 ? "P1_" : "P2_") + inName + "_";
        inPath = "Audio/Player/" + (inPlayerNr == 1 ? main.gameData.player1Character : main.gameData.player2Character) + inPath;
        for (int iNr = 0; iNr < tMax; iNr++) {
            AddLevelClip(inName + (iNr + 1), inPath +  (iNr + 1));

        }
    }

    /// <summary>
    /// Requests the level clips a weapon or throwable needs, using the ids that SetWeapon,
    /// PlayClaimGun and PlayClaimThrowable look up, so those ids must stay in step with this
    /// switch.
    /// </summary>
    public void AddLevelClipsFromId(string inVer) {

        switch (inVer) {
            // These weapons need no level clips but still fall through to the weapon sign request
            // below.
            case "shotgun":
            case "autoshotgun":
            case "uzi":
            case "m60":
            case "ak47":
                break;
            case "m2":
                AddLevelClip("M2Loop", "Audio/Weapons/M2Loop");
                AddLevelClip("M2End", "Audio/Weapons/M2End");
                break;
            case "sawedoff":
                AddLevelClip("Sawed_offReload", "Audio/Weapons/Sawed_offReload");
                break;
            case "law":
                AddLevelClip("LAW", "Audio/Weapons/LAW");
                AddLevelClip("LAWReload", "Audio/Weapons/LAWReload");
                break;
            case "flamer":
                AddLevelClip("FlamerStart", "Audio/Weapons/FlamerStart");
                AddLevelClip("FlamerLoop", "Audio/Weapons/FlamerLoop");
                AddLevelClip("FlamerEnd", "Audio/Weapons/FlamerEnd");
                break;
            case "thumper":
                AddLevelClip("Thumper", "Audio/Weapons/Thumper");
                AddLevelClip("ThumperReload", "Audio/Weapons/ThumperReload");
                break;
            case "baseball":
                AddLevelClip("BaseballHit", "Audio/Weapons/BaseballHit");
                AddLevelClip("BaseballCrack", "Audio/Weapons/BaseballCrack");
                AddLevelClip("BaseballPickup", "Audio/Weapons/BaseballPickup");
                break;
            case "crowbar":
            case "wrench":
                AddLevelClip("CrowbarHit", "Audio/Weapons/CrowbarHit");
                AddLevelClip("CrowbarCrack", "Audio/Weapons/CrowbarCrack");
                AddLevelClip("CrowbarPickup", "Audio/Weapons/CrowbarPickup");
                break;
            case "hockeystick":
                AddLevelClip("HockeyStickHit", "Audio/Weapons/HockeyStickHit");
                AddLevelClip("BaseballCrack", "Audio/Weapons/BaseballCrack");
                AddLevelClip("BaseballPickup", "Audio/Weapons/BaseballPickup");
                break;
            case "minigun":
                AddLevelClip("MinigunStart", "Audio/Weapons/MinigunStart");
                AddLevelClip("MinigunLoop", "Audio/Weapons/MinigunLoop");
                AddLevelClip("MinigunStop", "Audio/Weapons/MinigunStop");
                break;
            case "aug":
                AddLevelClip("SteyrLoop", "Audio/Weapons/SteyrLoop");
                AddLevelClip("SteyrEnd", "Audio/Weapons/SteyrEnd");
                break;
            case "pounder":
                AddLevelClip("M82", "Audio/Weapons/Pounder");
                break;
            case "wallgun":
                AddLevelClip("WallGun", "Audio/Weapons/WallGun");
                AddLevelClip("WallGunReload", "Audio/Weapons/ReloadWallGun");
                break;
            case "howitzer":
                // The id is spelled "Howizter" and SetWeapon looks up the same spelling.
                AddLevelClip("Howizter", "Audio/Weapons/Cannon");
                break;
            case "grenadelauncher":
                AddLevelClip("Thumper", "Audio/Weapons/Thumper");
                break;
            case "blaster":
                AddLevelClip("Blaster", "Audio/Weapons/Blaster");
                AddLevelClip("BlasterCharge", "Audio/Weapons/blasterCharge");
                AddLevelClip("BlasterLoop", "Audio/Weapons/blasterLoop");
                AddLevelClip("BlasterEnd", "Audio/Weapons/blasterUnleash");
                break;
            case "gatlinglaser":
                AddLevelClip("AutoblasterHit", "Audio/Weapons/AutoblasterHit");
                AddLevelClip("AutoblasterStart", "Audio/Weapons/AutoblasterStart");
                AddLevelClip("AutoblasterLoop", "Audio/Weapons/AutoblasterLoop");
                AddLevelClip("AutoblasterStop", "Audio/Weapons/AutoblasterStop");
                break;
            case "stratocaster":
                AddLevelClip("StratocasterHit", "Audio/Weapons/GuitarHit");
                AddLevelClip("StratocasterCrack", "Audio/Weapons/GuitarCrack");
                AddLevelClip("BaseballPickup", "Audio/Weapons/BaseballPickup");
                break;
            case "katana":
                AddLevelClip("KatanaHit1", "Audio/Weapons/KatanaHit");
                AddLevelClip("KatanaHit2", "Audio/Weapons/KatanaHit2");
                AddLevelClip("KatanaSwoosh", "Audio/Weapons/KatanaSwoosh");
                AddLevelClip("KatanaPickup", "Audio/Weapons/KatanaPickup");
                AddLevelClip("CrowbarCrack", "Audio/Weapons/CrowbarCrack");
                break;
            case "katanamono":
                AddLevelClip("MonoKatanaHit", "Audio/Weapons/MonoKatanaHit");
                AddLevelClip("MonoKatanaSwoosh", "Audio/Weapons/MonoKatanaSwoosh");
                AddLevelClip("MonoKatanaPickup", "Audio/Weapons/MonoKatanaPickup");
                AddLevelClip("CrowbarCrack", "Audio/Weapons/CrowbarCrack");
                break;
            case "sentrygun":
                AddLevelClip("SentryFoldUp", "Audio/Weapons/SentryFoldUp");
                AddLevelClip("SentryLoop", "Audio/Weapons/SentryLoop");
                AddLevelClip("SentryEnd", "Audio/Weapons/SentryEnd");
                AddLevelClip("SentryAlert", "Audio/Weapons/SentryAlert");
                break;
            case "shuriken":
                AddLevelClip("Shuriken", "Audio/Weapons/Shuriken");
                AddLevelClip("ShurikenPickup", "Audio/Weapons/ShurikenPickup");
                AddLevelClip("ShurikenWallhit", "Audio/Weapons/ShurikenWallhit");
                AddLevelClip("ShurikenHit", "Audio/Weapons/ShurikenHit");
                break;
            case "grenade":
                AddLevelClip("PickupGrenade", "Audio/Weapons/PickupGrenade");
                break;
            case "cluster":
                AddLevelClip("PickupGrenade", "Audio/Weapons/PickupGrenade");
                AddLevelClip("ClusterRelease", "Audio/Weapons/ClusterRelease");
                AddLevelClip("ClusterExplosion", "Audio/Weapons/ClusterExplosion");
                break;
            case "molotov":
                AddLevelClip("MolotovThrow", "Audio/Enemies/Enemies/Molotov_Throw");
                AddLevelClip("MolotovBurn", "Audio/Enemies/Enemies/Molotov_Burn");
                AddLevelClip("PickupMolotov", "Audio/Weapons/PickupMolotov");
                break;
            case "c4":
                AddLevelClip("PickupGrenade", "Audio/Weapons/PickupGrenade");
                AddLevelClip("RemoteBombArmed", "Audio/Weapons/RemoteBombArmed");
                AddLevelClip("Explosion_C4", "Audio/Effects/Effects/Explosion_C4");
                break;
            case "mac":
                AddLevelClip("MacLoop", "Audio/Weapons/MacLoop");
                AddLevelClip("MacEnd", "Audio/Weapons/MacEnd");
                break;
            case "water":
                AddLevelClip("WaterExplosion", "Audio/Effects/Water/WaterExplosion");
                for (int i = 1; i <= 6; i++) {
                    AddLevelClip("WaterMove" + i, "Audio/Effects/Water/WaterMove" + i);
                    AddLevelClip("WaterSplashSmall" + i, "Audio/Effects/Water/WaterSplashSmall" + i);
                }
                AddLevelClip("WaterSplashBig1", "Audio/Effects/Water/WaterSplashBig1");
                AddLevelClip("WaterSplashBig2", "Audio/Effects/Water/WaterSplashBig2");
                AddLevelClip("WaterSplashUp", "Audio/Effects/Water/WaterSplashUp");
                // The water, tomahawk, boomerang and knife cases return early, so no weapon sign
                // is requested for them.
                return;
            case "tomahawk":
                AddLevelClip("AxeThrow", "Audio/Weapons/AxeThrow");
                AddLevelClip("AxeHit", "Audio/Weapons/AxeHit");
                AddLevelClip("AxePickup", "Audio/Weapons/AxePickup");
                return;
            case "boomerang":
                AddLevelClip("BoomerangLoop", "Audio/Weapons/BoomerangLoop");
                AddLevelClip("BoomerangHit", "Audio/Weapons/BoomerangHit");
                AddLevelClip("BoomerangPickup", "Audio/Weapons/BoomerangPickup");
                return;
            case "knife":
                AddLevelClip("KnifeThrow", "Audio/Weapons/KnifesThrow");
                AddLevelClip("KnifeHit1", "Audio/Weapons/KnifeHit1");
                AddLevelClip("KnifeHit2", "Audio/Weapons/KnifeHit2");
                AddLevelClip("KnifeHit3", "Audio/Weapons/KnifeHit3");
                AddLevelClip("KnifePickup", "Audio/Weapons/KnifePickup");
                return;
            case "arcadegun":
                AddLevelClip("ArcadeGunLoop", "Audio/Weapons/ArcadeGunLoop");
                AddLevelClip("ArcadeGunEnd", "Audio/Weapons/ArcadeGunEnd");
                break;
            // Unknown ids request nothing and skip the weapon sign.
            default:
                return;
        }
        // Requests the weapon sign for player 1, and also for player 2 in two-player games.
        main.gfx.GetWeaponSign(inVer, 1);
        if (main.gameData.players == 2) {
            main.gfx.GetWeaponSign(inVer, 2);
        }
    }

    /// <summary>
    /// Pops the front idle menu source, first adding a new one when the pool is empty; unlike the
    /// voice and enemy getters it does not reset volume.
    /// </summary>
    public AudioSource GetMenuAudioSource() {

        if (menuLoopSourceLength == 0) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.outputAudioMixerGroup = menuGroup;
            tSource.bypassReverbZones = true;
            menuLoopSource.Add(tSource);
            menuLoopSourceLength++;
        }
        menuLoopSourceLength--;
        AudioSource tSource2 = menuLoopSource[0];
        menuLoopSource.RemoveAt(0);
        return tSource2;
    }

    /// <summary>
    /// Pops a voice-group source, growing the pool by one when empty, and resets its volume to 1.
    /// </summary>
    public AudioSource GetVoicesAudioSource() {

        if (voicesLoopSourceLength == 0) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.priority = 112;
            tSource.outputAudioMixerGroup = voicesGroup;
            voicesLoopSource.Add(tSource);
            voicesLoopSourceLength++;
        }
        voicesLoopSourceLength--;
        AudioSource tSource2 = voicesLoopSource[0];
        voicesLoopSource.RemoveAt(0);
        tSource2.volume = 1;
        return tSource2;
    }

    /// <summary>
    /// Pops an effects-group source, growing the pool by one when empty, and resets its volume to
    /// 1; the caller owns it until it is returned.
    /// </summary>
    public AudioSource GetEnemyAudioSource() {

        if (enemyLoopSourceLength == 0) {
            AudioSource tSource = snd.AddComponent<AudioSource>();
            tSource.priority = 112;
            tSource.outputAudioMixerGroup = effectsGroup;
            enemyLoopSource.Add(tSource);
            enemyLoopSourceLength++;
        }
        enemyLoopSourceLength--;
        AudioSource tSource2 = enemyLoopSource[0];
        enemyLoopSource.RemoveAt(0);
        tSource2.volume = 1;
        return tSource2;
    }

    /// <summary>
    /// Takes a pooled source and loops inSound on it, pan-snapped to one of five positions; the
    /// caller must later hand it to StopEnemyLoop, StopEnemyLoopInstant or ReturnEnemyLoop to put
    /// it back in the pool.
    /// </summary>
    public AudioSource StartEnemyLoop(string inSound, float inPan = 0, string inVer = "level", float inVol = 1, string inStartSound = null) {

        AudioSource tReturn = GetEnemyAudioSource();
        if (inVer == "level") {
            tReturn.clip = levelClips[inSound];
        } else if (inVer == "audio") {
            tReturn.clip = audioClips[inSound];
        }

        // Pan input is in the game's horizontal units, 250 per full side: inPan 100 gives 0.4,
        // then (0.4+1)*2.5 = 3.5, which truncates to slot 3 and pan 0.4; inPan -250 gives slot 0
        // and pan -0.8.
        float tPan = LimitVal(inPan/250, -1, 1);
        int tPanNr = (int)LimitVal((tPan+1) * 2.5f, 0, 4);
        tPan = panArray[tPanNr];
        tReturn.panStereo = tPan;

        tReturn.loop = true;

        // With a start sound, that sound plays once on a pan source at inVol and the loop is
        // delayed by its length, so the loop picks up when the start ends; inVol does not change
        // the loop's volume.
        if (inStartSound == null) {
            tReturn.Play();
        } else {
            AudioClip tClip;
            if (inVer == "level") {
                PlayLevelGameSound(inStartSound, inPan, inVol);
                tClip = levelClips[inStartSound];
            } else {
                PlayGameSound(inStartSound, inPan, inVol);
                tClip = audioClips[inStartSound];
            }
            tReturn.PlayDelayed(tClip.length);
        }

        return tReturn;
    }

    /// <summary>
    /// Puts a source back in the pool after clearing loop, pitch, pan and volume, and when stopped
    /// also time and clip, so the next borrower starts from defaults. With inStop false it stops
    /// looping but finishes its current pass; the source can then be handed out again while still
    /// sounding.
    /// </summary>
    public void ReturnEnemyLoop(AudioSource inSource, bool inStop = true) {
        if (inSource == null) {
            return;
        }

        inSource.loop = false;
        if (inStop) {
            inSource.Stop();
        }
        inSource.pitch = 1;
        inSource.panStereo = 0;
        inSource.volume = 1;
        if (inStop) {
            inSource.time = 0;
            inSource.clip = null;
        }

        enemyLoopSource.Add(inSource);
        enemyLoopSourceLength++;
    }

    /// <summary>
    /// Like ReturnEnemyLoop, but time and clip are cleared whether or not the source is stopped.
    /// </summary>
    public void ReturnVoicesLoop(AudioSource inSource, bool inStop = true) {
        if (inSource == null) {
            return;
        }

        inSource.loop = false;
        if (inStop) {
            inSource.Stop();
        }
        inSource.pitch = 1;
        inSource.panStereo = 0;
        inSource.volume = 1;
        inSource.time = 0;
        inSource.clip = null;

        voicesLoopSource.Add(inSource);
        voicesLoopSourceLength++;
    }

    /// <summary>
    /// Always stops the source and clears it before putting it back.
    /// </summary>
    public void ReturnMenuLoop(AudioSource inSource) {
        if (inSource == null) {
            return;
        }

        inSource.loop = false;
        inSource.Stop();
        inSource.pitch = 1;
        inSource.panStereo = 0;
        inSource.volume = 1;
        inSource.time = 0;
        inSource.clip = null;

        menuLoopSource.Add(inSource);
        menuLoopSourceLength++;
    }

    /// <summary>
    /// A call with two arguments binds here rather than to the overload with defaults, and pan is
    /// taken from the source's current pan, undoing the /250 scaling.
    /// </summary>
    public void StopEnemyLoop(AudioSource inSource, string inSound) {
        StopEnemyLoop(inSource, inSound, inSource.panStereo * 250);
    }

    /// <summary>
    /// With an end sound, the loop finishes its current pass and the end clip is scheduled to
    /// follow it; with no end sound the loop stops at once. Either way the source goes back to the
    /// pool.
    /// </summary>
    public void StopEnemyLoop(AudioSource inSource, string inSound = "", float inPan = 0, string inVer = "level", float inVolume = 1) {
        if (inSource == null) {
            return;
        }

        if (inSound != "" && inSound != null) {

            if (inVer == "level") {
                enemyEndSource.clip = levelClips[inSound];
            } else if (inVer == "audio") {
                enemyEndSource.clip = audioClips[inSound];
            }

            if (inSource.clip != null) {
                // Delay equals what is left of the current pass: a 2.0 s loop at time 1.4 gives an
                // end clip 0.6 s later.
                enemyEndSource.PlayDelayed(inSource.clip.length - inSource.time);
            } else {
                enemyEndSource.Play();
            }

            enemyEndSource.volume = inVolume;
            // This pan is continuous and clamped to ±0.8, unlike the five-slot snapping in
            // StartEnemyLoop.
            enemyEndSource.panStereo = LimitVal(inPan / 250, -0.8f, 0.8f);

        } else {
            inSource.Stop();
        }

        // Returned without stopping, so the source keeps playing to the end of its current pass
        // and can be handed out again in the meantime.
        ReturnEnemyLoop(inSource, false);
    }

    /// <summary>
    /// Schedules the end clip for when the loop's current pass ends and stops it from looping, but
    /// does not return the source to the pool; the caller keeps it. Any inVer other than "level"
    /// reads audioClips.
    /// </summary>
    public void PlayEnemyEndLoop(AudioSource inSource, string inEnd, string inVer = "level") {

        if (inVer == "level") {
            enemyEndSource.clip = levelClips[inEnd];
        } else {
            enemyEndSource.clip = audioClips[inEnd];
        }
        enemyEndSource.PlayDelayed(inSource.clip.length - inSource.time);
        inSource.loop = false;
    }

    public void StopEnemyLoopInstant(AudioSource inSource, string inSound) {
        StopEnemyLoopInstant(inSource, inSound, inSource.panStereo * 250);
    }

    /// <summary>
    /// Stops the loop immediately, plays the optional end clip (always from levelClips) right away,
    /// and returns the source.
    /// </summary>
    public void StopEnemyLoopInstant(AudioSource inSource, string inSound = "", float inPan = 0, float inVolume = 1) {

        if (inSource == null) {
            return;
        }

        if (inSound != "" && inSound != null) {
            enemyEndSource.clip = levelClips[inSound];
            enemyEndSource.panStereo = LimitVal(inPan / 250, -0.8f, 0.8f);
            enemyEndSource.volume = inVolume;
            enemyEndSource.Play();
        }
        ReturnEnemyLoop(inSource, true);
    }

    /// <summary>
    /// Linear falloff from inBasePower, clamped to [inMin, 1]: with the defaults, a distance of 250
    /// gives 1 - 250/500 = 0.5, and 500 or more gives 0.
    /// </summary>
    public float GetDistanceVolume(float inDistance, float inFallOffDistance = 500, float inBasePower = 1, float inMin = 0) {
        float testVar = Mathf.Clamp(inBasePower - Mathf.Abs(inDistance) / inFallOffDistance, inMin, 1);
        return testVar;
    }

    /// <summary>
    /// Loads the player's weapon sources for weapon id inId and resets the loop state; ids must be
    /// ones listed below, because the loop clip's length is read afterwards.
    /// </summary>
    public void SetWeapon(int inId, int inPlayerNr) {

        AudioClip tLoop = null;
        AudioClip tEnd = null;
        bool tLoops = false;
        int tFireTime = 0;
        string tWeapon = null;

        // The main gun clip is per character: "Main" followed by the character name, in
        // audioClips.
        if (inId == 0) {
            string wName = (inPlayerNr == 1 ? main.gameData.player1Character.ToString() : main.gameData.player2Character.ToString());
            tLoop = tEnd = audioClips["Main" + wName];
        } else if (inId == 1) {
            tLoop = tEnd = audioClips["Shotgun"];
        } else if (inId == 2) {
            tLoop = audioClips["UziLoop"];
            tEnd = audioClips["UziEnd"];
            // tFireTime is the minimum number of frames the loop plays after the last shot before
            // FrameEvent lets it end; tWeapon picks special start and stop handling.
            tFireTime = 5;
            tLoops = true;
            tWeapon = "uzi";
        } else if (inId == 3) {
            tLoop = audioClips["M60Loop"];
            tEnd = audioClips["M60End"];
            tFireTime = 8;
            tLoops = true;
        } else if (inId == 4) {
            tLoop = audioClips["AK47Loop"];
            tEnd = audioClips["AK47End"];
            tFireTime = 8;
            tLoops = true;
        } else if (inId == 5) {
            tLoop = levelClips["M2Loop"];
            tEnd = levelClips["M2End"];
            tFireTime = 12;
            tLoops = true;
        } else if (inId == 6) {
            tLoop = tEnd = audioClips["Sawedoff"];
        } else if (inId == 7) {
            tLoop = tEnd = levelClips["LAW"];
        } else if (inId == 8) {
            tLoop = levelClips["FlamerLoop"];
            // For the flamer, the second source holds the start clip, which PlayShoot plays
            // alongside the loop.
            tEnd = levelClips["FlamerStart"];
            tFireTime = 6;
            tLoops = true;
            tWeapon = "flamer";
        } else if (inId == 9) {
            tLoop = tEnd = levelClips["Thumper"];
        } else if (inId == 10 || inId == 11 || inId == 12 || inId == 20 || inId == 22) {
            tLoop = tEnd = audioClips["Swoosh"];
        } else if (inId == 23) {
            tLoop = tEnd = levelClips["KatanaSwoosh"];
        } else if (inId == 24) {
            tLoop = tEnd = levelClips["MonoKatanaSwoosh"];
        } else if (inId == 13) {
            tLoop = levelClips["MinigunLoop"];
            tEnd = levelClips["MinigunStart"];
            tFireTime = 5;
            tLoops = true;
            tWeapon = "minigun";
        } else if (inId == 14) {
            tLoop = levelClips["SteyrLoop"];
            tEnd = levelClips["SteyrEnd"];
            tFireTime = 7;
            tLoops = true;
        } else if (inId == 15) {
            tLoop = tEnd = levelClips["M82"];
        } else if (inId == 16) {
            tLoop = tEnd = levelClips["Howizter"];
        } else if (inId == 17) {
            tLoop = tEnd = levelClips["Thumper"];
        } else if (inId == 18) {
            tLoop = levelClips["BlasterLoop"];
            // For the blaster, the second source holds the charge clip, which PlayShootBlaster
            // plays while the loop waits.
            tEnd = levelClips["BlasterCharge"];
            tFireTime = 1;
            tLoops = true;
            tWeapon = "blaster";
        } else if (inId == 19) {
            tLoop = levelClips["AutoblasterLoop"];
            tEnd = levelClips["AutoblasterStart"];
            tFireTime = 5;
            tLoops = true;
            tWeapon = "autoblaster";
        } else if (inId == 21) {
            tLoop = tEnd = audioClips["Shotgun"];
        } else if (inId == 25) {
            tLoop = tEnd = levelClips["WallGun"];
        } else if (inId == 26) {
            tLoop = levelClips["MacLoop"];
            tEnd = levelClips["MacEnd"];
            tFireTime = 6;
            tLoops = true;
        } else if (inId == 27) {
            tLoop = levelClips["ArcadeGunLoop"];
            tEnd = levelClips["ArcadeGunEnd"];
            tFireTime = 8;
            tLoops = true;
        }

        // Both sources are rewound and the loop flag cleared, so a weapon switch during held fire
        // does not carry the old loop over.
        if (inPlayerNr == 1) {

            p1Source1.clip = tLoop;
            p1Source1.time = 0;
            p1Source2.clip = tEnd;
            p1Source2.time = 0;
            p1Source1.loop = false;
            p1Loop = tLoops;
            p1WeaponTime = tFireTime;
            p1LoopLength = tLoop.length;
            p1Looping = false;
            p1Weapon = tWeapon;
        } else {
            p2Source1.clip = tLoop;
            p2Source1.time = 0;
            p2Source2.clip = tEnd;
            p2Source2.time = 0;
            p2Source1.loop = false;
            p2Loop = tLoops;
            p2WeaponTime = tFireTime;
            p2LoopLength = tLoop.length;
            p2Looping = false;
            p2Weapon = tWeapon;
        }
    }

    /// <summary>
    /// Reuses an already loaded bundle whose name equals the path, otherwise loads it from file,
    /// then loads the named clip and plays it on the menu or effect source.
    /// </summary>
    IEnumerator LoadAndPlaySoundFromAssetBundle(string inAssetBundle, string inName, float inVolume, bool inMenu = false) {

        AssetBundle[] bundles = Resources.FindObjectsOfTypeAll<AssetBundle>();
        AssetBundle tAssetBundle = null;
        for (int i = 0; i < bundles.Length; i++) {
            if (bundles[i].name == inAssetBundle) {
                tAssetBundle = bundles[i];
            }
        }
        if (tAssetBundle == null) {
            // Loading a bundle that is already loaded fails in Unity, which is why loaded bundles
            // are searched first.
            AssetBundleCreateRequest tReq = AssetBundle.LoadFromFileAsync(inAssetBundle);
            yield return tReq;
            tAssetBundle = tReq.assetBundle;
        }
        AssetBundleRequest tBundleRequest = tAssetBundle.LoadAssetAsync<AudioClip>(inName);

        yield return tBundleRequest;

        AudioClip tClip = tBundleRequest.asset as AudioClip;
        if (tClip != null) {
            if (inMenu) {
                PlayMenuSound(tClip, inVolume);
            } else {
                PlayEffect(tClip, inVolume);
            }
            // Unload(false) frees the bundle but keeps the loaded clip alive while PlayOneShot
            // plays it; the bundle is only unloaded when the clip was found.
            tAssetBundle.Unload(false);
        }
    }

    /// <summary>
    /// The bundle name is lowercased and looked up directly under streamingAssets.
    /// </summary>
    public void PlaySoundFromAssetBundle(string inAssetBundle, string inName, float inVolume = 1, bool inMenu = false) {
        StartCoroutine(LoadAndPlaySoundFromAssetBundle(Application.streamingAssetsPath + "/" + inAssetBundle.Replace('I', 'i').ToLower(), inName, inVolume, inMenu));
    }

    public bool VoiceIsLoading() {
        return voiceLoading;
    }

    /// <summary>
    /// Counts a player comment that is still loading as playing, so callers wait for it.
    /// </summary>
    public bool PlayerVoiceIsPlaying() {
        return (p1Voice.isPlaying || p2Voice.isPlaying || playerVoiceLoading);
    }

    public bool PlayerVoiceIsPlaying(int inPlayerNr) {
        if (inPlayerNr == 1 && p1Voice.isPlaying) {
            return true;
        } else if (inPlayerNr == 2 && p2Voice.isPlaying) {
            return true;
        }
        return false;
    }

    // based on frames for comment timing
    public void ResetClipTimeTrackers() {
        timeSinceAnyComment = int.MinValue;
        timeGenericComment = int.MinValue;
        timeSpecialComment = int.MinValue;
        timeWeaponComment = int.MinValue;
        timeSpecialPopup = int.MinValue;
    }

    /// <summary>
    /// Stores the frame until which comments are blocked; Mathf.Max means a shorter request never
    /// shortens a block that is already set.
    /// </summary>
    public void SetCommentTime(int inTime) {
        timeSinceAnyComment = Mathf.Max(timeSinceAnyComment, main.game.gameTime + inTime);
    }

    public void SetGenericCommentTime(int inTime = 0) {
        timeGenericComment = Mathf.Max(timeGenericComment, main.game.gameTime + inTime);
    }

    public void SetSpecialCommentTime() {
        timeSpecialComment = Mathf.Max(timeSpecialComment, main.game.gameTime);
    }

    public void SetWeaponCommentTime() {
        timeWeaponComment = Mathf.Max(timeWeaponComment, main.game.gameTime);
    }

    public void SetSpecialPopupTime(int inTime) {
        timeSpecialPopup = Mathf.Max(timeSpecialPopup, main.game.gameTime + inTime);
    }

    /// <summary>
    /// True once more than inTime frames have passed the stamp: with a stamp of 100 and inTime 60,
    /// true from gameTime 161.
    /// </summary>
    public bool CheckAnyCommentTime(int inTime) {
        return (main.game.gameTime - inTime > timeSinceAnyComment);
    }

    public bool CheckGenericCommentTime(int inTime) {
        return (main.game.gameTime - inTime > timeGenericComment);
    }

    public bool CheckSpecialCommentTime(int inTime) {
        return (main.game.gameTime - inTime > timeSpecialComment);
    }

    public bool CheckWeaponCommentTime(int inTime) {
        return (main.game.gameTime - inTime > timeWeaponComment);
    }

    /// <summary>
    /// True once gameTime has passed the stamp set by SetSpecialPopupTime.
    /// </summary>
    public bool CheckSpecialPopupTime() {
        return main.game.gameTime > timeSpecialPopup;
    }

    public int GetAnyCommentTime() {
        return timeSinceAnyComment;
    }

    public int GetGenericCommentTime() {
        return timeGenericComment;
    }

    public int GetSpecialCommentTime() {
        return timeSpecialComment;
    }

    public int GetWeaponCommentTime() {
        return timeWeaponComment;
    }

    // float versions retained for backwards compatibility
    public void SetCommentTime(float inTime) {
        // Seconds are converted to frames at 60 per second and truncated: 1.5 s becomes 90 frames.
        SetCommentTime((int)(inTime * 60));
    }
    public bool CheckAnyCommentTime(float inTime) {
        return CheckAnyCommentTime((int)(inTime * 60));
    }
    public bool CheckGenericCommentTime(float inTime) {
        return CheckGenericCommentTime((int)(inTime * 60));
    }
    public bool CheckSpecialCommentTime(float inTime) {
        return CheckSpecialCommentTime((int)(inTime * 60));
    }
    public bool CheckWeaponCommentTime(float inTime) {
        return CheckWeaponCommentTime((int)(inTime * 60));
    }

    public bool PlayVoice(string inAudio, Voice inVoice, bool showEmoji = true, GameText.Subtitle[] inSubtitle = null) {
        // The clip must be a loaded level clip; an unknown id throws KeyNotFoundException.
        return PlayVoice(levelClips[inAudio], inVoice, showEmoji, inSubtitle);
    }

    bool PlayVoice(AudioClip inClip, Voice inVoice, bool inShowEmoticon = true, GameText.Subtitle[] inSubtitle = null) {
        // A Voice gets a pooled source on first use, from the voices pool when voiceLayer is set
        // and from the enemy pool otherwise, and keeps it for later lines.
        if (inVoice.source == null) {
            inVoice.source = inVoice.voiceLayer ? GetVoicesAudioSource() : GetEnemyAudioSource();
        }
        AudioSource tSoundSource = inVoice.source;

        tSoundSource.clip = inClip;

        // The voice display runs for the clip length in frames: a 2.5 s clip gives 150.
        inVoice.Start((int)(inClip.length * 60), inSubtitle);
        if (!inShowEmoticon) {
            inVoice.HideEmoticon();
        }

        tSoundSource.Play();

        // The float overload applies, so every voice line blocks other comments for its own
        // length.
        SetCommentTime(inClip.length);
        return true;
    }

    /// <summary>
    /// Returns false without doing anything while another voice bundle is loading; otherwise starts
    /// the load and returns true before anything plays.
    /// </summary>
    public bool PlayVoiceAsync(string inName, Voice inVoice, bool inShowEmoticon = true, GameText.Subtitle[] inSubtitle = null) {
        if (voiceLoading) {
            return false;
        }
        StartCoroutine(PlayVoiceFromAssetBundle(inName, inVoice, inShowEmoticon, inSubtitle));
        return true;
    }

    IEnumerator PlayVoiceFromAssetBundle(string inName, Voice inVoice, bool inShowEmoticon = true, GameText.Subtitle[] inSubtitle = null) {

        voiceLoading = true;
        // asyncPath is appended to streamingAssetsPath as given, so it must begin with a
        // separator.
        string tPath = Application.streamingAssetsPath + inVoice.asyncPath;

        AssetBundle[] bundles = Resources.FindObjectsOfTypeAll<AssetBundle>();
        AssetBundle tAssetBundle = null;
        for (int i = 0; i < bundles.Length; i++) {
            if (bundles[i].name == tPath) {
                tAssetBundle = bundles[i];
            }
        }
        if (tAssetBundle == null) {
            AssetBundleCreateRequest tReq = AssetBundle.LoadFromFileAsync(tPath);
            yield return tReq;
            tAssetBundle = tReq.assetBundle;
        }

        AssetBundleRequest tBundleRequest = tAssetBundle.LoadAssetAsync<AudioClip>(inName);
        yield return tBundleRequest;
        AudioClip tClip = tBundleRequest.asset as AudioClip;

        // The loading flag clears whether or not a clip is found.
        voiceLoading = false;
        if (tClip != null) {
            PlayVoice(tClip, inVoice, inShowEmoticon, inSubtitle);
        }
        // The bundle is unloaded whether or not the clip was found.
        tAssetBundle.Unload(false);

    }

    /// <summary>
    /// Plays a comment on the player's voice source, cutting off any comment already playing there,
    /// and drives the avatar's emoticon for the clip's length.
    /// </summary>
    void PlayPlayerClip(Player inPlayer, AudioClip inClip, bool indicator, GameText.Subtitle[] inSubtitle = null) {
        // Dead or dying players stay silent unless they are the player currently being revived.
        if (main.game.revivePlayer.deadPlayer != inPlayer) {
            if (inPlayer.gameStatus == "waitdie" || inPlayer.gameStatus == "dead") {
                return;
            }
        }

        PlayerAvatar tAvatar;
        AudioSource tVoiceSource;
        if (inPlayer.playerNr == 1) {
            tVoiceSource = p1Voice;
        } else {
            tVoiceSource = p2Voice;
        }

        tAvatar = inPlayer.avatar;

        tVoiceSource.clip = inClip;
        tVoiceSource.Play();

        float mod = tVoiceSource.clip.length;

        if (tAvatar != null) {
            if (indicator) {
                // A portrait is only set when subtitles are given.
                tAvatar.emoticon.SetPortrait(inSubtitle != null ? inPlayer.character.ToString() : null, inPlayer.playerNr - 1);
                tAvatar.emoticon.Start("P!", tAvatar.playerTop, tAvatar.emoX, tAvatar.emoY, (int)(mod * 60), inSubtitle);
            } else {
                // Without the indicator the emoticon is stopped and the comment block below is not
                // set.
                tAvatar.emoticon.Stop();
            }
        }

        if (indicator) {
            SetCommentTime(mod);
        }
    }

    /// <summary>
    /// Clip counts per voice category for three character slots, indexed by the Character value;
    /// each count must equal the number of files numbered 1..n, since it sizes the shuffled order
    /// and wraps the play cursor.
    /// </summary>
    public Dictionary<string, int[]> voiceClipCounts = new Dictionary<string, int[]>() {
            {"Hurt",                 new int[] { 5,5,5 }},
            { "AnsweringBoss",       new int[] { 10,11,10 } },
            {"BreachingDoor",        new int[] { 19, 19, 19 } },
            {"BurningEnemy",         new int[] { 16, 18, 16 } },
            {"ChasingStash",         new int[] { 11, 11, 11 } },
            {"ContinueAlone",         new int[] { 9, 9, 9 } },
            {"DamageEnemy",          new int[] { 15, 15, 15 } },
            {"DamageFriendly",       new int[] { 15, 15, 15 } },
            {"FindingBigGuns",       new int[] { 21, 21, 21 } },
            {"GetUp",                new int[] { 14, 14, 14 } },
            {"Gibbed",               new int[] { 20, 28, 20 } },
            {"GrenadeDog",           new int[] { 5, 8, 6 } },
            {"GrenadeHit",           new int[] { 6, 6, 6 } },
            {"Helpless",             new int[] { 13, 13, 13 } },
            {"KickingEnemy",         new int[] { 8, 8, 8 } },
            {"KillingDog",           new int[] { 9, 9, 9 } },
            {"KillStreak",           new int[] { 20, 23, 22 } },
            {"RestartBoss",          new int[] { 20, 22, 20 } },
            {"RestartTony",          new int[] { 11, 20, 11 } },
            {"RevealingSecret",      new int[] { 13, 13, 13 } },
            {"SawedOff",             new int[] { 5, 5, 5 } },
            {"StandingStill",        new int[] { 10, 10, 10 } },
            {"SuccessfulKill",       new int[] { 60, 66, 60 } },
            {"ThrowingGrenade",      new int[] { 12, 12, 12 } },
            {"ThrowingSpecial",      new int[] { 29, 29, 29 } },
            {"TooCalm",              new int[] { 5, 5, 5 } },
            {"WaitingElevator",      new int[] { 8, 8, 8 } },
            {"WrongDirection",       new int[] { 10, 10, 10 } },
            {"Howitzer",             new int[] { 2, 2, 2 } }
        };

    /// <summary>
    /// Next position in the shuffled order for each category and character slot.
    /// </summary>
    public Dictionary<string, int[]> playerVoiceIndex = new Dictionary<string, int[]>();

    /// <summary>
    /// Shuffled clip numbers for each category and character slot, built once in Init and reused,
    /// so the sequence repeats after a full cycle.
    /// </summary>
    public Dictionary<string, int[][]> voiceClipOrder = new Dictionary<string, int[][]>();

    /// <summary>
    /// Loads one comment clip from the player's category bundle and plays it; the file is inFile if
    /// given, otherwise the next entry in the category's shuffled order, or a random asset when the
    /// category has no rotation.
    /// </summary>
    IEnumerator PlayPlayerLevelClipFromAssetBundle(Player inPlayer, string inClip, bool interupt, bool indicator, string inFile = null, GameText.Subtitle[] inSubtitle = null) {

        // Bundle file path: the player's comment folder plus the lowercased category name.
        string tPath = commentPath[inPlayer.playerNr - 1] + inClip.Replace('I', 'i').ToLower();
        AssetBundle[] bundles = Resources.FindObjectsOfTypeAll<AssetBundle>();
        AssetBundle tAssetBundle = null;
        for (int i = 0; i < bundles.Length; i++) {
            if (bundles[i].name == tPath) {
                tAssetBundle = bundles[i];
            }
        }
        if (tAssetBundle == null) {
            AssetBundleCreateRequest tReq = AssetBundle.LoadFromFileAsync(tPath);
            yield return tReq;
            tAssetBundle = tReq.assetBundle;
        }
        string tFile;
        if (inFile != null) {
            tFile = inFile;
        } else {
            // With 5 Hurt clips and an order of [3,1,5,2,4], the cursor at 0 selects "Hurt3" and
            // moves to 1; after the fifth play (4+1) % 5 wraps it back to 0.
            if (playerVoiceIndex.ContainsKey(inClip)) {
                int tCharNr = (int)inPlayer.character;

                int tIndex = playerVoiceIndex[inClip][tCharNr];
                tFile = inClip + voiceClipOrder[inClip][tCharNr][tIndex];
                playerVoiceIndex[inClip][tCharNr] = (tIndex + 1) % voiceClipCounts[inClip][tCharNr];
            } else {
                // Categories without a count entry pick any asset in the bundle at random and log
                // it as an error.
                string[] tPath2 = tAssetBundle.GetAllAssetNames();
                tFile = tPath2[Random.Range(0, tPath2.Length)];
                Debug.LogError("Played random voice clip:" + tFile);
            }
        }

        AssetBundleRequest tBundleRequest = tAssetBundle.LoadAssetAsync<AudioClip>(tFile);
        yield return tBundleRequest;

        // The loading flag is cleared on both paths, so a failed load does not block later
        // comments.
        if (tBundleRequest.asset == null) {
            playerVoiceLoading = false;
            Debug.LogError("ERROR LOADING ASSET BUNDLE:" + inClip + ", " + tFile);
        } else {
            playerVoiceLoading = false;
            PlayPlayerClip(inPlayer, tBundleRequest.asset as AudioClip, indicator, inSubtitle);
        }
        tAssetBundle.Unload(false);
    }

    /// <summary>
    /// Stops only the given player's comment; no state other than the source is changed.
    /// </summary>
    public void StopPlayerComment(int inPlayer) {
        if (inPlayer == 1 && p1Voice.isPlaying) {
            p1Voice.Stop();
        }
        if (inPlayer == 2 && p2Voice.isPlaying) {
            p2Voice.Stop();
        }
    }

    public void StopPlayersComment() {
        if (p1Voice.isPlaying) {
            p1Voice.Stop();
        }
        if (p2Voice.isPlaying) {
            p2Voice.Stop();
        }
    }

    /// <summary>
    /// Returns false when a comment is already playing or loading, or a message is shown, unless
    /// interrupt is set; otherwise starts the comment and returns true, before a bundle load has
    /// even finished.
    /// </summary>
    public bool PlayPlayerLevelClip(Player inPlayer, string inClip, bool interrupt = false, bool indicator = true, bool fromAssetBundle = true, string inFile = null, GameText.Subtitle[] inSubtitle = null) {

        if(p1Voice.isPlaying || p2Voice.isPlaying || playerVoiceLoading || main.game.showMessageOn) {
            if (!interrupt) {
                return false;
            }
        }
        if (fromAssetBundle) {
            // Set before the coroutine starts, so a second request in the same frame already sees
            // a comment in progress.
            playerVoiceLoading = true;
            StartCoroutine(PlayPlayerLevelClipFromAssetBundle(inPlayer, inClip, interrupt, indicator, inFile, inSubtitle));
        } else {
            string tName;
            if (inPlayer.playerNr == 1) {
                tName = "P1_" + inClip;
            } else {
                tName = "P2_" + inClip;
            }

            // Level-clip names follow AddPlayerVoiceClips: with order value 3 the key becomes
            // "P1_Hurt_3". Categories without a rotation use "P1_" plus the bare name.
            if (playerVoiceIndex.ContainsKey(inClip)) {
                int tCharNr = (int)inPlayer.character;
                
                int tIndex =  playerVoiceIndex[inClip][tCharNr];
                tName += "_" + voiceClipOrder[inClip][tCharNr][tIndex];
                playerVoiceIndex[inClip][tCharNr] = (tIndex + 1) % voiceClipCounts[inClip][tCharNr];
            }

            PlayPlayerClip(inPlayer, levelClips[tName], indicator, inSubtitle);
        }

        return true;
    }

    /// <summary>
    /// Seconds left on whichever player comment ends later; 0 when neither voice source is playing.
    /// </summary>
    public float PlayerTalkTimeLeft() {
        float tReturn = 0;
        if (p1Voice.isPlaying) {
            tReturn = (p1Voice.clip.length - p1Voice.time);
        }
        if (p2Voice.isPlaying) {
            tReturn = Mathf.Max((p2Voice.clip.length - p2Voice.time), tReturn);
        }
        return tReturn;
    }

    /// <summary>
    /// Seconds left on the given player's comment, or 0 when that voice source is idle.
    /// </summary>
    public float PlayerTalkTimeLeft(int inPlayerNr) {

        if (inPlayerNr == 1 && p1Voice.isPlaying) {
            return (p1Voice.clip.length - p1Voice.time);
        } else if (inPlayerNr == 2 && p2Voice.isPlaying) {
            return (p2Voice.clip.length - p2Voice.time);
        }
        return 0;
    }

    #region Weapon Sounds

    /// <summary>
    /// Plays the shot clip once for weapons without a tag (null p1Weapon); tagged weapons play
    /// nothing here.
    /// </summary>
    public void PlayLastRound(Player inPlayer) {

        if (inPlayer.playerNr == 1) {
            if (p1Weapon == null) {
                PlayEffect(p1Source1.clip);
            } else {
                return;
            }
        } else {
            if (p2Weapon == null) {
                PlayEffect(p2Source1.clip);
            } else {
                return;
            }
        }
    }

    /// <summary>
    /// During spin-up (fireTime below 41 frames) the start clip plays on the second source from a
    /// point matched to fireTime; from frame 41 on, the first source loops. Weapon id 13 uses the
    /// minigun start clip, any other id the autoblaster start clip.
    /// </summary>
    public void PlayShootMinigun(Player inPlayer, int fireTime) {

        if (inPlayer.playerNr == 1) {
            if (fireTime < 41) {
                
                AudioClip tClip = inPlayer.weaponId == 13 ? levelClips["MinigunStart"] : levelClips["AutoblasterStart"];
                // Only seeks when the clip changes or has stopped, so during continuous firing the
                // start clip plays on without restarting each frame.
                if (p1Source2.clip != tClip || p1Source2.isPlaying == false) {
                    p1Source2.clip = tClip;

                    // Start position is fireTime/41 of the clip, kept at least 0.1 s before its
                    // end: fireTime 20 on a 2.0 s clip starts at about 0.98 s.
                    p1Source2.time = Mathf.Clamp((((float)fireTime / 41) * tClip.length), 0, tClip.length - 0.1f);
                    p1Source2.Play();
                }
            } else {
                if (!p1Looping) {
                    p1Source2.Stop();
                    p1Looping = true;
                    p1Source1.loop = true;
                    p1Source1.Play();
                }
            }
            // Reset on every call, so FrameEvent measures frames since the last shot.
            p1LoopTime = 0;
        } else {
            if (fireTime < 41) {

                AudioClip tClip = inPlayer.weaponId == 13 ? levelClips["MinigunStart"] : levelClips["AutoblasterStart"];

                if (p2Source2.clip != tClip || p2Source2.isPlaying == false) {

                    p2Source2.clip = tClip;

                    p2Source2.time = Mathf.Clamp((((float)fireTime / 41) * tClip.length), 0, tClip.length - 0.1f);
                    p2Source2.Play();
                }
            } else {
                if (!p2Looping) {
                    p2Source2.Stop();
                    p2Looping = true;
                    p2Source1.loop = true;
                    p2Source1.Play();
                }
            }
            p2LoopTime = 0;
        }
    }

    /// <summary>
    /// Plays the spin-down clip on the second source, starting as far from its end as the spin-up
    /// had played: start clip at 0.5 s and a 2.0 s stop clip gives a start at 1.5 s, leaving 0.5 s
    /// of spin-down.
    /// </summary>
    public void PlayStopMinigun(Player inPlayer, int fireTime) {

        if (inPlayer.playerNr == 1) {

            AudioClip tClip = levelClips["MinigunStop"];

            // Skipped once the stop clip is already set, so repeated calls in later frames do not
            // restart it.
            if (p1Source2.clip != tClip) {

                float tCurrentTime = p1Source2.time;
                p1Source2.clip = tClip;
                p1Source2.time = Mathf.Clamp(tClip.length - tCurrentTime, 0, tClip.length - 0.1f);

                p1Source2.Play();
            }
        } else {

            AudioClip tClip = levelClips["MinigunStop"];

            if (p2Source2.clip != tClip) {

                float tCurrentTime = p2Source2.time;
                p2Source2.clip = tClip;
                p2Source2.time = Mathf.Clamp(tClip.length - tCurrentTime, 0, tClip.length - 0.1f);

                p2Source2.Play();
            }

        }
    }

    /// <summary>
    /// Same spin-up scheme as PlayShootMinigun with a 21-frame threshold and the autoblaster start
    /// clip: fireTime 7 on a 1.5 s clip starts at 0.5 s.
    /// </summary>
    public void PlayShootGatlingLaser(Player inPlayer, int fireTime) {

        if (inPlayer.playerNr == 1) {
            if (fireTime < 21) {

                AudioClip tClip = levelClips["AutoblasterStart"];

                if (p1Source2.clip != tClip || p1Source2.isPlaying == false) {

                    p1Source2.clip = tClip;

                    p1Source2.time = Mathf.Clamp((((float)fireTime / 21) * tClip.length), 0, tClip.length - 0.1f);
                    p1Source2.Play();
                }
            } else {
                if (!p1Looping) {
                    p1Source2.Stop();
                    p1Looping = true;
                    p1Source1.loop = true;
                    p1Source1.Play();
                }
            }
            p1LoopTime = 0;
        } else {
            if (fireTime < 21) {

                AudioClip tClip = levelClips["AutoblasterStart"];

                if (p2Source2.clip != tClip || p2Source2.isPlaying == false) {

                    p2Source2.clip = tClip;

                    p2Source2.time = Mathf.Clamp((((float)fireTime / 21) * tClip.length), 0, tClip.length - 0.1f);
                    p2Source2.Play();
                }
            } else {
                if (!p2Looping) {
                    p2Source2.Stop();
                    p2Looping = true;
                    p2Source1.loop = true;
                    p2Source1.Play();
                }
            }
            p2LoopTime = 0;
        }
    }

    /// <summary>
    /// Same mirrored spin-down as PlayStopMinigun, using the autoblaster stop clip.
    /// </summary>
    public void PlayStopGatlingLaser(Player inPlayer, int fireTime) {

        if (inPlayer.playerNr == 1) {

            AudioClip tClip = levelClips["AutoblasterStop"];

            if (p1Source2.clip != tClip) {

                float tCurrentTime = p1Source2.time;
                p1Source2.clip = tClip;
                p1Source2.time = Mathf.Clamp(tClip.length - tCurrentTime, 0, tClip.length - 0.1f);

                p1Source2.Play();
            }
        } else {

            AudioClip tClip = levelClips["AutoblasterStop"];

            if (p2Source2.clip != tClip) {

                float tCurrentTime = p2Source2.time;
                p2Source2.clip = tClip;
                p2Source2.time = Mathf.Clamp(tClip.length - tCurrentTime, 0, tClip.length - 0.1f);

                p2Source2.Play();
            }

        }
    }

    /// <summary>
    /// On the first shot the charge clip set by SetWeapon plays at once, and the blaster loop is
    /// scheduled 5/6 s (about 0.83 s) later on the first source.
    /// </summary>
    public void PlayShootBlaster(Player inPlayer) {

        if (inPlayer.playerNr == 1) {
            if (!p1Looping) {
                p1Looping = true;
                p1Source1.clip = levelClips["BlasterLoop"];
                p1Source1.loop = true;
                p1Source1.PlayDelayed(5f / 6);
                p1Source2.Play();
            }
            p1LoopTime = 0;
        } else {
            if (!p2Looping) {
                p2Looping = true;
                p2Source1.clip = levelClips["BlasterLoop"];
                p2Source1.loop = true;
                p2Source1.PlayDelayed(5f / 6);
                p2Source2.Play();
            }
            p2LoopTime = 0;
        }
    }

    /// <summary>
    /// Stops the charge and loop immediately and plays the optional end clip once from levelClips.
    /// </summary>
    public void PlayStopBlaster(Player inPlayer, string inEndSound = null) {
        if (inPlayer.playerNr == 1) {
            p1Looping = false;
            p1Source1.Stop();
            p1Source2.Stop();
            if (inEndSound != null) {
                PlayLevelEffect(levelClips[inEndSound]);
            }
        } else {
            p2Looping = false;
            p2Source1.Stop();
            p2Source2.Stop();
            if (inEndSound != null) {
                PlayLevelEffect(levelClips[inEndSound]);
            }
        }
    }

    /// <summary>
    /// Single-shot weapons play one overlapping one-shot per call; loop weapons start their loop on
    /// the first call only, and later calls just keep it alive by resetting the frame counter.
    /// </summary>
    public void PlayShoot(Player inPlayer) {
        if (inPlayer.playerNr == 1) {
            if (!p1Loop) {   //NOT LOOPING SOUND ==> PLAY AS A SHOT SOUND
                PlayEffect(p1Source1.clip);
                DuckMusic(10);
                return;
            } else {             //LOOPING AND NOT LOOPING YET?  - PLAY THE LOOP SOUND
                if (!p1Looping) {
                    p1Looping = true;
                    // Only untagged, uzi and flamer loops start here; for other tags this only
                    // sets the looping flag, and no sound starts here.
                    if (p1Weapon == null || p1Weapon == "uzi") {
                        p1Source1.loop = true;
                        p1Source1.Play();
                    } else if (p1Weapon == "flamer") {
                        p1Source1.loop = true;
                        p1Source1.Play();
                        p1Source2.Play();
                    }
                } 
            }
            p1LoopTime = 0;
        } else {
            if (!p2Loop) {   //NOT LOOPING SOUND ==> PLAY AS A SHOT SOUND
                PlayEffect(p2Source1.clip);
                DuckMusic(10);
                return;
            } else {             //LOOPING AND NOT LOOPING YET?  - PLAY THE LOOP SOUND
                if (!p2Looping) {
                    p2Looping = true;
                    if (p2Weapon == null || p2Weapon == "uzi") {
                        p2Source1.loop = true;
                        p2Source1.Play();
                    } else if (p2Weapon == "flamer") {
                        p2Source1.loop = true;
                        p2Source1.Play();
                        p2Source2.Play();
                    }
                }
            }
            p2LoopTime = 0;
        }
    }

    /// <summary>
    /// Advances all frame-driven sound state by one step: it ends weapon loops after release,
    /// tracks trap and jet positions, blends reverb, and runs music fades or ducking.
    /// </summary>
    public void FrameEvent() {
        //HANDLE LOOPS
        if (p1Looping) {
            DuckMusic(10);
            p1LoopTime++;
            //CHECK IF RELEASED KEY AND IF END SOUND NEED TO PLAY
            if (p1LoopTime >= p1WeaponTime) {
                // Ends the loop only after p1WeaponTime frames without a new shot, and only when
                // fire is not held (or a slide forces it); both players share main.game.shootHold.
                if ((!main.game.shootKey && main.game.shootHold == 0) || p1Slide) {
                    p1Looping = false;
                    p1Slide = false;

                    if (p1Weapon == null) {
                        p1Source1.loop = false;
                        // Untagged weapons stop looping but finish the current pass, with the end
                        // clip scheduled for when that pass ends: a 0.5 s loop at time 0.2 plays
                        // its end 0.3 s later.
                        p1Source2.PlayDelayed(p1LoopLength - p1Source1.time);
                    } else if (p1Weapon == "flamer") {
                        p1Source1.Stop();
                        p1Source2.Stop();
                        PlayLevelEffect(levelClips["FlamerEnd"], 1);
                    } else if (p1Weapon == "minigun") {
                        p1Source1.Stop();
                        p1Source2.clip = levelClips["MinigunStop"];
                        p1Source2.time = 0;
                        p1Source2.Play();
                    } else if (p1Weapon == "autoblaster") {
                        p1Source1.Stop();
                        p1Source2.clip = levelClips["AutoblasterStop"];
                        p1Source2.time = 0;
                        p1Source2.Play();
                    } else if (p1Weapon == "uzi") {
                        p1Source1.Stop();
                        p1Source2.Play();
                    }
                }
            }
        }
        if (p2Looping) {
            DuckMusic(10);
            p2LoopTime++;
            //CHECK IF RELEASED KEY AND IF END SOUND NEED TO PLAY
            if (p2LoopTime >= p2WeaponTime) {
                // Player 2 reads shootKeyB in place of shootKey; the rest mirrors player 1.
                if ((!main.game.shootKeyB && main.game.shootHold == 0) || p2Slide) {
                    p2Looping = false;
                    p2Slide = false;

                    if (p2Weapon == null) {
                        p2Source1.loop = false;
                        p2Source2.PlayDelayed(p2LoopLength - p2Source1.time);
                    } else if (p2Weapon == "flamer") {
                        p2Source1.Stop();
                        p2Source2.Stop();
                        PlayLevelEffect(levelClips["FlamerEnd"], 1);
                    } else if (p2Weapon == "minigun") {
                        p2Source1.Stop();
                        p2Source2.clip = levelClips["MinigunStop"];
                        p2Source2.time = 0;
                        p2Source2.Play();
                    } else if (p2Weapon == "autoblaster") {
                        p2Source1.Stop();
                        p2Source2.clip = levelClips["AutoblasterStop"];
                        p2Source2.time = 0;
                        p2Source2.Play();
                    } else if (p2Weapon == "uzi") {
                        p2Source1.Stop();
                        p2Source2.Play();
                    }
                }
            }
        }

        // Trap and jet updates run only while their shared source exists; UnityEngine.Object's
        // bool conversion also treats a destroyed source as absent.
        if (trapSource) {
            DoTrapSound();
        }

        if (jetSource) {
            DoJetSound();
        }

        if (doReverbChange) {
            DoReverb();
        }

        // Over transitionMusicTime frames the old track on musicIntroSource fades from 1 to 0
        // while the new track rises from 0 to 1: with 60 frames, after 15 they sit at 0.75 and
        // 0.25; at the end the old source stops.
        if (musicStatus == "crossfade") {
            fadeMusicTime++;
            musicIntroSource.volume = 1 - ((float)fadeMusicTime / (float)transitionMusicTime);
            musicSource.volume = ((float)fadeMusicTime / (float)transitionMusicTime);
            if (fadeMusicTime >= transitionMusicTime) {
                fadeMusicTime = 0;
                musicStatus = "none";
                musicIntroSource.Stop();
            }
        } else if (musicStatus == "fade") {
            fadeMusicTime++;
            // Both music sources rise together from 0 to 1 over 20 frames, at 0.05 per frame.
            musicIntroSource.volume = musicSource.volume = (fadeMusicTime / 20f);
            if (fadeMusicTime >= 20) {
                fadeMusicTime = 0;
                musicStatus = "none";
            }
        } else if (musicDuck > 0) {
            musicDuck--;
            // Volume is 1 - musicDuck/30, floored at 0.6: a counter of 9 after the decrement gives
            // 0.7, anything from 12 up gives 0.6, and 0 returns to full volume.
            float tVol = 1 - (musicDuck / 30f);
            if (tVol < 0.6f) {
                tVol = 0.6f;
            }
            musicIntroSource.volume = musicSource.volume = tVol;
        }
    }

    /// <summary>
    /// Starts the 20-frame fade-in handled by FrameEvent; it raises both music sources from 0 on
    /// its first step.
    /// </summary>
    public void StartFadeInMusic() {
        musicStatus = "fade";
        fadeMusicTime = 0;
    }

    /// <summary>
    /// Returns false while another fade runs or when no music is playing. Otherwise it moves the
    /// current track, with its position, onto musicIntroSource and starts the new track on
    /// musicSource at volume 0, leaving FrameEvent to blend them over inFadeTime frames.
    /// </summary>
    public bool StartCrossFadeMusic(string inMusicAddress, bool inLoop = true, int inFadeTime = 60) {
        if (musicStatus != "none" || !musicSource.isPlaying) {
            return false;
        }
        musicStatus = "crossfade";
        fadeMusicTime = 0;
        transitionMusicTime = inFadeTime;

        musicIntroSource.enabled = true;
        musicIntroSource.clip = musicSource.clip;
        musicIntroSource.loop = musicSource.loop;
        musicIntroSource.time = musicSource.time;
        musicIntroSource.volume = 1;
        musicIntroSource.pitch = 1;
        musicIntroSource.Play();

        musicSource.clip = Resources.Load<AudioClip>(inMusicAddress);
        musicAddress = inMusicAddress;
        musicSource.loop = inLoop;
        musicSource.time = 0;
        musicSource.Play();
        musicSource.volume = 0;
        playingBountyMusic = false;
        return true;
    }

    /// <summary>
    /// Ends a player's held loop at once, without FrameEvent's minimum loop time. Minigun and
    /// autoblaster stop clips play from their start as one-shots here rather than mirrored on the
    /// second source, and the blaster is handled here though FrameEvent has no case for it.
    /// </summary>
    public void StopPlayerWeaponLoop(int inNr) {

        if (inNr == 1) {
            if (p1Looping) {
                p1Looping = false;
                p1Slide = false;

                if (p1Weapon == null) {
                    p1Source1.loop = false;
                    p1Source2.PlayDelayed(p1LoopLength - p1Source1.time);
                } else if (p1Weapon == "flamer") {
                    p1Source1.Stop();
                    p1Source2.Stop();
                    PlayLevelEffect(levelClips["FlamerEnd"], 1);
                } else if (p1Weapon == "minigun") {
                    p1Source1.Stop();
                    p1Source2.Stop();
                    PlayLevelEffect(levelClips["MinigunStop"], 1);
                } else if (p1Weapon == "autoblaster") {
                    p1Source1.Stop();
                    p1Source2.Stop();
                    PlayLevelEffect(levelClips["AutoblasterStop"], 1);
                } else if (p1Weapon == "blaster") {
                    p1Source1.Stop();
                    p1Source2.Stop();
                } else if (p1Weapon == "uzi") {
                    p1Source1.Stop();
                    p1Source2.Play();
                }
            }
        } else {
            if (p2Looping) {
                p2Looping = false;
                p2Slide = false;

                if (p2Weapon == null) {
                    p2Source1.loop = false;
                    p2Source2.PlayDelayed(p2LoopLength - p2Source1.time);
                } else if (p2Weapon == "flamer") {
                    p2Source1.Stop();
                    p2Source2.Stop();
                    PlayLevelEffect(levelClips["FlamerEnd"], 1);
                } else if (p2Weapon == "minigun") {
                    p2Source1.Stop();
                    p2Source2.Stop();
                    PlayLevelEffect(levelClips["MinigunStop"], 1);
                } else if (p2Weapon == "autoblaster") {
                    p2Source1.Stop();
                    p2Source2.Stop();
                    PlayLevelEffect(levelClips["AutoblasterStop"], 1);
                } else if (p2Weapon == "blaster") {
                    p2Source1.Stop();
                    p2Source2.Stop();
                } else if (p2Weapon == "uzi") {
                    p2Source1.Stop();
                    p2Source2.Play();
                }
            }
        }
    }

    public void StopWeaponLoops() {
        StopPlayerWeaponLoop(1);
        StopPlayerWeaponLoop(2);
    }

    #endregion

    /// <summary>
    /// Sets both music sources directly; a running fade or duck in FrameEvent overwrites this on
    /// its next step.
    /// </summary>
    public void SetGameMusicVolume(float inVal) {
        musicSource.volume = inVal;
        musicIntroSource.volume = inVal;
    }

    public void DuckMusic(int inVal) {
    }

    /// <summary>
    /// Logs and returns when the level clip is missing instead of throwing.
    /// </summary>
    public void PlayMenuLevelSound(string inAudio, float inVolume = 1) {
        if (!levelClips.ContainsKey(inAudio)) {
            Debug.LogError("WARNING: LEVEL SOUND MISSING: PlayMenuLevelSound:" + inAudio);
            return;
        }
        menuSource.PlayOneShot(levelClips[inAudio], inVolume);
    }

    public void PlayMenuSound(AudioClip inClip, float inVolume = 1) {
        menuSource.PlayOneShot(inClip, inVolume);
    }

    /// <summary>
    /// Logs a warning and returns when the id is not in audioClips.
    /// </summary>
    public void PlayMenuSound(string inAudio, float inVolume = 1) {
        if (!audioClips.ContainsKey(inAudio)) {
            Debug.LogWarning("WARNING: AUDIO SOUND MISSING: PlayMenuSound: " + inAudio);
            return;
        }
        menuSource.PlayOneShot(audioClips[inAudio], inVolume);
    }

    /// <summary>
    /// Loads the clip from Resources on every call rather than caching it.
    /// </summary>
    public void PlayStreamedMenuSound(string inAudio, float inVolume = 1) {
        AudioClip tClip = Resources.Load<AudioClip>(inAudio);
        menuSource.PlayOneShot(tClip, inVolume);
    }

    /// <summary>
    /// PlayEffect and PlayLevelEffect both use the plain effect source; the NoDuck variants go to
    /// the NoDuck group instead.
    /// </summary>
    public void PlayEffect(AudioClip inClip, float inVolume = 1) {
        effectSource.PlayOneShot(inClip, inVolume);
    }

    public void PlayEffectNoDuck(AudioClip inClip, float inVolume = 1) {
        noDuckSource.PlayOneShot(inClip, inVolume);
    }

    public void PlayLevelEffect(AudioClip inClip, float inVolume = 1) {
        effectSource.PlayOneShot(inClip, inVolume);
    }

    public void PlayLevelEffectNoDuck(AudioClip inClip, float inVolume = 1) {
        noDuckSource.PlayOneShot(inClip, inVolume);
    }

    /// <summary>
    /// Plays an audioClips entry on the pan slot nearest below the given pan; the mapping is the
    /// one traced in StartEnemyLoop.
    /// </summary>
    public void PlayGameSound(string inAudio, float inPan = 0, float inVolume = 1) {
        float tPan = LimitVal(inPan/250, -1, 1);
        int tPanNr = (int)LimitVal((tPan + 1) * 2.5f, 0, 4);
        panSources[tPanNr].PlayOneShot(audioClips[inAudio], inVolume);
    }

    /// <summary>
    /// Explosions closer than 0.15 s to the last one are dropped.
    /// </summary>
    public void PlayExplosion(string inVer = "bigexplosion", float inPan = 0, float inVolume = 1) {
        if(Time.time < explosionTime + 0.15f ) {
            return;
        }
        explosionTime = Time.time;
        PlayGameSound(inVer, inPan, inVolume);
    }

    public void PlaySpark(float inPan = 0) {
        // Random.Range with int bounds excludes the maximum, so this picks "Spark1" to "Spark10".
        int tNr = Random.Range(1, 11);
        PlayGameSound("Spark" + tNr, inPan);
    }

    public void PlayLevelNoDuck(string inAudio, float inVolume = 1) {
        noDuckSource.PlayOneShot(levelClips[inAudio], inVolume);
    }

    public void PlayAudioNoDuck(string inAudio, float inVolume = 1) {
        noDuckSource.PlayOneShot(audioClips[inAudio], inVolume);
    }

    /// <summary>
    /// Same pan snapping as PlayGameSound, but reads levelClips.
    /// </summary>
    public void PlayLevelGameSound(string inAudio, float inPan = 0, float inVolume = 1) {
        float tPan = LimitVal(inPan/250, -1, 1);
        int tPanNr = (int)LimitVal((tPan + 1) * 2.5f, 0, 4);
        panSources[tPanNr].PlayOneShot(levelClips[inAudio], inVolume);
    }

    public void PlayStreamedSound(string inAudio, float inVolume = 1) {
        AudioClip tClip = Resources.Load<AudioClip>(inAudio);
        effectSource.PlayOneShot(tClip, inVolume);
    }

    /// <summary>
    /// Impacts closer than 100 ms to the last one are dropped; armoured hits pick from "ArmorHit1"
    /// to "ArmorHit7".
    /// </summary>
    public void PlayImpact(float inVal = 1, bool inArmor = false) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - impactTime < 100) {
            return;
        }

        impactTime = tTimeNow;
        if (!inArmor) {
            PlayAudioNoDuck(impactArray[(int)(Random.value * 3)]);
        } else {
            PlayAudioNoDuck(armorArray[Random.Range(0, 7)]);
        }
    }

    /// <summary>
    /// Whooshes are spaced at least 100 ms apart and pick one of the six clips.
    /// </summary>
    public void PlayBulletWhoosh() {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - bulletWhooshTime < 100) {
            return;
        }
        bulletWhooshTime = tTimeNow;
        PlaySoundfx(bulletWhoosh[Random.Range(0, 6)]);
    }

    public void PlayPunch() {
        effectSource.PlayOneShot(audioClips[punchVer[Random.Range(0, 3)]]);
    }

    public void PlaySoundfx(string inVer, int inPos = 0) {
        effectSource.PlayOneShot(audioClips[inVer]);
    }

    /// <summary>
    /// Shares lastHitTime with the other ricochet and surface-hit methods, so one 100 ms gap covers
    /// them all.
    /// </summary>
    public void PlayRicochet(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(ricochetArray[Random.Range(0, 15)], inPan);
    }

    public void PlayRicochetH(float inPan) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(ricochetHArray[Random.Range(0, 8)], inPan);
    }

    public void PlayHitConcrete(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }

        lastHitTime = tTimeNow;
        PlayGameSound(concreteArray[(int)(Random.value * 6)], inPan);
    }

    public void PlayHitGlass(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(glassArray[(int)(Random.value * 6)], inPan);
    }

    public void PlayHitBarrel(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(barrelArray[(int)(Random.value * 3)], inPan);
    }

    public void PlayHitWood(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(woodArray[(int)(Random.value * 3)], inPan);
    }

    public void PlayHitMetal(float inPan = 0) {
        float tTimeNow = Time.time * 1000;
        if (tTimeNow - lastHitTime < 100) {
            return;
        }
        lastHitTime = tTimeNow;
        PlayGameSound(metalArray[(int)(Random.value * 3)], inPan);
    }

    public void PlayBoom() {
    }

    public void PlayPickup(string inVer) {
        effectSource.PlayOneShot(audioClips[inVer]);
    }

    /// <summary>
    /// Maps a weapon id to its reload or pickup sound; the level-clip cases need the clips that
    /// AddLevelClipsFromId requested for that weapon.
    /// </summary>
    public void PlayClaimGun(int inId = 0, string inVer = "") {

        switch (inId) {
            case 0:
                PlayGameSound("Reload" + inVer);
                break;
            case 1:
                PlayGameSound("ShotgunReload");
                break;
            case 6:
                PlayLevelGameSound("Sawed_offReload");
                break;
            case 7:
                PlayLevelGameSound("LAWReload");
                break;
            case 9:
                PlayLevelGameSound("ThumperReload");
                break;
            case 10:
            case 12:
            case 22:
                PlayLevelGameSound("BaseballPickup");
                break;
            case 11:
            case 20:
                PlayLevelGameSound("CrowbarPickup");
                break;
            case 23:
                PlayLevelGameSound("KatanaPickup");
                break;
            case 24:
                PlayLevelGameSound("MonoKatanaPickup");
                break;
            case 3:
            case 5:
            case 13:
            case 15:
                PlayGameSound("SniperReload");
                break;
            case 4:
            case 14:
            case 21:
                PlayGameSound("ReloadRifles");
                break;
            case 25:
                PlayLevelGameSound("WallGunReload");
                break;
            default:
                // Ids without a case play the generic "Reload" clip from audioClips.
                effectSource.PlayOneShot(audioClips["Reload"]);
                break;
        }
    }

    /// <summary>
    /// Maps a throwable id to its pickup sound; unlisted ids play the generic "Reload" clip.
    /// </summary>
    public void PlayClaimThrowable(int inId = 0) {
        switch (inId) {
            case 1:
            case 9:
                PlayLevelGameSound("PickupGrenade");
                break;
            case 2:
                PlayLevelGameSound("ShurikenPickup");
                break;
            case 4:
                PlayLevelGameSound("PickupGrenade");
                break;
            case 5:
                PlayLevelGameSound("PickupMolotov");
                break;
            case 6:
                PlayLevelGameSound("BoomerangPickup");
                break;
            case 7:
                PlayLevelGameSound("KnifePickup");
                break;
            case 8:
                PlayLevelGameSound("AxePickup");
                break;
            default:
                effectSource.PlayOneShot(audioClips["Reload"]);
                break;
        }
    }

    #region MUSIC

    /// <summary>
    /// Stops both music sources and prepares the bounty loop for the given area without playing it;
    /// StartBountyMusic starts it.
    /// </summary>
    public void PreloadBountyMusic(int inNr) {
        musicSource.Stop();
        musicIntroSource.Stop();

        musicSource.clip = Resources.Load<AudioClip>("Audio/Music/BountyArea" + inNr + "/BountyLoop");
        musicSource.loop = true;
        musicSource.time = 0;
        musicSource.pitch = 1;
        musicSource.volume = 1;
        musicAddress = "Audio/Music/BountyArea" + inNr + "/BountyLoop";
    }

    public void StartBountyMusic(bool inPreload = false, int inNr = 1) {
        if (inPreload) {
            PreloadBountyMusic(inNr);
        }

        // Play is only called when the source is idle, so a loop that is already running continues
        // instead of restarting.
        if (!musicSource.isPlaying) {
            musicSource.Play();
        }
        musicSource.volume = 1;

        playingBountyMusic = true;
    }

    /// <summary>
    /// One-shot on the music source, so it goes through the Music group and follows the music
    /// volume and mute.
    /// </summary>
    public void PlayOneShotOnMusic(AudioClip inClip) {
        musicSource.PlayOneShot(inClip);
    }

    /// <summary>
    /// Ambience is chosen by area number, with a few level names mapped to other ambience files,
    /// and loops on its own source.
    /// </summary>
    public void StartLoadAmbience(int inArea) {

        string tAmbience = "Area" + inArea;

        string tDevName = main.devLevelName;

        if (tDevName == "2-3_misconducts" || tDevName == "2-4_misconducts") {
            tAmbience = "Area2_1";
        }
        if (tDevName == "4-5a_no1_suspects") {
            tAmbience = "Area4-5a";
        }

        ambienceSource.clip = Resources.Load<AudioClip>("Audio/Music/Ambience/" + tAmbience);
        ambienceSource.loop = true;
        ambienceSource.time = 0;
        ambienceSource.Play();
        ambienceSource.volume = 1;
    }

    public void StopAmbience() {
        ambienceSource.Stop();
    }

    public void PauseAmbience() {
        ambienceSource.Pause();
    }

    public void ResumeAmbience() {
        ambienceSource.UnPause();
    }

    public void ClearAmbience() {
        ambienceSource.Stop();
        ambienceSource.clip = null;
    }

    #region CHARACTER MUSIC

    /// <summary>
    /// Starts the loading-screen loop for the area; the intro source is left as it is.
    /// </summary>
    public void StartLoadLevelMusic(int inArea) {
        musicSource.clip = Resources.Load<AudioClip>("Audio/Music/LoadArea" + inArea);
        musicAddress = "Audio/Music/LoadArea" + inArea;
        musicSource.loop = true;
        musicSource.time = 0;
        musicSource.Play();
        musicSource.volume = 1;
        playingBountyMusic = false;
    }

    public void StartMenuMusic(float inVolume = 1) {
        musicSource.clip = Resources.Load<AudioClip>("Audio/Music/MainMenu_Loop");
        musicAddress = "Audio/Music/MainMenu_Loop";
        musicSource.loop = true;
        musicSource.time = 0;
        musicSource.Play();
        musicSource.volume = inVolume;
    }

    public void StartMusic(string inMusicAddress, float inVolume = 1, bool inLoop = true) {
        musicSource.clip = Resources.Load<AudioClip>(inMusicAddress);
        musicAddress = inMusicAddress;
        musicSource.loop = inLoop;
        musicSource.time = 0;
        musicSource.Play();
        musicSource.volume = inVolume;
        musicIntroSource.Stop();
        playingBountyMusic = false;
    }

    /// <summary>
    /// Plays the menu intro once on a source the caller supplies, so the caller owns that source.
    /// </summary>
    public void StartIntroMusic(AudioSource inSource) {
        inSource.clip = Resources.Load<AudioClip>("Audio/Music/MainMenu_Intro");
        inSource.loop = false;
        inSource.time = 0;
        inSource.Play();
        inSource.volume = 1;
    }

    public bool IsMusicPlaying() {
        return musicSource.isPlaying;
    }

    public bool IsMusicIntroPlaying() {
        return musicIntroSource.isPlaying;
    }

    /// <summary>
    /// Also stops ambience and clears both music flags.
    /// </summary>
    public void StopMusic() {
        musicSource.Stop();
        musicIntroSource.Stop();
        StopAmbience();
        playingSpecialMusic = false;
        playingBountyMusic = false;
    }

    /// <summary>
    /// The intro source is stopped rather than paused, so ResumeMusic only continues the main
    /// track.
    /// </summary>
    public void PauseMusic(bool inPauseAmbience = true) {
        musicSource.Pause();
        musicIntroSource.Stop();
        if(inPauseAmbience) {
            PauseAmbience();
        }
    }

    /// <summary>
    /// Ambience restarts only if it is not already playing.
    /// </summary>
    public void ResumeMusic() {
        musicSource.Play();
        if (!ambienceSource.isPlaying) {
            ambienceSource.Play();
        }
    }

    public void ClearMusic() {
        musicSource.Stop();
        musicSource.clip = null;
        musicIntroSource.Stop();
        musicIntroSource.clip = null;
        ClearAmbience();
    }

    /// <summary>
    /// Returns to area music only if special music is flagged as playing.
    /// </summary>
    public void GotoLevelMusic() {
        if (playingSpecialMusic) {
            StartGameMusic(false);
        }
    }

    public void SetPlayingSpecialMusic(bool inPlayingSpecial = true) {
        playingSpecialMusic = inPlayingSpecial;
    }

    public void StartEpicMusic(bool inPlayingSpecial = true) {
        StartGameMusicFromAddress("Audio/Music/EpicEvents");
        playingSpecialMusic = inPlayingSpecial;
        playingBountyMusic = false;
    }

    /// <summary>
    /// Does nothing when this address is already playing; otherwise it stops any intro and starts
    /// the new track, optionally after inDelayed seconds.
    /// </summary>
    public void StartGameMusicFromAddress(string inAddress, float inVolume = 1, bool inLoop = true, bool inPlayingSpecialMusic = true, float inDelayed = 0) {
        if (musicAddress == inAddress && musicSource.isPlaying) {
            return;
        }
        musicAddress = inAddress;
        musicIntroSource.Stop();
        musicSource.clip = Resources.Load<AudioClip>(inAddress);
        musicSource.loop = inLoop;
        musicSource.time = 0;
        musicSource.volume = inVolume;
        if (inDelayed > 0) {
            musicSource.PlayDelayed(inDelayed);
        } else {
            musicSource.Play();
        }
        playingSpecialMusic = inPlayingSpecialMusic;
        playingBountyMusic = false;
    }

    public float GetMusicTime() {
        return musicSource.time;
    }

    /// <summary>
    /// Rebuilds the area's music from scratch: it stops everything, starts the area ambience, and
    /// plays either the plain area loop or an intro part followed by the loop after a fixed delay;
    /// with inPause it is all paused right away.
    /// </summary>
    public void StartGameMusic(bool inPause) {
        StopMusic();
        playingSpecialMusic = false;
        playingBountyMusic = false;
        // areaNr is 0-based, so area 0 loads "Area1".
        string tMusicToLoad = "Area" + (main.gameData.areaNr + 1);
        float tWaitTime = 0;

        StartLoadAmbience(main.gameData.areaNr + 1);

        //hack for level dev - the devmode does not run through the normal level start and therefore does not call PlayAreaMusic
        if (main.devMode) {
            string tDevName = main.devLevelName;
            if (tDevName == "1-5a_hoodlum") {
                tMusicToLoad = "TroyLawman";
            } else if (tDevName == "1-1_hoodlum" || tDevName == "1-4_hoodlum") {
                tMusicToLoad = "Area1_1";
            } else if (tDevName == "2-3_misconducts" || tDevName == "2-4_misconducts") {
                tMusicToLoad = "Area2_1";
            } else if (tDevName == "3-3_heatseekers" || tDevName == "3-4_heatseekers") {
                tMusicToLoad = "Area3_1";
            } else if (tDevName == "3-5a_heatseekers") {
                tMusicToLoad = "EpicEvents";
            } else if (tDevName == "4-3_no1_suspects" || tDevName == "4-5_no1_suspects") {
                tMusicToLoad = "Area4_1";
            } else if (tDevName == "4-5a_no1_suspects") {
                tMusicToLoad = "Area4_2";
            } else if (tDevName == "4-5b_no1_suspects") {
                tMusicToLoad = "ShogunFalling";
            }
        }

        // These tracks play their "Start" part on musicIntroSource while the main loop below is
        // delayed by the listed seconds.
        if (tMusicToLoad == "Area1" || tMusicToLoad == "Area3_1") {
            PlayMusicIntroPart(tMusicToLoad + "Start");
            tWaitTime = 23;
        } else if (tMusicToLoad == "Area3") {
            PlayMusicIntroPart(tMusicToLoad + "Start");
            tWaitTime = 17.58f;
        } else if (tMusicToLoad == "Area2_1") {
            PlayMusicIntroPart(tMusicToLoad + "Start");
            tWaitTime = 23.273f;
        } else if (tMusicToLoad == "Area4_1") {
            PlayMusicIntroPart(tMusicToLoad + "Start");
            tWaitTime = 30.74f;
        } else {
            // Other tracks have no intro part, so the intro source is disabled.
            musicIntroSource.enabled = false;
        }



        musicSource.clip = Resources.Load<AudioClip>("Audio/Music/" + tMusicToLoad);
        musicSource.loop = true;
        musicSource.time = 0;
        musicSource.volume = 1;
        musicAddress = "Audio/Music/" + tMusicToLoad;
        if (tWaitTime != 0) {
            musicSource.PlayDelayed(tWaitTime);
        } else {
            musicSource.Play();
        }

        if (inPause) {
            musicSource.Pause();
            musicIntroSource.Pause();
        }
    }

    /// <summary>
    /// Enables the intro source and plays the given music part once from its start.
    /// </summary>
    public void PlayMusicIntroPart(string inVer) {
        musicIntroSource.enabled = true;
        musicIntroSource.clip = Resources.Load<AudioClip>("Audio/Music/" + inVer);
        musicIntroSource.loop = false;
        musicIntroSource.time = 0;
        musicIntroSource.volume = 1;
        musicIntroSource.pitch = 1;
        musicIntroSource.Play();
    }

    public void SetMusicVolume(float inVolume) {
        musicSource.volume = inVolume;
        musicIntroSource.volume = inVolume;
    }

    /// <summary>
    /// Pitch is applied to both sources, so tempo and pitch change together.
    /// </summary>
    public void SetMusicSpeed(float inPitch) {
        musicSource.pitch = inPitch;
        musicIntroSource.pitch = inPitch;
    }

    public void SetMusicMixerGroup(AudioMixerGroup inGroup) {
        musicSource.outputAudioMixerGroup = inGroup;
        musicIntroSource.outputAudioMixerGroup = inGroup;
    }

    public void StartMusicOnBeat() {
    }

    public void SetMusicTime(float inTime) {
        musicSource.time = inTime;
    }

    /// <summary>
    /// Unpauses both music sources and resets their volume to 1.
    /// </summary>
    public void ContinueMusic() {
        musicSource.UnPause();
        musicSource.volume = 1;
        musicIntroSource.UnPause();
        musicIntroSource.volume = 1;
    }

    #endregion

    #endregion

    #region Enemy steps/Attacks

    public void PlayEnemyStep(float tDistX = 0, float tDistY = 0, bool inArmor = false) {

        // Steps more than 400 units away horizontally are not played.
        if (Mathf.Abs(tDistX) > 400) {
            return;
        }

        // Height differences under 80 count as none, so steps on nearly the same level are not
        // quietened.
        if (Mathf.Abs(tDistY) < 80) {
            tDistY = 0;
        }

        float tDist = Mathf.Abs(tDistX) + Mathf.Abs(tDistY);
        // Volume falls off linearly with the summed distance: dx 100 with dy 50 gives 0.75, while
        // dx 100 with dy 120 gives 1 - 220/400 = 0.45.
        float tVol = 1 - LimitVal(tDist / 400, 0, 1);
        // Cycles suffixes 1 to 6 so successive steps use different clips.
        if (inArmor) {
            stepArmorNr++;
            if (stepArmorNr > 6) {
                stepArmorNr = 1;
            }
            PlayGameSound("StepArmor" + stepArmorNr, tDistX, tVol);
        } else {
            stepNr++;
            if (stepNr > 6) {
                stepNr = 1;
            }
            PlayGameSound("Step" + stepNr, tDistX, tVol);
        }
    }

    public void PlayEnemyAttack(int inGender = 2, float inPan = 0) {

        // inGender must be 1 or 2. The counter runs 1 to 10 and then wraps to 0, so suffixes cycle
        // 0 to 10.
        attackNr[inGender - 1]++;
        if (attackNr[inGender - 1] >= 11) {
            attackNr[inGender - 1] = 0;
        }
        PlayGameSound("Attack" + inGender + "_" + attackNr[inGender - 1], inPan);
    }

    #endregion

    #region Shells

    public void PlayShell(int inVer) {
        float tTimeNow = Time.time * 1000;
        // Shells closer than 100 ms to the last one are dropped.
        if (tTimeNow - lastShellTime < 100) {
            return;
        }
        lastShellTime = tTimeNow;

        switch (inVer) {
            case 1:
            case 4:
            case 5:
                PlayEffect(audioClips["shell2"]);
                break;
            case 6:
            case 7:
                PlayEffect(audioClips["shell3"]);
                break;
            default:
                PlayEffect(audioClips[shellArray[(int)(Random.value * 3)]]);
                break;
        }
    }

    #endregion

    public void PlayKick() {

        if (Time.time < lastKick + 0.1f) {
            return;
        }
        lastKick = Time.time;
        PlayEffect(audioClips["Kick"]);
    }

    public void PlayDeath(int inGender, float inPos) {
        // Random.Range with int bounds excludes the maximum: normal deaths use suffixes 0 to 7,
        // fire deaths 0 to 5, and fall deaths 0 to 1.
        PlayGameSound("Death_" + inGender + "_" + Random.Range(0, 8), inPos);
    }

    public void PlayDeathFromFire(int inGender, float inPos) {
        PlayGameSound("DeathFire_" + inGender + "_" + Random.Range(0, 6), inPos);
    }

    public void PlayDeathFromFall(int inGender, float inPos) {
        PlayGameSound("DeathFall_" + inGender + "_" + Random.Range(0, 2), inPos);
    }

    #region Reverb

    /// <summary>
    /// Starts a 30-frame blend from the current parameter values to preset inId; asking for the
    /// preset already set does nothing.
    /// </summary>
    public void SetReverb(int inId) {
        if (inId == reverbId) {
            return;
        }
        for (int i = 0; i < 14; i++) {
            reverbArray[i].from = reverbArray[i].val;
            // Preset n starts at (n-1)*14, so inId 2 reads indices 14 to 27.
            reverbArray[i].to = reverbValues[(inId - 1) * 14 + i];
        }
        reverbId = inId;
        reverbTime = 0;
        doReverbChange = true;
    }

    /// <summary>
    /// Jumps straight to preset inId and writes all 14 mixer parameters in one call.
    /// </summary>
    public void SetReverbInstant(int inId) {
        for (int i = 0; i < 14; i++) {
            reverbArray[i].val = reverbValues[(inId - 1) * 14 + i];
            masterMixer.SetFloat("Param" + i, reverbArray[i].val);
        }
        reverbId = inId;
    }

    void DoReverb() {
        reverbTime++;

        for (int i = 0; i < 14; i++) {
            reverbVal tData = reverbArray[i];

            // Linear blend over 30 frames: a parameter going from 0 to 300 is at 100 after 10
            // frames.
            reverbArray[i].val = (tData.to - tData.from) * (reverbTime / 30f) + tData.from;
            masterMixer.SetFloat("Param" + i, reverbArray[i].val);
        }

        if (reverbTime >= 30) {
            doReverbChange = false;
        }
    }

    #endregion

    /// <summary>
    /// Chunk sounds are spaced 0.1 s apart, picking "Chunk1" to "Chunk6", with speed used as volume
    /// clamped to 0.4..1.
    /// </summary>
    public void PlayChunk(float inSpeed) {
        if (Time.time - chunkTime > 0.1f) {
            chunkTime = Time.time;
            PlayAudioNoDuck("Chunk" + Random.Range(1, 7), Mathf.Clamp(inSpeed, 0.4f, 1));
        }
    }

    public void PlayGoreExplode(float inPan) {
        if (Time.time - goreExplodeTime > 0.1f) {
            goreExplodeTime = Time.time;
            PlayGameSound("GoreExplode", inPan);
        }
    }

    /// <summary>
    /// Small splashes are spaced 0.1 s apart and pick "WaterSplashSmall1" to "WaterSplashSmall6".
    /// </summary>
    public void PlayWaterSplashSmall(float inPan, float inVol = 1) {
        if (Time.time - waterSplashSmallTime > 0.1f) {
            waterSplashSmallTime = Time.time;
            PlayLevelGameSound("WaterSplashSmall" + Random.Range(1, 7), inPan, inVol);
        }
    }

    /// <summary>
    /// Runs once per FrameEvent while the trap source exists: it drops traps whose clip has ended,
    /// pans to their average position and sets volume from the nearest one, and returns the source
    /// once nothing is playing.
    /// </summary>
    void DoTrapSound() {

        float tTotalX = 0;
        float tLeastX = float.MaxValue;
        float tCurDist;

        // Walks backwards so RemoveAt does not skip the next entry.
        for (int i = trapX.Count - 1; i >= 0; i--) {
            if (Time.time > trapX[i].y) {
                trapX.RemoveAt(i);
            } else {
                tTotalX += trapX[i].x;
                tCurDist = Mathf.Abs(trapX[i].x - main.game.GetPlayerCenterX());
                if (tCurDist < tLeastX) {
                    tLeastX = tCurDist;
                }
            }
        }

        if (trapX.Count > 0) {
            // Pan is the average trap x relative to the player over 250 units: traps averaging 100
            // to the right give 0.4.
            trapSource.panStereo = ((tTotalX / trapX.Count) - main.game.GetPlayerCenterX()) / 250;
            // Volume from the nearest trap, starting at 1.2 over 350 units and clamped to 0..1: a
            // distance of 70 gives 1.0, 210 gives 0.6, and 420 or more gives 0.
            trapSource.volume = GetDistanceVolume(tLeastX, 350, 1.2f, 0);
        }

        if (!trapSource.isPlaying) {
            ReturnEnemyLoop(trapSource);
            trapSource = null;
            trapX.Clear();
        }
    }

    /// <summary>
    /// Each call registers the trap until its clip would end, but a new clip is only started when
    /// the last one started more than 0.1 s earlier.
    /// </summary>
    public void StartTrapSound(string inClip, float inX) {
        if (trapSource == null) {
            trapSource = GetEnemyAudioSource();
        }

        trapX.Add(new Vector2(inX, Time.time + levelClips[inClip].length));

        if (Time.time > lastTrapSound + 0.1f) {
            lastTrapSound = Time.time;
            trapSource.PlayOneShot(levelClips[inClip]);
        }

    }

    public void StopTrapSound() {
        if (trapSource) {
            ReturnEnemyLoop(trapSource);
            trapSource = null;
            trapX.Clear();
        }
    }


    /// <summary>
    /// Returns the shared jet source, stopped and reset, and forgets all jet objects.
    /// </summary>
    public void StopJetSound() {
        if (jetSource != null) {
            ReturnEnemyLoop(jetSource);
            jetSource = null;
            jetObjects.Clear();
        }
    }

    /// <summary>
    /// Ignores objects that were never added; removing the last one stops the jet sound.
    /// </summary>
    public void RemoveJetObject(GeneralObject inObj) {
        if (!jetObjects.Contains(inObj)) {
            return;
        }
        jetObjects.Remove(inObj);
        if (jetObjects.Count < 1) {
            StopJetSound();
        }
    }

    /// <summary>
    /// The first object starts the shared loop with inClip; while the loop exists, later calls only
    /// add their object and their clip argument is ignored.
    /// </summary>
    public void AddJetObject(string inClip, GeneralObject inObj) {

        if (jetSource == null) {
            jetSource = StartEnemyLoop(inClip);
        }

        if (!jetObjects.Contains(inObj)) {
            jetObjects.Add(inObj);
        }
    }

    //BIRDS

    public void PlayBird(int inVer, float inPan, float inVol) {
        // inVer 0 plays idle calls cycling 1 to 3; any other value plays flight sounds cycling 1
        // to 4.
        if (inVer == 0) {
            birdIdleNr++;
            if (birdIdleNr > 3) {
                birdIdleNr = 1;
            }
            PlayLevelGameSound("birdidle" + birdIdleNr, inPan, inVol);
        } else {
            birdFlyNr++;
            if (birdFlyNr > 4) {
                birdFlyNr = 1;
            }
            PlayLevelGameSound("birdfly" + birdFlyNr, inPan, inVol);
        }
    }

    /// <summary>
    /// Tracks the horizontally nearest jet object within 1000 units; with none in range the source
    /// keeps its last volume and pan.
    /// </summary>
    void DoJetSound() {

        int tCount = jetObjects.Count;
        float tX = main.game.GetPlayerCenterX();
        float tY = main.game.GetPlayerCenterY();
        float tDist;
        GeneralObject tObj;

        GeneralObject closestObj = null;
        float closestDist = 1000;


        for (int i = 0; i < tCount; i++) {
            tObj = jetObjects[i];
            tDist = Mathf.Abs(tX - tObj.x);
            if (tDist < closestDist) {
                closestObj = tObj;
                closestDist = tDist;
            }
        }
        
        if (closestObj == null) {
            return;
        }

        // Takes the quieter of the horizontal and vertical falloffs over 400 units: dx 100 gives
        // 0.75 and dy 300 gives 0.25, so the volume is 0.25.
        jetSource.volume = Mathf.Min(GetDistanceVolume(tX - closestObj.x, 400, 1, 0), GetDistanceVolume(tY - closestObj.y, 400, 1, 0));

        // Pan follows the nearest jet but is clamped to ±0.6: a jet 200 units to the right would
        // give 0.8, so 0.6 is used.
        jetSource.panStereo = LimitVal((closestObj.x - tX) / 250, -0.6f, 0.6f);


        // The nearest object receives the computed volume through its "jetpitch" event.
        closestObj.EventCall("jetpitch", new float[] { jetSource.volume });
    }

    public void SetJetPitch(float inPitch) {
        if (jetSource == null) {
            return;
        }
        jetSource.pitch = inPitch;
    }

    public void SetJetVolume(float inVol) {
        if (jetSource == null) {
            return;
        }
        jetSource.volume = inVol;
    }

    #region Utilities

    /// <summary>
    /// Clamps inVal into [minVal, maxVal]; with minVal above maxVal, values under minVal return
    /// minVal.
    /// </summary>
    public float LimitVal(float inVal, float minVal, float maxVal) {
        if (inVal < minVal) {
            return minVal;
        }
        if (inVal > maxVal) {
            return maxVal;
        }
        return inVal;
    }

    public void TouchStart() {
        menuSource.PlayOneShot(audioClips["PressDown"]);
    }

    public void TouchEnd() {
        menuSource.PlayOneShot(audioClips["PressUp"]);
    }

    /// <summary>
    /// Frame stamps in main.game.gameTime; int.MinValue means nothing has been set, so every check
    /// passes until the first Set call.
    /// </summary>
    int timeSinceAnyComment = int.MinValue;
    int timeGenericComment = int.MinValue;
    int timeSpecialComment = int.MinValue;
    int timeWeaponComment = int.MinValue;
    int timeSpecialPopup = int.MinValue;

    List<ScorePopup> activePopupSound = new List<ScorePopup>();

    #endregion
}
