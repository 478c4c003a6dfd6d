using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is a plain class, so nothing in it runs by itself: the owner must call GoPlayer once per
/// frame. Drawing is handed to the PlayerAvatar the constructor creates, and most of the state is
/// kept in strings and frame counters that the handlers read and write directly.
/// </summary>
public class Player {

    /// <summary>
    /// Contact state, "ground" or "air". It is separate from gameStatus: DoPlay needs "ground" to
    /// start a jump or a slide, and DoGround, MovePlayer and the dash landings are the places that
    /// set it back to "ground".
    /// </summary>
    public string status = "air";
    /// <summary>
    /// Gravity while a jump is still rising with the key held. DoPlay switches to GRAVITY_DOWN once
    /// jumpTime runs out or the jump input stops. InitLevel overwrites both constants at the start
    /// of every level, so these initial values only hold before the first InitLevel.
    /// </summary>
    private float GRAVITY_UP = 0.11f;
    private float GRAVITY_DOWN = 0.29f;
	/// <summary>
	/// Name of the current state, which GoPlayer dispatches on every frame. Some states have no
	/// branch there ("dead", "pause", "waitSurgery", "waitLevelIntro"), and in those only the
	/// shared timers run. The initializer reads the static PLAY, which is set before any instance
	/// is built.
	/// </summary>
	public string gameStatus = PLAY;
    public static string PLAY = "play";
    /// <summary>
    /// Read by DoDeathStatus. Only "disintegrate" plays anything, and that sequence sets the value
    /// back to "none" when it ends.
    /// </summary>
    private string deathStatus = "none";

	private Main main;
	private Game game;
	private Gfx gfx;
	/// <summary>
	/// Resolution multiplier taken from gfx. CameraDir scales its offsets by it, and DoLevelDone
	/// divides the level width by it.
	/// </summary>
	private int myRes;
	private Snd snd;
    public PlayerAvatar avatar;
	/// <summary>
	/// Set by Pause and non-null only while paused. UnPause checks it for null, so an UnPause
	/// without a matching Pause does nothing.
	/// </summary>
	private string oldGameStatus;

    private float shoot = 0f;
    /// <summary>
    /// jumpRelease must be true before a grounded jump can start, so holding the key through a
    /// landing does not jump again. jumpTime counts the remaining frames of upward thrust.
    /// </summary>
    private bool jumpOK = true;
	private bool jumpRelease;
    private int jumpTime = 0;
	/// <summary>
	/// During play goX is the horizontal input direction, but StartSlide, StartCoverSlide and
	/// StartFromRevivedKick reuse it as a target x coordinate, so its meaning depends on
	/// gameStatus. goY likewise holds either the jump push of -1 or a target y in DoGotHit.
	/// </summary>
	public int goY = 0;
	public int goX = 0;
	/// <summary>
	/// Position before this frame's move. The collision checks compare tile edges against it to
	/// tell which side was entered. Pause also keeps the real position here while the player is
	/// parked off-level.
	/// </summary>
	public float tempX = 0f;
	public float tempY = 0f;
	/// <summary>
	/// X coordinate computed by the wall checks in DoPlay, one player half-width clear of the wall
	/// tile.
	/// </summary>
	private float goodX = 0f;
	/// <summary>
	/// camY is the camera height that GetCamY returns, and toCamY is the height it eases toward.
	/// Landing and teleports set both to locY so the camera does not drift in from an old position.
	/// </summary>
	private float camY = 0f;
	private float toCamY = 0f;
    private Easing easeCamY = new Easing(0f);
    /// <summary>
    /// Input acceleration in DoPlay is friction * 1.8 = 0.72 px per frame. The kick handlers slow
    /// the player by 0.4 * friction = 0.16 px per frame.
    /// </summary>
    private float friction = 0.4f;
    /// <summary>
    /// Current per-frame gravity, switched between GRAVITY_UP and GRAVITY_DOWN. DoFall, DoWaitDie
    /// and DoGetBackUp add only half of it each frame.
    /// </summary>
    private float gravity = 0.15f;
	/// <summary>
	/// Fall speed cap for DoPlay, which ResetValues sets to 5. The knockback handlers cap speedY at
	/// twice this value instead.
	/// </summary>
	private float maxSpeedY = 13.8f; 
	/// <summary>
	/// Horizontal speed cap. DoPlay rebuilds it from boost as 0.75 + boost / 22.5, which gives 0.8
	/// right after a direction change and about 2.128 at the full boost of 31.
	/// </summary>
	private float maxSpeed = 1.8f;
	/// <summary>
	/// Half-width in pixels for the wall probes, which test locX + playerWidth and locX -
	/// playerWidth.
	/// </summary>
	public int playerWidth = 10;
	public int playerHeight = 15;
	/// <summary>
	/// Facing, 1 or -1, which multiplies every forward offset. newPlayerDir is the facing
	/// AnimPlayer wants, and it is applied once avoidFlickerDir allows.
	/// </summary>
	public int playerDir = 1;
	private int newPlayerDir = 1;
	/// <summary>
	/// Top animation name used in cover. SetWeapon resets it to "cover", and some weapons switch it
	/// to "maincover".
	/// </summary>
	private string coverVer = "cover";
	private string throwAnim = "throw";
    private string commentString = "";
	public int startX = 0;
	public int startY = 0;
	public float locX = 0;
	public float locY = 0;
	public float speedX = 0;
	public float speedY = 0;
	public float frameSpeedY = 0f;
	public int health = 5;
	public int startHealth = 5;
	public Character character = Character.SawJaw;
    private string shootAnim = "shoot1";
    private string meleeAnim = "";
    /// <summary>
    /// Camera look-ahead in unscaled pixels for CameraDir: 40 normally, 100 in cover, or
    /// lockCamDiffX when that is above zero.
    /// </summary>
    public int camDiff = 40;
    public int playerNr = 1;
	public int posX = 0;
	public int posY = 0;
	public int maxX = 0;
	public int maxY = 0;
	public int lockCamDiffX = 0;
    /// <summary>
    /// Eases locY through the two halves of the knockback arc in DoGotHit.
    /// </summary>
    private Easing easing;
	/// <summary>
	/// Results of the most recent tile lookup. DoMovingGround, and the drop-through test in DoPlay,
	/// act on whatever tileMat the caller looked up last, so the order of lookups before those
	/// calls matters.
	/// </summary>
	public int tilePos = 0;
	private int tileMat = 0;
	/// <summary>
	/// boost counts frames spent holding one direction, up to 31, and boostDir is that direction.
	/// Together they raise maxSpeed gradually while the direction is held.
	/// </summary>
	private float boost = 0f;
	private int boostDir = 0;
	/// <summary>
	/// Extra impulses that DoPlay adds to the jump speeds at jump start; DoPlay clears them at the
	/// end of each frame.
	/// </summary>
	private float forceX = 0f;
	private float forceY = 0f;
    public int playerAnimNr = 0;
    private int[][] animArrays;
	/// <summary>
	/// Legs animation playing now, and the one requested. UpdateLegsAnim loads a new table when the
	/// two differ. Setting animCurrent to "change" forces a reload even when animNew has not
	/// changed.
	/// </summary>
	public string animCurrent = "none";
	public string animNew = "machinegun";
	/// <summary>
	/// Playback state of the legs table: number of frames, hold length of the current frame,
	/// current frame index and frames spent on it. A hold of 999 or more freezes the frame.
	/// </summary>
	private int animLength = 0;
	private int animFrameMax = 0;
	private int animFrameNr = 0;
	private int animFrameTime = 0;
    /// <summary>
    /// Sprite index of the current legs frame. Table values 900, 901 and 902 are handled as control
    /// codes in UpdateLegsAnim and are never drawn.
    /// </summary>
    public int animTileNr = 0;
    /// <summary>
    /// Frames spent falling. AnimPlayer counts it up, and DoGround and MovePlayer use it to grade
    /// the landing: above 4 a normal landing sound, above 18 the landing animation, above 27 a
    /// heavy landing with camera bounce.
    /// </summary>
    public int animFallTime = 0;
    /// <summary>
    /// Tables taken from the dictionaries. Frames are stored as pairs, so entry 2n holds the sprite
    /// number or x offset and entry 2n+1 the hold length or y offset.
    /// </summary>
    private int[] animArray;
	private int[] posArray;
    private int[] shootPosArray;
	/// <summary>
	/// Per-frame sprite offsets. The avatar receives (animPosX + shootPosX) * playerDir, so the
	/// offsets mirror with facing.
	/// </summary>
	private float animPosX = 0f;
	private float animPosY = 0f;
    private float shootPosX = 0f;
    private float shootPosY = 0f;
    private bool useShootPos = false;
	/// <summary>
	/// Legs animation that AnimateTop last reacted to, so the top animation follows each legs
	/// change only once.
	/// </summary>
	private string lastLegsAnim;
	/// <summary>
	/// Top (upper body) animation state. It has the same fields as the legs state and is stepped
	/// separately in UpdateTopAnim.
	/// </summary>
	public string topAnimCurrent = "none";
	public string topAnimNew = "stand";
	private int topAnimFrameTime = 0;
	private int topAnimTileNr = 0;
	private int topAnimLength = 0;
    private int topAnimFrameNr = 0;
    private int topAnimFrameMax = 0;
    private int[] topAnimArray;
	/// <summary>
	/// Horizontal camera offset and its speed, both eased by CameraDir.
	/// </summary>
	private float camX = 0f;
	private float camSpeedX = 0f;
	/// <summary>
	/// Frames during which AnimPlayer must not apply newPlayerDir. SetPlayerDir sets it to -1, and
	/// only positive values are counted down.
	/// </summary>
	private int avoidFlickerDir = 0;
	private int slideTime = 0;
	private bool slideJump = false;
    /// <summary>
    /// Count of melee hits in a streak and the time of the last counted hit. The third hit within 6
    /// seconds earns the Arcade bonus.
    /// </summary>
    private int strikeBonus = 0;
    private float strikeBonusTime = 0f;
	/// <summary>
	/// Tile material grid, shared by reference with the level. DoPlay writes into it: a head hit
	/// turns material 9 into 10, and walking into material 4 rewrites that tile, so these edits
	/// change the level for everyone.
	/// </summary>
	public int[] levelMaterial;
	/// <summary>
	/// Reload countdown run by DoPlay. Reaching 10 starts the reload animation, and reaching 0
	/// ejects a shell. A value above 1000 marks an empty melee weapon, which is dropped when the
	/// countdown passes 1000 or when CheckThrowEmptyWeapon runs.
	/// </summary>
	public int reloading = 0;
	private ArrayList movingObjects;
	/// <summary>
	/// Frames left of the throw pose. While it is above zero, Shoot and Throw refuse new input and
	/// DoPlay will not start a slide.
	/// </summary>
	public int throwing = 0;
    private Level level;
	private int[] hurtArray;
	/// <summary>
	/// Frames of blinking. Every fourth frame triggers avatar.PlayerFlash, and the sprite is shown
	/// again when the count reaches zero.
	/// </summary>
	public int flashing = 0;
	/// <summary>
	/// Set when the player died in a way the partner cannot revive. It also makes CheckBeHurt and
	/// CheckIfShootable ignore every hit.
	/// </summary>
	public bool dontRevive;

	/// <summary>
	/// Animation tables from gfx, keyed by animation name. legsDict and posDict share keys, and
	/// topDict and shootPosDict are read for the top. A name missing from legsDict or topDict only
	/// logs a warning and leaves the previous table in place.
	/// </summary>
	private Dictionary<string, int[]> legsDict;
	private Dictionary<string, int[]> posDict;
    private Dictionary<string, int[]> topDict;
    private Dictionary<string, int[]> shootPosDict;
    /// <summary>
    /// Recomputed by DoPlay each frame. It is true only when grounded, not in type 1 or 2 cover,
    /// with duck held and no standing-shot window open, and it shrinks the hit box height from 70
    /// to 27 pixels.
    /// </summary>
    public bool duck = false;
    public bool autoControl = false;
    /// <summary>
    /// Length of the throw cooldown and the frames left of it. Throw accepts input again once the
    /// remaining count is 4 or less.
    /// </summary>
    private int throwCoolDown = 0;    
    private int throwCoolDownTime = 0;    
    public int followers;
    /// <summary>
    /// weaponMinHold is copied into game.shootHold when a shot starts. weaponHold records that this
    /// was done for the current key press, and ReleaseShootKey clears it.
    /// </summary>
    public int weaponMinHold = 0;
    public bool weaponHold = false;
    /// <summary>
    /// Throwable and weapon slots. An ammo value of -1 marks the unlimited main gun that InitLevel
    /// hands out.
    /// </summary>
    public int throwId = 0;
    public int throwAmmo = 0;
    public int swapWeaponId = 0;
    public int swapWeaponAmmo = 0;
    public bool weaponAutomatic = false;
    /// <summary>
    /// Frames since leaving ground while falling. A jump pressed while it is below 10 becomes a
    /// late jump, and setting it to 1000 prevents a second one.
    /// </summary>
    private int edgeJump = 0;
    /// <summary>
    /// Frames the fire input has been held. Some weapons spin up or charge on it, and on release
    /// DoAttack counts it back down.
    /// </summary>
    public int weaponFireTime = 0;
    public int shootRandom = 0;
	/// <summary>
	/// Set to weaponShootTime by Shoot. While it is above zero Shoot refuses a new shot (flagging
	/// kickOnly instead), and Throw refuses unless a remote is held.
	/// </summary>
	public int playerShootTime = 0;
	/// <summary>
	/// Requests set by Shoot and Throw. DoPlay and DoSlide act on them through DoAttack and
	/// DoThrow.
	/// </summary>
	public bool goShoot = false;
	public bool kickOnly = false;
	public bool goThrow = false;
	private int tileSize;
	private int tileLengthX;
    /// <summary>
    /// Frames after dropping through a platform during which jump and duck input are ignored and
    /// DoGround will not land the player.
    /// </summary>
    public int jumpDown = 0;
	public bool playerSignOn;
	public PlayerSign playerSign;
    private int bzzVer = 0;
    /// <summary>
    /// Cover state: 0 none, 1 or 2 for the two facing-specific ducked covers, 3 for the cover found
    /// with type 3 (standing pose). DoPlay clears it every frame before CheckHiding sets it again.
    /// </summary>
    public int hideVal = 0;
    /// <summary>
    /// shootTime keeps the shooting pose for 18 frames after firing and blocks type-3 cover
    /// meanwhile. shootDuckTime keeps the player standing after shooting out of duck cover.
    /// </summary>
    public int shootTime = 0;
    public int shootDuckTime = 0;
    public int throwVersion = 0;
	public string reviveStatus = "idle";
	/// <summary>
	/// Frames of the landing animation. UpdateLegsAnim replaces run and stand with "land" while it
	/// counts down.
	/// </summary>
	private int bigLand = 0;
	/// <summary>
	/// Extra vertical sprite offset during a slide. DoSlide eases it toward 2 and StartSlide resets
	/// it.
	/// </summary>
	public float slideY = 0f;
	private bool slideToCover = false;
	private float slideSpeed = 0f;
	private bool slideDoFallDown = false;
	private bool slideMove = false;
	/// <summary>
	/// Frames of hit or pickup colour. GoPlayer calls StopFlash when the count reaches zero, and
	/// while it runs the invulnerability countdown is paused.
	/// </summary>
	private int hitInt = 0;
    public bool useSlowkick = false;
    public bool kickDown = false;
    /// <summary>
    /// Blocked input direction passed into GoPlayer. Pressing toward it zeroes speedX, and DoFall
    /// keeps it for stopping drift.
    /// </summary>
    private int limitX = 0;
    public int lastBlast = 0;
    /// <summary>
    /// Frames of invulnerability. GoPlayer counts it down only in play or revive. noHurtDamage is
    /// the largest hit already taken during this window, noHurtStack counts hits absorbed, and
    /// noHurtGetUp asks DoGetBackUp to grant a fresh window.
    /// </summary>
    public int noHurt = 0;
    private int noHurtDamage = 0;
    private bool noHurtGetUp = false;
    private int noHurtStack = 0;
    /// <summary>
    /// Melee state. meleeTime counts down to the moment DoAttack deals the swing damage, meleeHit
    /// records that this swing already consumed ammo, and meleeVer alternates the two swing
    /// animations.
    /// </summary>
    public bool meleeWeapon = false;
    private int meleeTime = 0;
    private bool doMelee = false;
    private bool meleeHit = false;
    private int meleeVer = 0;
    /// <summary>
    /// Frame counter shared by all the timed states. Every Start* and state switch resets it, and
    /// some set it negative or above zero to lengthen or skip steps.
    /// </summary>
    public int time = 0;
    /// <summary>
    /// Frames without movement or jump input during play. At exactly 1000 a standing-still comment
    /// plays, and moving again after that plays a start-moving line.
    /// </summary>
    public int idleTime = 0;
    private int kickNr = 0;
    /// <summary>
    /// Queued voice line: frames until it plays, the clip, the optional file, and the quiet times
    /// the sound system must report before it may play.
    /// </summary>
    private int commentTimer = 0;
    private string commentFile;
    private float commentGenericLack = 0f;
    private float commentAnyLack = 0f;
    /// <summary>
    /// Counts top animation changes after the final hit of a melee weapon. When it reaches 3,
    /// UpdateTopAnim marks the weapon for dropping.
    /// </summary>
    private int lastMeleeHit = 0;
	public bool shootFromCover = false;
    /// <summary>
    /// True while a thrown remote item waits for detonation. The next throw input triggers
    /// remoteItem instead of throwing.
    /// </summary>
    public bool holdRemote = false;
	private Throwable remoteItem;
	/// <summary>
	/// Healthbar display: frames left and whether it is shown.
	/// </summary>
	private int healthbarTime = 0;
	private bool healthbarOn = false;
    private Hurt.Source hurtSource;
    /// <summary>
    /// Status effect on the body: "flame" or "bzz" in effectVersion, frames left in effectLength,
    /// and a tick counter for spawning particles.
    /// </summary>
    private int effectLength = 0;
    private int effectTime = 0;
    private string effectVersion;
    /// <summary>
    /// Per-weapon camera shake value from gameValues, used by the Mamba main gun bursts.
    /// </summary>
    public float shakeValueY = 0f;
    private string footStep;
    private int footStepTime;
    private string jumpStep;
    private string landingSound;
    private string landingHeavySound;
    private string dashSound;
    private string dashAirSound;
    private string dashLandSound;
    /// <summary>
    /// Time of the last bounce dust in DoFall. Bounces less than 0.04 seconds apart add no new
    /// effect.
    /// </summary>
    private float lastLandingEffect = 0f;
    /// <summary>
    /// Semi-automatic gating. A non-automatic weapon fires only while weaponManualShot is true, and
    /// ReleaseShootKey sets it back to true. The same applies to throws through throwManualShot.
    /// </summary>
    public bool weaponManualShot = true;
    public bool throwManualShot = true;
    public int weaponShootTime = 1;
    public int weaponReloadTime = 1;
	public int weaponId = 1;
    public int weaponAmmo = -1;
	public int weaponDamage = 1;
	public int weaponWidth = 37;
    public int weaponShootDuckTime = 36;
    /// <summary>
    /// Reload animation names per weapon. The cover variants are null for weapons that have none,
    /// and then the plain reloadAnim is used.
    /// </summary>
    private string reloadAnim;
    private string coverReloadAnim;
    private string coverduckReloadAnim;
    /// <summary>
    /// Sideways speed carried into type-3 cover. CheckHiding slides it off at 0.8 per frame while
    /// the cover continues ahead.
    /// </summary>
    private float coverSpeedX;
    private float lastHurtSound;
    /// <summary>
    /// Frames of jump thrust on land and in water. InitLevel resets them to 12 and 9.
    /// </summary>
    private int jumpHeight = 12;
    private int inWaterHeight = 9;
    /// <summary>
    /// Duck input from the last frame. CheckHiding needs it at 1 for duck cover and at -1 for
    /// type-3 cover.
    /// </summary>
    public int jumpDuckKey = 0;
    /// <summary>
    /// Set when a jump starts and cleared when the jump input goes back to 0, so holding the key
    /// cannot trigger another jump or a drop-through.
    /// </summary>
    private bool keyJumpDown = false;
    /// <summary>
    /// Frames during which duck input is ignored, used after standing up out of cover to shoot or
    /// throw.
    /// </summary>
    private int waitDuck = 0;
    /// <summary>
    /// Index into game.randomAimArray for bullet spread. It wraps to 0 at game.randomAimLength.
    /// </summary>
    public int randomAimNr = -1;
    /// <summary>
    /// Frames spent in type-3 cover, counted toward one analytics event. After it is sent the value
    /// stays at -1 and counting stops.
    /// </summary>
    private int analytics_cover = 0;
    public int shootDirY = -1;

    public bool inWater = false;
    /// <summary>
    /// waterTime paces the water move sounds and ripples. dustDir and dustTime detect a direction
    /// change after 10 frames of running, which makes a dust puff.
    /// </summary>
    private int waterTime = 0;
    private int moveX = 0;
    private float sparkleTime = 0f;
    private int dustDir = 0;
    private int dustTime = 0;

    /// <summary>
    /// Frames left of the turning frame on the top sprite after a facing change.
    /// </summary>
    private int turnframe = 0;
    /// <summary>
    /// Frames before another dash is allowed. Every ended ground or diagonal dash sets it to 35.
    /// </summary>
    private int dashCoolDown = 0;
    /// <summary>
    /// Jump input sampled after the fourth dash frame. A jump pressed later than that ends the
    /// dash.
    /// </summary>
    private int dashJump = 0;
    /// <summary>
    /// Y the player must pass before a downward dash may land. It is -1 when any ground counts, or
    /// one tile below the start when dashing down through a platform.
    /// </summary>
    private int dashDownMinY = -1;
    /// <summary>
    /// False from the start of a dash until the dash input is released, so holding the button
    /// dashes only once.
    /// </summary>
    private bool dashRelease = true;
    /// <summary>
    /// When dashToY is set, a ground dash eases locY onto a ledge top through dashEaseY over 14
    /// frames.
    /// </summary>
    private bool dashToY = false;
    private Easing dashEaseY = new Easing(0f);
    /// <summary>
    /// Set when a diagonal dash catches a ledge ahead. The chained ground dash may then pass over
    /// empty ground until it finds footing again.
    /// </summary>
    private bool useAirDash = false;

    /// <summary>
    /// Knockback bookkeeping for the dash out of a fall. explosionTime starts at 200, and the dash
    /// is allowed only after it drops to 170, with a fresh press of dash.
    /// </summary>
    private float explosionY = 0f;
    private float explosionX = 0f;
    private int explosionTime = 0;
    private bool fallDashAvailable = false;

    /// <summary>
    /// Needs main.gfx, main.game, main.snd and game.level ready. It places the player at the level
    /// start, and the sound clip names and character come from the player number.
    /// </summary>
    public Player(Main inMain, int inPlayerNr) {
        main = inMain;
    	gfx = main.gfx;
    	game = main.game;
    	snd = main.snd;
    	myRes = gfx.myRes;

    	level = game.level;
        tileSize = game.tileSize;
        playerNr = inPlayerNr;
        character = playerNr == 1 ? main.gameData.player1Character : main.gameData.player2Character;

        topAnimNew = "stand";
    	topAnimCurrent = "change";

        startX = level.startX;
        startY = level.startY;

        locX = startX;
        locY = startY;

    	camY = locY;
    	toCamY = camY;

        // Only player 1 is registered with gfx.
        if (playerNr == 1) {
        	gfx.SetPlayer(this);
        }

        avatar = new PlayerAvatar(this, main, 1);
        topDict = gfx.GetPlayerTopAnims();
        legsDict = gfx.GetPlayerLegsAnims();
        posDict = gfx.GetPlayerPosAnims();
        shootPosDict = gfx.GetShootPosAnims();

        easing = new Easing(0);

        playerSign = new global::PlayerSign(main, this);

        // Clip names are prefixed P1_ or P2_ so the two players use separate sound sets.
        footStep = playerNr == 1 ? "P1_FootStep" : "P2_FootStep";
        jumpStep = playerNr == 1 ? "P1_Jump" : "P2_Jump";
        landingSound = playerNr == 1 ? "P1_Landing" : "P2_Landing";
        landingHeavySound = playerNr == 1 ? "P1_LandingHeavy" : "P2_LandingHeavy";
        dashSound = playerNr == 1 ? "P1_Dash" : "P2_Dash";
        dashAirSound = playerNr == 1 ? "P1_DashAir" : "P2_DashAir";
        dashLandSound = playerNr == 1 ? "P1_DashLand" : "P2_DashLand";
        autoControl = main.gameData.GetAutoControl();
        dashEaseY = new Easing(0);
    }

    /// <summary>
    /// Clears input, speed, state and voice timers for a new game and hides the avatar. Position
    /// and health are set up later by InitLevel and ResetValues.
    /// </summary>
    public void ResetGame() {
		if (playerSignOn) {
			playerSign.End();
		}

		goY = 0;
		goX = 0;
		speedX = 0;
		speedY = 0;
        commentTimer = 0;
		status = "air";
		gameStatus = PLAY;
        SetPlayerDir(1);
        kickDown = false;
        avatar.PlayerShow(false);
        dontRevive = false;

        inWater = false;
        waterTime = 0;
        duck = false;
        lastMeleeHit = 0;

        EndHealthbar();
    }

    /// <summary>
    /// Per-level setup. ResetValues runs first, then the physics constants are set, then the start
    /// position may be overridden, and only after that is the avatar built and animated, so the
    /// first frame is drawn in place. The weapon and throwable are reset at the end.
    /// </summary>
    public void InitLevel(float inX = 0f, float inY = 0f, bool inRevived = false, bool inInstant = false) {

	    ResetValues();

        character = playerNr == 1 ? main.gameData.player1Character : main.gameData.player2Character;

        game.hud.SetAvatar(playerNr, character.ToString());

        inWaterHeight = 9;
        jumpHeight = 12;
        GRAVITY_UP = 0.12f;
        GRAVITY_DOWN = 0.3f;

        // One development level uses shorter jumps (9 frames of thrust, 7 in water) and slightly
        // lower gravity.
        if(main.devLevelName == "dev_test2") {
            inWaterHeight = 7;
            jumpHeight = 9;
            GRAVITY_UP = 0.11f;
            GRAVITY_DOWN = 0.29f;
        }

        // A non-zero inX replaces both start coordinates. inY is ignored when inX is 0, so a start
        // at x 0 cannot be asked for this way.
        if (inX != 0) {
            startX = (int)inX;
            startY = (int)inY;
            locX = startX;
            locY = startY;
        }

        avatar.InitLevel();
        avatar.UpdateTiles(inInstant);

        // Runs the animation chain once so the avatar has a valid frame and offset before the
        // first GoPlayer.
        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        // Each player gets its own sorting layer block, 4 apart, by player number.
        avatar.SetLayerNr(playerNr * 4);
        kickDown = false;

        game.hud.ShowHealth(playerNr, health);

        levelMaterial = level.levelMaterial;
        tileLengthX = level.tileLengthX;
        maxX = game.maxX;
        maxY = game.maxY;

        explosionTime = 0;
        explosionX = 0f;
        explosionY = 0f;

        // Every level starts with the unlimited main gun (ammo -1) and the character's default
        // throwable.
        game.SetWeapon(this, "maingun", -1, false);
        SetMainThrowable();

        camY = locY;
        // Repeated because ResetValues and the start override have moved locY since the camera was
        // last set.
        toCamY = camY;
    }

    /// <summary>
    /// Gives the character's default throwable with unlimited ammo and a cooldown: 300 frames for
    /// SawJaw and Mamba, 180 for MowMan. Other characters get nothing here.
    /// </summary>
    public void SetMainThrowable() {
        switch(character) {
            case Character.SawJaw:
                game.SetThrowable(this, "boomerang", -1, false, 300);
            break;
            case Character.Mamba:
                game.SetThrowable(this, "tomahawk", -1, false, 300);
            break;
            case Character.MowMan:
                game.SetThrowable(this, "knife", -1, false, 180);
            break;
        }
    }

    /// <summary>
    /// Plays the character's pickup sound when the throw cooldown is about to end. GoPlayer calls
    /// it 4 frames before the end.
    /// </summary>
    public void CoolDownDone() {
        switch(character) {
            case Character.SawJaw:
                snd.PlayLevelGameSound("BoomerangPickup"); 
            break;
            case Character.Mamba:
                snd.PlayLevelGameSound("AxePickup"); 
            break;
            case Character.MowMan:
                snd.PlayLevelGameSound("KnifePickup"); 
            break;
        }
    }

    /// <summary>
    /// True when a limited throwable or weapon still has ammo. The main gun's -1 counts as none.
    /// </summary>
    public bool CheckActionButtonOn() {
        if (throwAmmo > 0 || weaponAmmo > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restores a full health bar, start position and every motion, jump, cover and invulnerability
    /// value to the start of a life, and ends a held remote.
    /// </summary>
    public void ResetValues() {

        // Health comes from the HUD maximum, so the avatar's bar has to be resized right after.
        startHealth = game.hud.GetMaxHp();
    	health = startHealth;
        avatar.UpdateMaxHealth();

        gravity = GRAVITY_UP;

        // A fall speed cap of 5 for DoPlay. The knockback handlers use twice this value.
        maxSpeedY = 5f;

    	// Outside dev mode the start point is fixed per level number, which overrides the level
    	// data and the start set in the constructor.
    	if (!main.devMode) {
	    	if (main.levelNr == 1) {
		    	startX = 128;
		    	startY = 624;
		    } else if (main.levelNr == 2) {
		    	startX = 224;
		    	startY = 192;
		    } else {
		    	startX = 128;
		    	startY = 448;
		    }
	    } else {
	    	startX = level.startX;
	    	startY = level.startY;
	    }

        // The footstep timer starts at 2 for player 1 and 4 for player 2, so their steps do not
        // land on the same frame.
        footStepTime = playerNr * 2;

    	locX = startX;
    	locY = startY;

    	camY = locY;
    	toCamY = camY;

    	status = "ground";
    	gameStatus = PLAY;
    	shoot = 0;
    	jumpOK = true;
        jumpRelease = false;
        animFallTime = 0;
        jumpTime = 0;
        goY = 0;
        goX = 0;
        tempX = 0;
        tempY = 0;
        goodX = 0;
        speedX = 0;
        speedY = 0;
        boost = 0;
        boostDir = 0;
        maxSpeed = 1.8f;
        forceX = 0;
        forceY = 0;
        playerDir = 1;
        newPlayerDir = 1;
        camX = 0;
        avoidFlickerDir = 0;
        slideTime = 0;
        slideJump = false;
        hitGround = false;
        flashing = 0;
        kickDown = false;
        doMelee = false;
        dontRevive = false;
        moveX = 0;
        noHurt = 0;
        noHurtDamage = 0;
        noHurtGetUp = false;
        noHurtStack = 0;
        randomAimNr = -1;
        lockCamDiffX = 0;
        // A remote still held at reset is dropped without detonating, and the sign's remote prompt
        // is stopped.
        if (holdRemote) {
            holdRemote = false;
            remoteItem = null;
            if (playerSign != null) {
                playerSign.RemoteStop();
            }
        }

        game.hud.StopFlash(playerNr);

        camDiff = 40;

        SetReloading(0);
        effectLength = 0;
        effectTime = 0;
    }
    
    /// <summary>
    /// True during the air and downward dashes. With includeGround the ground slide after a
    /// downward dash counts too.
    /// </summary>
    public bool IsDashing(bool includeGround = false) {
        if (gameStatus == "dash" || gameStatus == "dashdown" || gameStatus == "dashdiag" || (includeGround && gameStatus == "dashground")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True in the states where the player can act and be hit. With inNoHurt, invulnerable frames
    /// count as out of play, and includeDash chooses whether the dash states count.
    /// </summary>
    public bool InPlay(bool inNoHurt = false, bool includeDash = true) {
        if (inNoHurt) {
            if (noHurt > 0) {
                return false;
            }
        }
        if (gameStatus == PLAY || gameStatus == "slide" || gameStatus == "revive" || gameStatus == "kick" || gameStatus == "jumpkick" || (gameStatus == "dashground") || (includeDash && IsDashing())) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Small bounce off an enemy: upward speed 3 with 6 frames of jump thrust.
    /// </summary>
    private void HurtEnemy() {
        status = "air";
        speedY = -3f;
        jumpTime = 6;
    }

    /// <summary>
    /// Parks the player far off-level at (-1000, -1000) so nothing finds them, and keeps the real
    /// position in tempX and tempY for UnPause.
    /// </summary>
    public void Pause() {
        oldGameStatus = gameStatus;
    	gameStatus = "pause";
        tempX = locX;
        tempY = locY;
        locX = -1000;
        locY = -1000;
    }

    /// <summary>
    /// Restores the state and the stored position, snaps the camera to it, and resets to standing
    /// with zero speed.
    /// </summary>
    public void UnPause() {
        if (oldGameStatus != null) {
            gameStatus = oldGameStatus;
            oldGameStatus = null;
            locX = tempX;
            locY = tempY;
            toCamY = locY;
            camY = toCamY;
            StopAndStand();
        }
    }

    public void StopFlash() {
        avatar.SetNormalColor();
        game.hud.StopFlash(playerNr);
        hitInt = 0;
    }

    /// <summary>
    /// Moves a paused player by editing the stored position that UnPause will restore.
    /// </summary>
    public void MovePausedPlayerToPoint(float inX, float inY, int inDir = 0) {
 		tempX = inX;
 		tempY = inY;
        if (inDir != 0) {
            SetPlayerDir(inDir);
        }
    }

    /// <summary>
    /// Teleports the player and snaps the camera; no collision runs.
    /// </summary>
    public void MoveToPoint(float inX, float inY, int inDir) {
 		locX = inX;
 		locY = inY;
        camY = locY;
        toCamY = camY;
        SetPlayerDir(inDir);
        avatar.SetPlayerPos(locX, locY + slideY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
    }

    /// <summary>
    /// Per-frame entry. The input arguments use -1, 0 and 1. The shared timers below run in every
    /// state, and then exactly one state handler runs.
    /// </summary>
    public void GoPlayer(int inX, int inJump, int inLimitX, int inDuck, bool inDash = false) {
        // After a turn, the top shows frame 1 for 5 frames and then goes back to frame 0 if it is
        // still showing 1.
        if (turnframe > 0) {
            turnframe--;
            if (turnframe == 0) {
                if (avatar.frameNr == 1) {
                    avatar.SetTopFrame(0);
                }
            }
        }

        // While waitDuck counts down, duck input is treated as 0 so the player stays standing
        // after shooting out of cover.
        if (waitDuck != 0) {
            if (inDuck == 1) {
                inDuck = 0;
            }
            waitDuck--;
        }

        if (inJump == 0 && keyJumpDown) {
            keyJumpDown = false;
        }

        if (inDuck != jumpDuckKey) {
            jumpDuckKey = inDuck;
        }

        // The dash button must be seen released before CheckDash will start another dash.
        if (!dashRelease && !inDash) {
            dashRelease = true;
        }

        // On a conveyor, ducking while pressing in the facing direction cancels the horizontal
        // input.
        if (moveX != 0) {               
            if (inDuck > 0 && playerDir == inX) {
                inX = 0;
            }
        } 

        limitX = inLimitX;

        float oldLocY = locY;

        // The hit colour takes priority: the invulnerability countdown waits until hitInt has run
        // out.
        if (hitInt > 0) {
            hitInt--;
            if (hitInt == 0) {
                StopFlash();
            }
        } else if (noHurt > 0) {
	        // Invulnerability only counts down in play and revive, so time spent knocked down or
	        // kicking keeps the full window.
	        if (gameStatus == PLAY || gameStatus == "revive") {
	            noHurt--;
	            // Blinks every third frame while invulnerable.
	            if (noHurt % 3 == 0) {
	                avatar.FlashNoHurt();
	            }
	        } else {
                avatar.SetNoHurt(true);
            }
	        if (noHurt == 0) {
                SetNoHurt(0);
	            avatar.SetNoHurt(true);
	        }
        }

        if (effectLength > 0) {
            DoHurtEffects();
        }

		// The healthbar lives for 50 frames. At 45 it returns to normal colour, and over the last
		// 5 frames it fades with alpha time / 5 (4/5, 3/5, ... 0) before it is removed.
		if (healthbarOn) {
			healthbarTime--;
			if (healthbarTime == 45) {
				avatar.NormalHealthbar();
			}
			if (healthbarTime < 5) {
				avatar.FadeOutHealthbar(healthbarTime / (5 * 1.0f));
				if (healthbarTime == 0) {
					EndHealthbar();
				}
			}
		}

        // After dropping through a platform, jump and duck are ignored so the player cannot land
        // or duck again on the same frame.
        if (jumpDown > 0) {
            inJump = 0;
            if (inDuck == 1) {
                inDuck = 0;
            }
            jumpDown--;
        }

		// Throw version 1 is the ducking throw.
		throwVersion = (inDuck == 1) ? 1 : 0;

        // The HUD shows the remaining cooldown as a fraction. With a cooldown of 300 frames, 150
        // frames left shows 0.5.
        if (throwCoolDownTime > 0) {

            throwCoolDownTime--;
            game.hud.SetCoolDown(playerNr, throwCoolDownTime / (throwCoolDown * 1f));

            // Four frames before the cooldown ends the pickup sound and flash play, matching
            // Throw, which already accepts input at 4.
            if (throwCoolDownTime == 4) {
                if (InPlay(false, true)) {
                    CoolDownDone();
                    game.hud.FlashThrowable(playerNr);
                    hitInt = 4;
                }
                if (playerNr == 1) {
                    main.touchButtons.EndCoolDown();
                }
            }
        }

        if (dashCoolDown > 0) {
            dashCoolDown--;
        }

        if (gameStatus != PLAY) {
            idleTime = 0;
        }

        // Exactly one handler runs per frame. Handlers that change gameStatus take effect from the
        // next frame.
        if (gameStatus == PLAY) {
            DoPlay(inX, inJump, inLimitX, inDuck, inDash);
        } else if (gameStatus == "slide") {
            DoSlide(inX, inJump, inDuck, inDash, inLimitX);
        } else if (gameStatus == "dash") {
            DoDash(inX, inJump, inDuck, inDash, inLimitX);
        } else if (gameStatus == "dashdown") {
            DoDashDown(inX, inJump, inDuck, inDash);
        } else if (gameStatus == "dashground") {
            DoDashGround(inX, inJump, inDuck, inDash);
        } else if (gameStatus == "dashdiag") {
            DoDashDiag(inX, inJump, inDuck, inDash);
        } else if (gameStatus == "coverslide") {
            DoCoverSlide(inX, inJump, inDuck);
        } else if (gameStatus == "explosion") {
            DoFall(inX, inJump, inDuck, inDash);
        } else if (gameStatus == "kick") {
            if (useSlowkick) {
                DoSlowKick();
            } else {
                DoKick(inDuck);
            }
        } else if (gameStatus == "jumpkick") {
            DoJumpKick();
        } else if (gameStatus == "gothit") {
            DoGotHit();
        } else if (gameStatus == "revive") {
            DoRevive(inX, inJump);
        } else if (gameStatus == "kill") {
            DoFall(inX, inJump, inDuck, inDash);
        } else if (gameStatus == "getbackup") {
            DoGetBackUp();
        } else if (gameStatus == "waitdie") {
            DoWaitDie();
        } else if (gameStatus == "dogattack") {
            DoDogAttack(inX, inJump, inDuck); 
        } else if (gameStatus == "kickdog") {
            DoKickDog(); 
        } else if (gameStatus == "levelIntro") {
            DoLevelIntro(inX); 
        } else if (gameStatus == "introstand") {
            UpdateLegsAnim();
            UpdateTopAnim();
        } else if (gameStatus == "moveright") {
            gameStatus = PLAY;
            GoPlayer(1, 0, 0, 0, false);
            gameStatus = "moveright";
        } else if (gameStatus == "tobounty") {
            gameStatus = PLAY;
            noHurt = 2;
            if (speedX > 2f) {
                int res = 0;
                if (!game.IsLocGround((int)(locX + 10), (int)(locY + 4), true)) {
                	res = 1;
                }
                GoPlayer(1, res, 0, 0, false);
            } else {
                int res = 1;
                if (!game.IsLocGround((int)(locX + 10), (int)(locY + 4), true)) {
                	res = 0;
                }
                GoPlayer(res, 0, 0, 0, false);
            }
            gameStatus = "tobounty";
        } else if (gameStatus == "victory") {
            DoVictory(); 
        } else if (gameStatus == "doleveldone") {
            DoLevelDone(); 
        }

		// The player sign follows the player each frame while it is shown.
		if(playerSignOn) {
			playerSign.FrameEvent();
        }
        

        // Vertical distance moved this frame, whatever handler moved it.
        frameSpeedY = locY - oldLocY;

    }

    /// <summary>
    /// Death by falling off the level or into hazard material. inVer 0 uses the fall sound and
    /// leaves a debris sprite, 1 uses the hazard sound. It does nothing while the game is paused or
    /// the level is done.
    /// </summary>
    private void SetDeathFall(int inVer = 0) {

        if (game.gameStatus == "pause" || game.gameStatus == "levelDone") {
            return;
        }

        main.analytics.PlayerDied (this, "fall");
        if (game.TwoActivePlayers()) {
            if (playerNr == 1) {
                game.showMessage.Show("Player1Retired"); // PLAYER DIED #1
            } else {
                game.showMessage.Show("Player2Retired"); // PLAYER DIED #2
            }
        }
        StopAutoFire();

    	dontRevive = true;
        EndHealthbar();
        // Blanks and hides both renderers so only the debris (or nothing) is seen.
        avatar.legsRenderer.sprite = null;
        avatar.topRenderer.sprite = null;
    	avatar.legsRenderer.enabled = false;
    	avatar.topRenderer.enabled = false;
        avatar.EndSwapWeapon();

        if(inVer == 0) {
	        // The falling body is one large debris piece using legs sprite 44, carrying the
	        // current speed and facing, on the legs' sorting layer.
	        FlyingObjects.LargeDebris debris = game.flyingObjects.StartLargeDebris(new Sprite[] { avatar.legsSprites[44] }, locX, locY, speedX, speedY, playerDir, 1, 20);
            debris.SetLayer(avatar.legsRenderer.sortingLayerName, avatar.legsRenderer.sortingLayerID);
         }

		snd.PlayPlayerLevelClip(this, inVer == 0 ? "Fall" : "Hazard", true, false, false);
        SetDead(true);
        game.PlayerChange();
    }

    public void EndHealthbar() {
        avatar.EndHealthbar();
        healthbarOn = false;
    }

	/// <summary>
	/// Immediate death that spawns gore. It returns false when nothing happened (pause, level done,
	/// god mode), and callers treat true as "already dead, stop handling this hit".
	/// </summary>
	private bool SetGored(float inSpeedX, float inSpeedY) {

        if (game.gameStatus == "pause" || game.gameStatus == "levelDone" || main.gameData.godMode) {
            return false;
        }

	    if (game.TwoActivePlayers()) {
	        if (playerNr == 1) {
	            game.showMessage.Show("Player1Retired"); // PLAYER DIED #3
	        } else {
	            game.showMessage.Show("Player2Retired"); // PLAYER DIED #4
	        }
	    }
	    StopAutoFire();
        CancelSpecialWeaponFire();
        snd.StopPlayerComment(playerNr);
        EndHealthbar();

        dontRevive = true;
        goShoot = false;
        goThrow = false;
        avatar.legsRenderer.sprite = null;
        avatar.topRenderer.sprite = null;
        avatar.EndSwapWeapon();

        animCurrent = "change";

        SetDead();
        // Negative time keeps the death timer from other logic counting from zero right away.
        time = -60;
        game.PlayerChange();
        game.hud.StopFlash(playerNr);
        
        // MowMan spawns mechanical gore and keeps the avatar visible; the others spawn normal gore
        // and hide it.
        if (character == Character.MowMan) {
            game.StartMechanicalGore(locX, locY - 20f, inSpeedX, 1.5f);
        } else {
            game.StartGore(locX, locY - 20f, inSpeedX, 1.5f);
            if (avatar != null) {
                avatar.PlayerShow(false);
            }
        }
        return true;
    }

    /// <summary>
    /// Death waiting state. DoWaitDie counts time to 60 and then calls SetDead, so with both
    /// players active the player dies on the next frame instead of 60 frames later.
    /// </summary>
    private void SetWaitDie() {
        gameStatus = "waitdie";
        time = 0;

        if(speedY < 0) {
            speedY = 0;
        }


        if (game.playerOnA && game.playerOnB) {
            time = 60;
        }
    }

    /// <summary>
    /// Final death. It zeroes health and, when the other player is still active, drops the carried
    /// weapon, swap weapon and throwable as pickups for the partner. Then it reports to the game
    /// for the game-over check.
    /// </summary>
    public void SetDead(bool inFall = false) {
        if (game.bountyDead || game.gameStatus == "pause" || game.gameStatus == "levelDone") {
            return;
        }

    	gameStatus = "dead";
        deathStatus = "none";

    	SetHealth(0);

        time = 0;

        if ((playerNr == 1 && game.playerOnB) || (playerNr == 2 && game.playerOnA)) {
            string name = game.gameValues.GetWeaponName(weaponId);
            // Weapons are tossed behind the player (-playerDir) and throwables forward
            // (playerDir). The slots are then reset to the main gun and the default throwable.
            if (weaponId != 0 && name != null && weaponAmmo > 0) {
                gfx.GetPickup(name, locX, locY, ScoreType.None, "throw", weaponAmmo, -playerDir);
                game.SetWeapon(this, "maingun", -1);            
            } else if (swapWeaponId != 0) {
                name = game.gameValues.GetWeaponName(swapWeaponId);
                if (name != null && swapWeaponAmmo > 0) {
                    gfx.GetPickup(name, locX, locY, ScoreType.None, "throw", swapWeaponAmmo, -playerDir);
                    game.EndSwapWeapon(this);
                }
            }
            // A held remote is detonated on death.
            if (holdRemote) {
                TriggerRemote(true);
            }
            name = game.GetThrowName(throwId);
            if (throwId > 0 && name != null && throwAmmo > 0) {
                gfx.GetPickup(name, locX, locY, ScoreType.None, "throw", throwAmmo, playerDir);
                SetMainThrowable();
            }
        }

        CancelSpecialWeaponFire();

        reloading = 0;
        game.lastDeadPlayer = playerNr;
        // lastDeadPlayer is set before CheckGameOver so the game knows who died.
        game.CheckGameOver(inFall);
    }

    /// <summary>
    /// Normal controllable frame. It handles dash, cover, slide, reload, throw and attack, jump and
    /// gravity, then vertical tile collision (landing, edge jump, drop-through, ceiling), then
    /// horizontal wall push-out, and finally hiding, animation, hit checks and voice timers.
    /// Several early returns hand the frame over to a slide or a dash.
    /// </summary>
    private void DoPlay(int inX, int inJump, int inLimitX, int inDuck, bool inDash = false) {

        // Idle time grows only while there is no input, movement is allowed and no shot is
        // requested.
        if (inX == 0 && inJump == 0 && game.okMove && !goShoot) {
            idleTime++;
        } else {
            if (idleTime > 1000) {
                // Random.Range with ints excludes the upper bound, so one of StartMoving1 to
                // StartMoving3 plays.
                snd.PlayPlayerLevelClip(this, "special", false, true, true, "StartMoving" + UnityEngine.Random.Range(1, 4));
            }
            idleTime = 0;
        }

    	// A dash that starts hands the frame to the dash handler from the next frame on.
    	if (dashRelease && inDash) {
    		if (CheckDash(inJump, inDuck, inDash, inX, inLimitX)) {
    			return;
    		}
    	}

        // With inDuck at -1 at a type-3 cover point: turn if input points away, keep the running
        // speed as coverSpeedX for CheckHiding to slide it off, and drop the horizontal input. A
        // shot cancels the carried speed.
        if (inDuck == -1) {
            int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
            if (res != null) {
                if (res[2] == 3) {
                    if (inX != 0 && inX != playerDir) {
                        SetPlayerDir(-playerDir);
                    }
                    if (Mathf.Abs(speedX) > 0) {
                        coverSpeedX = speedX;
                        game.AddSlideEffect((int)locX, (int)locY, playerDir, true);
                    }
                    inX = 0;
                    if (goShoot) {
                        coverSpeedX = 0f;
                        coverSpeedX = 0f;
                    }
                }
            }
        }

        // Shooting from type 1 or 2 cover stands the player up and blocks ducking for 11 frames so
        // the shot happens standing.
        if (goShoot) {
            int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
            if (res != null) {
                if (res[2] == 1 || res[2] == 2) {
                    animNew = "stand";
                    inDuck = 0;
                    waitDuck = 11;
                }
            }
        }


        // Duck on the ground. When running faster than 1.2 in the facing direction (and not
        // against a conveyor), it looks for duck cover ahead and slides into it, otherwise it
        // starts a plain slide.
        if (inDuck == 1) {
	        if (status == "ground") {
                if (throwing == 0) {
	                if (inJump != 1 || keyJumpDown) {
    		    		if ((speedX > (1.2f) && playerDir == 1 && moveX >= 0) || (speedX < -(1.2f) && playerDir == -1 && moveX <= 0)) {
    		                // Probes cover points from 12 to 72 px ahead in steps of 10. The first
    		                // hit starts a slide that ends at that cover's x.
    		                if (CheckSliding(locX + (playerDir * 12), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 22), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 32), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 42), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 52), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 62), locY)) {
    		                    return;
    		                }
    		                if (CheckSliding(locX + (playerDir * 72), locY)) {
    		                    return;
    		                }

			                // No cover within reach gives a 32-frame slide, or 42 when a cover
			                // point lies 82 or 92 px ahead.
			                int slideLength = 32;

    	                    if (CheckSliding(locX + (playerDir * 82), locY, false)) {
    	                        slideLength = 42;
    	                    } else if (CheckSliding(locX + (playerDir * 92), locY, false)) {
    	                        slideLength = 42;
    	                    }

    	                    StartSlide(locX + (playerDir * 16), false, slideLength);
			                return;
			            }
	                }
                }

			    // Ducking while pressing backward turns in place. The top animation becomes
			    // coverduck when type 1 or 2 cover is at the new facing, otherwise duckturn.
			    if ((inX < 0 && playerDir == 1) || (inX > 0 && playerDir == -1)) {
			    	hideVal = 0;
			    	SetPlayerDir(inX);
                    int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
                    if (res == null || res[2] == 3) {
                        topAnimNew = "duckturn";
                    } else {
                        topAnimNew = "coverduck";
                    }
				}

			    // Ducking stops horizontal movement, except on the frame of a fresh jump press.
			    if (inJump == 0 || keyJumpDown) {
			    	inX = 0;
			    }

		        // Duck plus jump on ground that is not a wall turns into inJump -1, which the
		        // landing code below treats as a drop-through request.
		        if (inJump == 1 && !game.IsLocWall(locX, locY, true, true, false) && game.IsLocGround((int)locX, (int)locY, true)) {
		            inJump = -1;
		        }
			}
        } else if (inDuck == -1 && throwing == 0 && Mathf.Abs(speedX) > 1.2f) {
            if (game.CheckHidePosition((int)locX, (int)locY, playerDir) == null) {
                if (CheckCoverSliding(locX + (12 * playerDir), locY)) {
                    return;
                }
            }
        }

        // Reload countdown. The special values are 1000 (drop an empty melee weapon), 10 (start
        // the reload animation and sound) and 0 or 1 (eject a shell, depending on weapon).
        if (reloading > 0) {
            reloading--;
            goShoot = false;
            // Reached from 1001, the mark set after a melee weapon's last hit or a turn: an empty
            // weapon is tossed behind as a pickup and the main gun returns.
            if (reloading == 1000) {
                SetReloading(0);
                if (weaponAmmo == 0) {
                    string name = game.gameValues.GetWeaponName(weaponId);
                    if (!meleeWeapon && name != null) {
                        gfx.GetPickup(name, locX, locY, ScoreType.None, "throwEmpty", 0, -playerDir);
                    }
                    game.SetWeapon(this, "maingun", -1, true);
                    snd.PlayClaimGun(0, character.ToString());
                }
            }
            // Ten frames before the end the reload animation starts. Standing still in cover picks
            // the cover or duck-cover variant when the weapon has one.
            if (reloading == 10) {
                topAnimNew = reloadAnim;

                snd.PlayClaimGun(weaponId, character.ToString());
                if (speedX == 0) {
                    CheckHiding(inDuck, true);
                    if (hideVal == 1 || hideVal == 2) {
                        if (coverduckReloadAnim != null) {
                            topAnimNew = coverduckReloadAnim;
                        }
                    }
                    if (hideVal == 3) {
                        if (coverReloadAnim != null) {
                            topAnimNew = coverReloadAnim;
                        }
                    }
                }
            }
            // Weapon 6 ejects its shell on the last frame. Every other weapon ejects at 0, except
            // 0, 7 and 18, which eject none here.
            if (reloading == 1 && weaponId == 6) {
                game.flyingObjects.StartShell(GetShellId(), locX + (6 * playerDir), avatar.GetPlayerTopY() + 18, -(2.5f + UnityEngine.Random.value * 0.5f) * playerDir + speedX * 0.4f, -(2.5f + UnityEngine.Random.value * 1f) + speedY * 0.5f);
            }

            if (reloading == 0 && weaponId != 7 && weaponId != 0 && weaponId != 18) {
                game.flyingObjects.StartShell(GetShellId(), locX + (6 * playerDir), avatar.GetPlayerTopY() + 18, -(2.5f + UnityEngine.Random.value * 0.5f) * playerDir + speedX * 0.4f, -(2.5f + UnityEngine.Random.value * 1f) + speedY * 0.5f);
            }
        }

        if (throwing > 0) {
            throwing--;
        }

        if (goThrow) {
            DoThrow();
        }


        // DoAttack may clear the duck input so the player stands up to shoot.
        inDuck = DoAttack(inDuck);


        if (shootTime > 0) {
            shootTime--;
        }

        if (shootDuckTime > 0) {
            shootDuckTime--;
        }

        if (shoot != 0) {
			shoot = shoot - shoot / (Mathf.Abs(shoot) / 1f);
        }

        goX = inX;
        goY = 0;

        if (slideTime > 0) {
        	slideTime--;
        }

    	// Holding the same direction raises boost by 1 per frame up to 31. Example: after 9 frames
    	// maxSpeed = 0.75 + 9 / 22.5 = 1.15, and at 31 about 2.128. Changing direction resets it
    	// only once speed has fallen below 1.
    	if (goX == boostDir) {
    		if (boost < 31) {
    			boost++;
    			maxSpeed = 0.75f + (boost / 22.5f);
    		}
    	} else {
    		if (Mathf.Abs(speedX) < 1) {
    			boost = 0;
    			maxSpeed = 0.8f;
    			boostDir = goX;
    		}
    	}

        // Thrust phase. It continues while jumpTime is above 11 (the first frames of every jump,
        // and the forced rise of an edge jump) or while jump is held and jumpOK allows it. jumpOK
        // turns false on the first frame without thrust, and only a landing or an edge jump turns
        // it back on, so releasing jump ends the climb for good.
        if (jumpTime > 11 || (inJump == 1 && jumpOK)) {

            // A new jump needs ground, a released key since the last jump (jumpRelease) and no key
            // still held from before (keyJumpDown).
            if (status == "ground" && jumpRelease && !keyJumpDown) {

                jumpRelease = false;
                status = "air";
                // The starting upward speed is forceY - 3.3, clamped to [-3.5, 0], so with no
                // force it is -3.3.
                speedY = LimitVal(forceY - 3.3f, -3.5f, 0f);
                keyJumpDown = true;

                // Jumping from duck cover gives full running speed at once.
                if (hideVal == 1 || hideVal == 2) {
                    boost = 31;
                    maxSpeed = 0.75f + (boost / 22.5f);
                }

                speedX += forceX;

	             // Jump thrust lasts 12 frames, or 9 in water.
	             jumpTime = inWater ? inWaterHeight : jumpHeight;
	            gravity = GRAVITY_UP;
                animNew = "jump";

                // Blocks an edge jump for the rest of this airtime.
                edgeJump = 1000;
                animFallTime = 0;

                if (moveX != 0) {
                    moveX = 0;
                }

                if (!inWater) {
                    if (Mathf.Abs(speedX) > 1f) {
                        game.AddLandEffect2((int)locX, (int)locY, playerDir, true);
                    }

                    snd.PlayLevelNoDuck(jumpStep);   
                }                        

                // With a forward force at takeoff, horizontal input no longer changes speedX until
                // DoGround clears slideJump.
                if ((forceX > 0 && playerDir == 1) || (forceX < 0 && playerDir == -1)) {
                    slideJump = true;
                }
            }

            // Each thrust frame subtracts 0.2 from speedY while GRAVITY_UP adds 0.12, so the
            // player keeps gaining a little upward speed until jumpTime runs out.
            goY = -1;
			jumpTime = LimitInt(jumpTime - 1, 0, jumpHeight);

            if (jumpTime == 0) {
                goY = 0;
                gravity = GRAVITY_DOWN;
            }

        } else {
            // Jump released: any remaining thrust is dropped and normal gravity applies.
            if (jumpOK) {
                if (jumpTime > 0) {
                    jumpTime = 0;
                }
                gravity = GRAVITY_DOWN;
            }

            jumpRelease = true;
            jumpOK = false;
        }

    	tempX = locX;
    	tempY = locY;

        // The cap is 1.1 times maxSpeed on land and 0.8 times in water.
        float newMaxSpeed = maxSpeed * 1.1f;
		if (inWater) {
			newMaxSpeed = maxSpeed * 0.8f;
		}

        if (!slideJump) {
            // Input adds 0.72 per frame, clamped to the cap, plus any shot push.
            speedX = LimitVal(speedX + goX * friction * 1.8f, -newMaxSpeed, newMaxSpeed) + shoot;
        }


        // No horizontal input stops the player at once.
        if (goX == 0) {
            speedX = 0;

            if (Mathf.Abs(speedX) < friction * 2) {
                speedX = 0;

            } else {

            	int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
        		if (res != null && res[2] == 3) {
        			speedX = speedX * 0.5f;
        			if (Mathf.Abs(speedX) < 0.4) {
        				speedX = 0;
        			}
        		}
            }
        }

        if (flashing > 0) {
        	flashing--;
        	if (flashing % 4 == 0) {
        		avatar.PlayerFlash();
        	}
        	if (flashing == 0) {
        		avatar.PlayerShow(true);
        	}
        }

        // Gravity plus thrust, clamped to [-16, maxSpeedY].
        speedY = LimitVal(speedY + gravity + goY * 0.2f, -16, maxSpeedY);

        // Pressing toward the blocked side (inLimitX) cancels horizontal speed.
        if (inX != 0) {	    
            if (inX == inLimitX) {
                speedX = 0f;
            }
        }

        // Horizontal movement is scaled by 0.8, so the top speed of about 2.34 moves about 1.87 px
        // per frame.
        locX += speedX * 0.8f;
        locY += speedY;

        // Falling or standing. It looks up the tile under the feet; posX and posY are clamped into
        // the grid so the index stays in range.
        if (speedY > 0) {

        	posX = LimitInt((int)locX / tileSize, 0, maxX);
        	posY = LimitInt((int)(locY) / tileSize, 0, maxY);
        	tilePos = posY * tileLengthX + posX;
        	tileMat = levelMaterial[tilePos];

            //Edge Jump
            edgeJump += 1;
            if (inJump == 1 && edgeJump < 10) { 
                if (!keyJumpDown || status == "air") {
	                jumpRelease = false;
	                status = "air";
	                speedY = LimitVal(forceY - 3f, -3.2f, 0f);
	                gravity = GRAVITY_UP;
                    if (!keyJumpDown) {
                        jumpTime = jumpHeight + 2;
                    }
	                jumpOK = true;
	                animNew = "midair";
                    // The dust is drawn back along the path walked, offset by edgeJump frames.
                    game.AddLandEffect2((int)locX - playerDir * edgeJump, (int)locY - edgeJump / 4, playerDir, true);
                    snd.PlayLevelNoDuck(jumpStep);
	                edgeJump = 1000;

                    if (moveX != 0) {
                        moveX = 0;
                    }
	            }
            }

        	// Lands only on ground whose tile top was at or below the previous y, so one-way
        	// platforms catch the player only from above, and only after jump has been released.
        	if (game.IsGround(tileMat, true) && posY * tileSize >= tempY && jumpRelease) {

	            edgeJump = 0; // EDGE JUMP

                // Drop-through. It needs the inJump -1 request, ground, no held key, a tile that
                // is ground but not wall, and not material 7. The player falls for 10 frames with
                // landing disabled.
                if (inJump == -1 && status == "ground" && !keyJumpDown && !game.IsWall(tileMat, true) && tileMat != 7) {
		            jumpDown = 10;
	                game.AddLandEffect2((int)locX, (int)locY, playerDir, true);
		            keyJumpDown = true;
	                animNew = "midair"; 
		            status = "air";
		        }
                DoGround();
                
            } else { // WITH CHECK FOR BACK TO GROUND
            	// No ground right below. It looks ahead by 6 frames of movement for a surface
            	// within 6 px of the previous y, with open space above it, so walking over small
            	// steps keeps the player grounded.
            	bool notGrounded = true;

            	posX = LimitInt((int)((locX + speedX * 6) / tileSize), 0, maxX);
            	posY = LimitInt((int)(locY) / tileSize, 0, maxY);
            	tilePos = posY * tileLengthX + posX;
            	tileMat = levelMaterial[tilePos];

            	if (game.IsGround(tileMat, true) && Mathf.Abs((posY * tileSize) - tempY) < 6) {
            		tilePos = ((posY - 1) * tileLengthX) + posX;
            		tileMat = levelMaterial[tilePos];
            		if (!game.IsGround(tileMat, true)) {
		                DoGround();
			            notGrounded = false;
            		}
            	} else {
            		if(!inWater) {
						if(game.IsWaterMaterial(tileMat)) {
							SetInWater(true);
						}
					}
            	}   
                // Holding duck disables that look-ahead, so ducking never glides onto the next
                // step.
                if (inDuck == 1) { // NO SLIDE FROM CORNER
                    notGrounded = true;
                }
	            if (notGrounded) {
                    status = "air";
                    // On the bottom row, death comes only once the player is 60 px below the level
                    // height. Elsewhere, fall and scream materials kill at once.
                    if (posY >= maxY) {
                        if (locY > gfx.levelHeight + 60) {
                        	SetDeathFall();
					    	return;
				    	}
                    } else {
                        if(game.IsFallMaterial(tileMat)) {
                        	SetDeathFall();
					    	return;
				    	} else if(game.IsScreamMaterial(tileMat)) {
                        	SetDeathFall(1);
					    	return;
				    	}
                    }
	            }
	        }
        } else { 
            // Rising: the head probe is 30 px above the feet. Hitting a wall tile stops the climb,
            // and material 9 is rewritten to 10.
            posX = LimitInt((int)locX / tileSize, 0, maxX);
            posY = LimitInt((int)(locY - 30) / tileSize, 0, maxY);
            tilePos = posY * tileLengthX + posX;
            tileMat = levelMaterial[tilePos];
            if (game.IsWall(tileMat, true) && posY * tileSize <= tempY) {
                speedY = 0;
                jumpTime = 0;
                if (tileMat == 9) {
                	levelMaterial[tilePos] = 10;
                }
            } else {
				// Leaving water is only detected while rising here, where the head tile is not
				// water.
				if(inWater) {
					if(!game.IsWaterMaterial(tileMat)) {
						SetInWater(false);
					}
				}
            }
            
        }

        // Right wall probe at the player's right edge, 2 px above the feet.
        if (speedX >= 0) {
            posX = LimitInt((int)(locX + playerWidth) / tileSize, 0, maxX);
            posY = LimitInt((int)(locY - 2) / tileSize, 0, maxY);
            tilePos = posY * tileLengthX + posX;
            tileMat = levelMaterial[tilePos];
            if (game.IsWall(tileMat, true)) {
            	if (tileMat == 4 && status == "ground") {
            		if (speedX > 0) {
		            	levelMaterial[tilePos] = 6;
		            }
            	} else if (status == "air" && goX > 0 && speedY > 0.5) {
	            	slideTime = 8;
	            }

                // Push-out x is the wall tile's left edge minus the half-width. Example: tile 16,
                // posX 10, width 10 gives 9 * 16 + 6 = 150. It snaps when grounded, within 1 px,
                // or more than 12 px off, and otherwise slides back 0.8 px per frame.
                goodX = ((posX - 1) * tileSize) + (tileSize - playerWidth);
                // On a conveyor pushing the other way, speed is kept so the belt can still move
                // the player away.
                if (moveX >= 0) {
                    speedX = 0f;
                }
                if (Mathf.Abs(goodX - locX) < 1 || Mathf.Abs(goodX - locX) > 12 || status == "ground") {
                    locX = goodX;
                } else {
                    locX = locX - 0.8f;
                }

                // Keeps the player 10 px inside the right edge of the level.
                if (locX > maxX * tileSize - 10) {
                    locX = maxX * tileSize - 10;
                }
            }
        }

        // Left wall probe. A hit only counts when the wall tile starts at or before the previous
        // x, and the push-out x is the tile's right edge plus the half-width.
        if (speedX <= 0) {
            posX = LimitInt((int)(locX - playerWidth) / tileSize, 0, maxX);
            posY = LimitInt((int)(locY - 2) / tileSize, 0, maxY);
            tilePos = posY * tileLengthX + posX;
            tileMat = levelMaterial[tilePos];
            if (game.IsWall(tileMat, true) && (posX * tileSize) <= tempX) {
            	if (tileMat == 4 && status == "ground") {
            		if (speedX > 0) {
		            	levelMaterial[tilePos] = 7;
		            }
            	} else if (status == "air" && goX < 0 && speedY > 0.5) {
	            	slideTime = 8;
	            }

                goodX = ((posX + 1) * tileSize) + playerWidth;
                if (moveX <= 0) {
                    speedX = 0f;
                }
                if (Mathf.Abs(goodX - locX) < 1 || Mathf.Abs(goodX - locX) > 12 || status == "ground") {
                    locX = goodX;
                } else {
                    locX = locX + 0.8f;
                }
                // Keeps the player 10 px inside the left edge of the level.
                if (locX < 10f) {
                    speedX = 0f;
                    locX = 10f;
                }
            }
        }

        // Forces act for a single frame.
        if (forceY != 0) {
			forceY = 0;
        }

		if (forceX != 0) {
			forceX = 0;
		}

    	// Lets moving objects see the move from the previous position to the new one. Through
    	// MovePlayer they may correct locX and locY.
    	game.CheckMoveObjects(tempX, tempY, locX, locY, this);

        // hideVal is rebuilt from scratch below, so cover lasts only while CheckHiding confirms it
        // each frame.
        if (hideVal != 0) {
            hideVal = 0;
        }
        
        duck = false;
        // Ducking only shrinks the hit box when the player is not in type 1 or 2 cover and
        // shootDuckTime has run out.
        if (status == "ground") {
            CheckHiding(inDuck);
            if (hideVal == 0 || hideVal == 3) {
                if (inDuck == 1 && shootDuckTime < 1) {
                    duck = true;
                }
            }

            // A direction change after 10 or more frames running the same way leaves a dust puff
            // pointing back.
            if (!inWater) {
                if(inX == dustDir) {
                    if(dustTime < 10) {
                        dustTime++;
                    }
                } else {
                    if(inX != 0) {
                        if(dustTime == 10 && speedX != 0) {
                            game.effects.AddEffect("slide", 4, locX, locY, -inX, 0, inX);
                        }
                    }

                    dustTime = 0;
                    dustDir = inX;
                }
            }
        }
        

        // In the neutral top poses, a wall tile 16 px ahead (28 for weapon 8), 20 px up, switches
        // to the wallstand pose and cancels any shot or throw. Material 3 is not counted.
        if (topAnimCurrent == "stand" || topAnimCurrent == "wallstand" || topAnimCurrent == "duckturn" || topAnimCurrent == "shoot2" || topAnimCurrent == "midair" || topAnimCurrent == "shoot4" || topAnimCurrent == "gatlingstop" || topAnimCurrent == "minigunstop" || (goShoot && weaponId == 18)) {
            int dir = 16;
            if (weaponId == 8) {
                dir = 28;
            }
            int tile = GetTileMaterial(locX + (dir * playerDir), locY - 20);
            if (game.IsWall(tile, true) && tile != 3) {
                if (topAnimCurrent != "wallstand") {
                    topAnimNew = "wallstand";
                    goShoot = false;
                    goThrow = false;
                    CancelSpecialWeaponFire();
                    StopAutoFire();
                }
            } else {
                if (topAnimCurrent == "wallstand") {
                    topAnimNew = "stand";
                }
            }
        }

        // Animation runs after movement so the frame matches the final position of this frame.
        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        int tempHeight = 70;
        if (duck) {
            tempHeight = 27;
        }
        HurtFrameEvent(tempHeight);
        

        // The standing-still line plays at exactly 1000 idle frames when comments are allowed.
        // Otherwise the queued voice line counts down and plays if the sound system reports enough
        // quiet time.
        if(idleTime == 1000 && game.gameStatus == PLAY && snd.CheckAnyCommentTime(6)) {
            snd.PlayPlayerLevelClip(this, "StandingStill", false, true, true);

        } else if (commentTimer > 0) {

            commentTimer--;
            if (commentTimer == 0) {
                if (game.gameStatus != "pause" && game.gameStatus != "levelDone" && snd.CheckGenericCommentTime(commentGenericLack) && snd.CheckAnyCommentTime(commentAnyLack)) {
                    snd.PlayPlayerLevelClip(this, commentString, false, true, true, commentFile);
                    main.snd.SetGenericCommentTime(0);
                }
            }
        }

		// Walking in water plays a move sound every 30 frames: WaterMove2 at 30 up to WaterMove6
		// at 150, then the counter restarts. It also leaves ripples at random.
		if (inWater && speedX != 0 && status == "ground") {

			waterTime++;

            if (waterTime % 30 == 0) {
				snd.PlayLevelGameSound("WaterMove" + (1 + (waterTime / 30)));

				if (waterTime >= 150) {
					waterTime = 0;
				}
			}

			if ((waterTime % 30) == 1 && UnityEngine.Random.Range(0, 2) == 1) {
				game.effects.AddEffect("watertrail2", 3, locX - UnityEngine.Random.Range(1f, 6f) * playerDir, locY - UnityEngine.Random.Range(14f, 16f), 0f, 0f, playerDir, null, "Walls", -999);
			} else if ((waterTime % 5) == 1 && UnityEngine.Random.Range(0, 2) == 1) {
				game.effects.AddEffect("watertrail1", 3, locX - UnityEngine.Random.Range(1f, 6f) * playerDir, locY - UnityEngine.Random.Range(14f, 16f), 0f, 0f, playerDir, null, "Walls", -999);
			}
		}

        // Sends one analytics event after 60 straight frames in type-3 cover; then it is disabled
        // with -1.
        if (analytics_cover > -1) {
            if (hideVal == 3) {
                analytics_cover++;
                if (analytics_cover >= 60) {
                    main.analytics.SendInCover (this);
                    analytics_cover = -1;
                }
            } else if (analytics_cover > 0) {
                analytics_cover = 0;
            }
        }

    }

    /// <summary>
    /// Disintegration death. Every call advances time and swaps the legs sprite to effect frames
    /// 636 to 643 at fixed times, bursts 15 debris at time 15, and clears the sprite at 32.
    /// </summary>
    public void DoDeathStatus() {
        if (deathStatus == "none") {
            return;
        }
        if (deathStatus == "disintegrate") {
            time++;
            if (time == 5) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(636);
            }
            if (time == 8) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(637);
            }
            if (time == 12) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(638);
            }
            if (time == 15) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(639);
                for (int i = 0; i < 15; i++) {
                    game.flyingObjects.StartDebris(17, locX, locY - 18, UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-4f, 1f), 0);
                }
            }
            if (time == 18) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(640);
            }
            if (time == 22) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(641);
            }
            if (time == 26) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(642);
            }
            if (time == 30) {
                avatar.legsRenderer.sprite = gfx.GetEffectFrame(643);
            }
            if (time == 32) {
                avatar.legsRenderer.sprite = null;
                deathStatus = "none";
            }
        }
    }

    /// <summary>
    /// Lying dying. The body keeps settling under half gravity, is pushed off ledges, and stops on
    /// ground; after 60 frames it calls SetDead.
    /// </summary>
    private void DoWaitDie() {
        if (game.gameStatus == "pause" || game.gameStatus == "levelDone") {
            return;
        }
        CheckMoveFromEdge();
        time++;
        speedY += gravity * 0.5f;
        if (speedY > maxSpeedY * 2) {
            speedY = maxSpeedY * 2;
        }
        tempY = locY;
        locY += speedY;
        if (game.IsLocGround((int)locX, (int)locY, true)) {
            // Landing only rolls back the step, so the body stays at the last position above
            // ground.
            locY = tempY;
        }
        game.CheckMoveObjects(locX, locY, locX, locY, this);
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        if (time >= 60) {

            SetDead(false);
        }
    }

    /// <summary>
    /// Catching the returning boomerang cuts the remaining cooldown to at most 5 frames, which is
    /// just above the 4 at which throws are allowed again.
    /// </summary>
    public void PickupBoomerang() {

        ShowPickup();

        if (throwCoolDownTime > 5) {
            throwCoolDownTime = 5;
        }

    }

    /// <summary>
    /// Carries out a throw requested through Throw. It starts the cooldown, stands the player up
    /// when needed, spawns the throwable by throwId, picks the throw animation, and spends one ammo
    /// (except for the remote c4).
    /// </summary>
    private void DoThrow() {

    	// With a remote out, the throw input detonates it instead.
    	if (holdRemote) {
            TriggerRemote(false);
            throwManualShot = false;
    		return;
    	}

        throwManualShot = false;
        // Twenty frames of throw pose, during which Shoot, Throw and slides are blocked.
        throwing = 20;
        throwCoolDownTime = throwCoolDown;

        if(throwCoolDown > 0) {
            game.hud.SetCoolDown(playerNr, 1);
            if(playerNr == 1) {
                main.touchButtons.StartCoolDown();
            }
        }

        if(autoControl && waitDuck == 0 && jumpDuckKey != 1) {
            if(topAnimCurrent == "coverduck" || topAnimCurrent == "ducktocover" || shootDuckTime > 0)
            {
                animNew = "stand";
                shootDuckTime = 40;
            }            
        }

        // Throwing from type 1 or 2 duck cover stands up and holds standing for 11 frames.
        int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
        if (res != null) {
            if (res[2] == 1 || res[2] == 2) {
                animNew = "stand";
                waitDuck = 11;
            }
        }

		throwAnim = "throw";
        if (throwId == 6) {
            game.flyingObjects.StartThrowable(this, "boomerang");
            throwAnim = "throwfast";
            // At most a 35% chance of a comment, and only if a hostile is within 1000 px ahead in
            // a band 48 px high around chest level, and the comment timers allow it.
            if (!game.atBounty && snd.CheckGenericCommentTime(12) && snd.CheckAnyCommentTime(1)) {
                if (UnityEngine.Random.value < 0.35f) {
                	if (game.GetActiveHostilesinRect(playerDir == 1 ? new Rect(locX, locY - 32, 1000, 48) : new Rect(locX - 1000, locY - 32, 1000, 48)) > 0) {
	                    snd.PlayPlayerLevelClip(this, "ThrowingSpecial", false, true, true);
	                    main.snd.SetGenericCommentTime(0);
	                }
                }
            }
        } else if (throwId == 7) {
            // Id 7 throws three knives at once.
            game.flyingObjects.StartThrowable(this, "knife");
            game.flyingObjects.StartThrowable(this, "knife");
            game.flyingObjects.StartThrowable(this, "knife");
            throwAnim = "throwfast";
            if (!game.atBounty && snd.CheckGenericCommentTime(12) && snd.CheckAnyCommentTime(1)) {
                if (UnityEngine.Random.value < 0.3f) {
                    if (game.GetActiveHostilesinRect(playerDir == 1 ? new Rect(locX, locY - 32, 1000, 48) : new Rect(locX - 1000, locY - 32, 1000, 48)) > 0) {
                        snd.PlayPlayerLevelClip(this, "ThrowingSpecial", false, true, true);
                        main.snd.SetGenericCommentTime(0);
                    }
                }
            }
        } else if (throwId == 8) {
            game.flyingObjects.StartThrowable(this, "tomahawk");
            throwAnim = "throwfast";
        } else if (throwId == 1) {
            game.flyingObjects.StartThrowable(this, "grenade");
            throwAnim = "throwfast";
            if (UnityEngine.Random.value < 0.5f) {
                if (game.GetActiveHostiles() > 0 || game.TwoActivePlayers()) {
                    snd.PlayPlayerLevelClip(this, "ThrowingGrenade", false, true, true);
                }
            }
        } else if (throwId == 2) {
            game.flyingObjects.StartThrowable(this, "shuriken");
            throwAnim = "throwfast";
        } else if (throwId == 3) {
            game.flyingObjects.StartThrowable(this, "sentrygun");
        } else if (throwId == 5) {
            game.flyingObjects.StartThrowable(this, "molotov");
        } else if (throwId == 9) {
            game.flyingObjects.StartThrowable(this, "cluster");
			throwAnim = "throwfast";
            if (UnityEngine.Random.value < 0.5f) {
                if (game.GetActiveHostiles() > 0 || game.TwoActivePlayers()) {
                    snd.PlayPlayerLevelClip(this, "ThrowingGrenade", false, true, true);
                }
            }
        }
        topAnimNew = throwAnim;
        topAnimCurrent = "change";

        // c4 stays armed. Its ammo is spent later by RemoveRemote, and the HUD and sign switch to
        // the detonate prompt.
        if (throwId == 4) {
            remoteItem = game.flyingObjects.StartThrowable(this, "c4");
            holdRemote = true;
            game.hud.SetThrowableGfx(playerNr, gfx.GetLevelGfxFrame("Pickups/c4", 19));
            playerSign.RemoteStart("detonate");
        } else {
	        RemoveThrowAmmo();
        }
    }

    /// <summary>
    /// Fires or winds down the current weapon and returns the duck input, possibly cleared. While
    /// fire is held, weaponFireTime counts up and weapons 13, 19 and 18 spin up or charge; after
    /// release, the switch below runs that weapon's wind-down or release shot. The melee swing
    /// damage lands when meleeTime reaches 0.
    /// </summary>
    private int DoAttack(int inDuck) {
        if (goShoot) {
            weaponFireTime++;
            shootTime = 18;

            // With auto control, firing from duck cover or a slide into cover stands the player up
            // for weaponShootDuckTime frames.
            if (autoControl && waitDuck == 0 && jumpDuckKey != 1) {
                if (topAnimCurrent == "coverduck" || topAnimCurrent == "ducktocover" || shootDuckTime > 0) {
                    animNew = "stand";
                    inDuck = 0;
                    shootDuckTime = weaponShootDuckTime;
                }
                if (topAnimCurrent == "slide" || topAnimCurrent == "instaslide" || (hideVal == 1 && playerDir == 1) || (hideVal == 2 && playerDir == -1)) {
                    if (slideToCover && speedX == 0) {
                        animNew = "stand";
                        inDuck = 0;
                        shootDuckTime = weaponShootDuckTime;
                    }
                }
            }
            // Melee swings alternate: the first two use meleeAnim, then "b" and plain alternate
            // (a, a, b, a, b, ...), because meleeVer resets to 1 after the "b" swing.
            if (meleeWeapon) {
                meleeVer++;
                if (meleeVer > 2) {
                    shootAnim = meleeAnim + "b";
                    meleeVer = 1;
                } else {
                	shootAnim = meleeAnim;
                }
            }
            // Weapon 13 spins up for 40 frames by playing "minigunstop" backwards: the frame index
            // is mirrored as 42 - frame and then stepped back 2 per frame against the normal
            // advance of 1. Its shooting animation starts on frame 41.
            if(weaponId == 13) {
                if (weaponFireTime == 41) {
                    topAnimNew = shootAnim;
                    topAnimCurrent = "change";
                }
                else if (weaponFireTime < 41) {
                    if (topAnimCurrent != "minigunstop") {
                        topAnimNew = "minigunstop";
                        topAnimCurrent = "change";
                        topAnimFrameNr = 42 - topAnimFrameNr;
                    }
                    else if (topAnimFrameNr > 2) {
                        topAnimFrameNr -= 2;
                    }
                }
            } else if (weaponId == 19) {
                if (weaponFireTime == 21) {
                    topAnimNew = shootAnim;
                    topAnimCurrent = "change";
                }
                else if (weaponFireTime < 21) {
                    if (topAnimCurrent != "gatlingstop") {
                        topAnimNew = "gatlingstop";
                        topAnimCurrent = "change";
                        topAnimFrameNr = 22 - topAnimFrameNr;
                    }
                    else if (topAnimFrameNr > 2) {
                        topAnimFrameNr -= 2;
                    }
                }
            } else if (weaponId == 18) {
                if(weaponFireTime == 40 && this.gameStatus != "kick") {
                    topAnimNew = "blasterCharging";
                    topAnimCurrent = "change";
                    game.effects.AddEffect("blasterCharge", 2, (weaponWidth + 0f) * playerDir, 18, 0f, 0f, playerDir, avatar.playerTop);
                }

                if (weaponFireTime >= 50) {
                    if(topAnimCurrent != "blasterCharged" && this.gameStatus != "kick") {
                        topAnimNew = "blasterCharged";
                        topAnimCurrent = "change";
                    }

                    if((weaponFireTime - 50) % 3 == 0) {
                        game.effects.AddEffect("blasterCharged", 2, (weaponWidth - 1) * playerDir, 18, 0f, 0f, playerDir, avatar.playerTop);
                    }
                } else { 
                    if(weaponFireTime > 5 && (weaponFireTime - 50) % 3 == 0) {
                        game.effects.AddEffect("blasterIntro", 2, (weaponWidth - 3) * playerDir, 18, 0f, 0f, playerDir, avatar.playerTop);
                    }
                }
                snd.PlayShootBlaster(this);
            } else {
                topAnimNew = shootAnim;
                topAnimCurrent = "change";
            }
        } else if (weaponFireTime > 0) {
            switch (weaponId) {
                // Mamba's main gun finishes its burst: one bullet with spread and a shell every
                // fourth frame while the counter runs down, so a counter of 12 gives 3 more shots.
                case 0:
                    if (character == Character.Mamba) {
						weaponFireTime--;
		                if (weaponFireTime % 4 == 0) {
			                randomAimNr++;
			                if (randomAimNr == game.randomAimLength) {
			                    randomAimNr = 0;
			                }
		                    if (shakeValueY > 0) {
		                        game.BounceCam(0, shakeValueY);
		                    }
		                    Bullet newBullet = gfx.GetBullet();
		                    newBullet.Start(0 , locX + 14 * playerDir, avatar.GetPlayerTopY() + 12, 10 * playerDir, game.randomAimArray[randomAimNr], playerDir, 0, weaponDamage, this, weaponId);
		                    game.bulletArray.Add(newBullet);
		                    game.bulletLength++;
					    	game.flyingObjects.StartShell(0, locX + (12 * playerDir), avatar.GetPlayerTopY() + 14, -(1.5f + UnityEngine.Random.value * 1f) * playerDir + speedX * 0.4f, -2f + (speedY * 0.5f) - UnityEngine.Random.value * 1.5f);
					    }
					} else {
						weaponFireTime = 0;
					}
				break;
                // Spin-down of weapon 13. It is cut to 1 frame when a wall or throw took over;
                // otherwise it caps at 41 frames and plays the stop animation when out of cover.
                case 13:

                    if(topAnimCurrent == "wallstand" || this.topAnimNew == throwAnim) {
                        weaponFireTime = 1;
                    } else {
		                if (!PlayerInCover() && topAnimCurrent != "minigunstop") {
		                    if (weaponFireTime > 41) {
		                        weaponFireTime = 41;
		                    }
                            topAnimNew = "minigunstop";
                            topAnimCurrent = "change";
		                }
                    }

                    snd.PlayStopMinigun(this, weaponFireTime);
					weaponFireTime--;
                break;
                case 19:
                    if(topAnimCurrent == "wallstand" || this.topAnimNew == throwAnim) {
                        weaponFireTime = 1;
                    } else {
                        // Weapon 19 keeps firing after release until (weaponFireTime - 2) % 8 ==
                        // 3. Example: released at 30, it fires through 31 to 36 and stops at 37,
                        // at most 7 extra shots.
                        if (weaponFireTime > 21 && (weaponFireTime - 2) % 8 != 3) {
                            weaponFireTime += 1;
                            game.shoot.GoShoot(this);
                            break;
                        } else if (!PlayerInCover() && topAnimCurrent != "gatlingstop") {
                            if (weaponFireTime > 21) {
                                weaponFireTime = 21;
                            }
                            topAnimNew = "gatlingstop";
                            topAnimCurrent = "change";
                        }
                    }

                    snd.PlayStopGatlingLaser(this, weaponFireTime);
                    weaponFireTime--;
                break;
                // Weapon 16 adds particles on fixed frames of its wind-down, counted as 69 -
                // weaponFireTime. MowMan gets debris and the others get blood.
                case 16:
                    if (character == Character.MowMan) {
                        int i = 69 - weaponFireTime;
                        if (i == 47 || i == 68) {
                        	float tempX = UnityEngine.Random.Range(-10f, 10f);
                        	for(int ii = 0; ii < 6; ii++) {
                                game.flyingObjects.StartDebris(12, locX + tempX, avatar.GetPlayerTopY() + 17f + UnityEngine.Random.Range(-3f, 3f), tempX / 4f + UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 2.5f), 10, ii*2, 120);
                        	}
                        }
                    } else {
                        int i = 69 - weaponFireTime;
                        if (i == 47 || i == 48 || i == 50 || (i >= 63 && i <= 68)) {
                            game.flyingObjects.StartFlyingBlood(locX, avatar.GetPlayerTopY() + 17 + UnityEngine.Random.Range(-2f, 2f), playerDir * UnityEngine.Random.Range(1f, 2f), -UnityEngine.Random.Range(0f, 1f), 188, 193);
                        }
                        
                    }
                    weaponFireTime--;
                break;
                // Release of weapon 18. After 40 or more frames of charge it fires the laser and
                // spends 9 ammo on top of the normal RemoveAmmo; a shorter press fires one bullet.
                case 18:
                    if (this.gameStatus != "kick" && this.topAnimNew != "throwfast" && this.topAnimNew != "throw") {
                        topAnimNew = shootAnim;
                        topAnimCurrent = "change";
                    }
                    game.effects.AddEffect("blasterfire2", 3, (weaponWidth + 0f) * playerDir, 17, 0f, 0f, playerDir, avatar.playerTop);
                    
                    if (weaponFireTime >= 40) {
                    	if(!main.gameData.unlimitedAmmo) {
                        	weaponAmmo -= 9;
                        }
                        
                        snd.PlayStopBlaster(this, "BlasterEnd");
                        float startBlastX = locX + 23 * playerDir;
                        float startBlastY = avatar.GetPlayerTopY() + 17;
                        // The laser starts at the next tile edge in the facing direction. Example:
                        // x 100, tile 16: (-100) % 16 = -4, plus 16 facing right gives 12, so the
                        // beam starts at 112; facing left it stays -4, giving 96. It then grows 16
                        // px at a time until a wall or 400 px.
                        int blastLength = -1 * (int)startBlastX % game.tileSize;
                        if (playerDir == 1) {
                            blastLength += 16;
                        }
                        while (!game.IsLocHitWall(startBlastX + blastLength + playerDir * 8, startBlastY, false) && Mathf.Abs(blastLength) < 400) {
                            blastLength += 16 * playerDir;
                        }

                        game.effects.AddEffect("blasterBlast", 4, (weaponWidth + 0f) * playerDir, 17, 0f, 0f, playerDir, avatar.playerTop, "Effects", -1, 0, null, 0, Mathf.Abs(blastLength));
                        game.effects.AddEffect("blasterCharged", 3, (weaponWidth + 0f) * playerDir + blastLength, 17, 0f, 0f, playerDir, avatar.playerTop);

                        // The laser damages everything except players over its measured length.
                        game.DoBeHurt(new Hurt.Laser(startBlastX, startBlastY, 235, blastLength, (Hurt.Source)playerNr, Hurt.Target.nonPlayers));
                        game.BounceCam(0, 1.5f);
                        main.gamepad.Vibrate(playerNr, 0.8f, 0.5f);
                        
                    } else {
                        Bullet newBullet = gfx.GetBullet();
                        randomAimNr++;
                        if (randomAimNr == game.randomAimLength) {
                            randomAimNr = 0;
                        }
                        newBullet.Start(18, locX + 22 * playerDir, avatar.GetPlayerTopY() + 17, 10 * playerDir, game.randomAimArray[randomAimNr], playerDir, 0, weaponDamage, this, weaponId);
                        snd.PlayStopBlaster(this, "Blaster");
                        game.BounceCam(0, 0.5f);
                        game.bulletArray.Add(newBullet);
                        game.bulletLength++;
                        main.gamepad.Vibrate(playerNr, 0.4f, 0.2f);
                    }

                    SetReloading(5);
                    game.shoot.RemoveAmmo(this);
                    weaponFireTime = 0;
                    
                break;
				default:
					weaponFireTime = 0;
				break;

            }
        }
		
        // The swing damage lands when meleeTime reaches 0. The same swing also bats back
        // throwables in a 60 by 80 box in front of the player.
        if (doMelee) {
        	meleeTime--;
            if (meleeTime == 0) {
            	doMelee = false;
            	meleeHit = false;
                if (meleeWeapon) {                
                    Hurt.Standard meleeHit = new Hurt.Melee("melee", locX + 10 * playerDir, locY - 25, playerDir, 0, this);
                    meleeHit.target = Hurt.Target.everyone;
		            game.DoBeHurt(meleeHit);
		            if (game.flyingObjects.CheckHitThrowable(playerDir, playerDir == 1 ? locX - 20 : locX - 40, locY - 60, 60, 80, 4 * playerDir, -3, (Hurt.Source)playerNr, true)) {
                        PlayMeleeHitSound();
                        if (snd.CheckSpecialCommentTime(3)) {
                            snd.SetSpecialCommentTime();
                            snd.PlayPlayerLevelClip(this, "GrenadeHit", false, true, true);
                        }
		            }
                }
            }
        } else if (meleeWeapon && topAnimNew != shootAnim && topAnimNew != throwAnim && hideVal == 0 && game.CheckIfDoBeHurt(new Hurt.Melee("meleeCheckHit", locX + 10 * playerDir, locY - 25, 0, 0, this))) {
            topAnimNew = "prepareswing";
        } else if (topAnimCurrent == "prepareswing") {
            topAnimCurrent = "change";
            topAnimNew = "stand";
        }
        return inDuck;
    }

    /// <summary>
    /// Called when a melee swing hits. The first hit of a swing spends ammo and plays the hit
    /// sound. On the last ammo it plays the break sound, debris and the "last" animation and sets
    /// lastMeleeHit for dropping. With inStrikeBonus, three counted hits each within 6 seconds of
    /// the previous one give the Arcade bonus.
    /// </summary>
    public int GetMeleeHitEnemy(bool inStrikeBonus = false) {
    	// Later hits of the same swing return damage without spending ammo again.
    	if (meleeHit) {
    		return weaponDamage;

    	} else if (weaponAmmo > 1) {
            PlayMeleeHitSound();            
		} else {
            if (weaponId == 10) {
                snd.PlayLevelGameSound("BaseballCrack");
                StartBaseballDebris();
            } else if (weaponId == 11 || weaponId == 20 || weaponId == 23 || weaponId == 24) {
                snd.PlayLevelGameSound("CrowbarCrack");
                StartCrowbarDebris();
            } else if (weaponId == 12) {
                snd.PlayLevelGameSound("BaseballCrack");
                StartBaseballDebris();
            } else if (weaponId == 22) {
                snd.PlayLevelGameSound("StratocasterCrack");
                StartBaseballDebris();
            }
			shootAnim = meleeAnim + "last";
			topAnimNew = shootAnim;
			topAnimCurrent = "change";
			lastMeleeHit = 1;
		}

        if (inStrikeBonus) {
	        if (strikeBonus == 0 || UnityEngine.Time.time - strikeBonusTime < 6f) {
	            strikeBonusTime = UnityEngine.Time.time;
	            strikeBonus++;
	            if (strikeBonus > 2) {
	                if (main.gameData.gameMode == GameMode.Arcade) {
	                    game.hud.StartPopup(Popup.MeleeKill);
	                    game.AddToGameScore(playerNr, game.gameValues.GetBonusScore(Popup.MeleeKill), 0);
	                }
	                strikeBonus = 0;
	            }
	        }
	    }

        // Weapon 24 never loses ammo on a hit.
        if (weaponId != 24) {
            game.shoot.RemoveAmmo(this);
        }
        meleeHit = true;

		return weaponDamage;
    }

    private void PlayMeleeHitSound() {
        if (weaponId == 10) {
            snd.PlayLevelGameSound("BaseballHit");
        } else if (weaponId == 11 || weaponId == 20) {
            snd.PlayLevelGameSound("CrowbarHit");
        } else if (weaponId == 12) {
            snd.PlayLevelGameSound("HockeyStickHit");
        } else if (weaponId == 22) {
            snd.PlayLevelGameSound("StratocasterHit");
        } else if (weaponId == 23) {
            // This weapon alternates between two hit sounds by ammo parity: KatanaHit1 on even
            // ammo, KatanaHit2 on odd.
            snd.PlayLevelGameSound("KatanaHit" + (weaponAmmo % 2 + 1));
        } else if (weaponId == 24) {
            snd.PlayLevelGameSound("MonoKatanaHit");
        }
    }

    /// <summary>
    /// Three rounds of four splinters around chest height in front, three thrown forward and one
    /// back.
    /// </summary>
    private void StartBaseballDebris() {
        float tX = locX + 16 * playerDir;
        float tY = locY - 30;

        for (int i = 0; i < 3; i++) {
            game.flyingObjects.StartDebris(9, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f + UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(7, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(9, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(7, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, -UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
        }
    }

    private void StartCrowbarDebris() {
        float tX = locX + (16 * playerDir);
        float tY = locY - 30;

        for (int i = 0; i < 3; i++) {
            game.flyingObjects.StartDebris(11, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f + UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(11, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(11, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
            game.flyingObjects.StartDebris(11, tX - 4 + UnityEngine.Random.value * 8, tY - UnityEngine.Random.value * 2, -UnityEngine.Random.Range(1f, 2f) * playerDir, -1f - UnityEngine.Random.value * 3f, 0);
        }
    }


    /// <summary>
    /// Called when fire is released. It re-arms semi-automatic weapons and ends the kick and hold
    /// flags.
    /// </summary>
    public void ReleaseShootKey() {
        if (!weaponManualShot) {
            weaponManualShot = true;
        }
        if (kickDown) {
            kickDown = false;
        }
        if (weaponHold) {
            weaponHold = false;
        }
    }

    public bool PlayerInCover() {
        if (hideVal > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the per-frame bullet check through CheckShot.
    /// </summary>
    private void HurtFrameEvent(int tHeight) {
        CheckShot();
    }

    /// <summary>
    /// Hits are ignored while invulnerable, after a non-revivable death, or while the game freezes
    /// movement.
    /// </summary>
    private bool CheckIfShootable() {
        if (noHurt > 0 || dontRevive) {
            return false;
        } else if(!game.okMove) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Hit box 18 px wide around locX, from the feet up to 70 px, or 27 px when ducking or
    /// reviving.
    /// </summary>
    private bool CheckShot() {
        if (!CheckIfShootable()) {
            return false;
        }
        hurtArray = game.CheckGotShot(3, (int)locX - 9, (int)locX + 9, (int)locY - ((duck || gameStatus == "revive") ? 27 : 70), (int)locY, false);
        if (hurtArray != null) {
        	return DoHurtShot(hurtArray);
        }
        return false;
    }

    /// <summary>
    /// Applies a bullet hit from a hurt array: [0] damage, [1] horizontal direction, [3] hit y, [4]
    /// bullet to remove, [6] knockback code, [7] effect selector, [10] headshot flag. Misses return
    /// false and play a whoosh.
    /// </summary>
    private bool DoHurtShot(int[] inHurtArray) {
        // Hit height relative to 34 px above the feet. Example: locY 200 and hit y 160 give -6, so
        // the bullet passes over. Hit y 170 gives 4, which counts.
        int tY = inHurtArray[3] - ((int)locY - 34);

        // Zero or negative damage does nothing, except the special value -10.
        if (inHurtArray[0] < 1 && inHurtArray[0] != -10) {
            return false;
        } else if (tY < -3) {
            snd.PlayBulletWhoosh();
            return false;
        } else if ((hideVal == 1 && inHurtArray[1] < 0) || (hideVal == 2 && inHurtArray[1] > 0) || hideVal == 3 || ((hideVal == 1 || hideVal == 2) && tY < 3)) {
            snd.PlayBulletWhoosh();
            return false;
        } else if (duck) {
            // When ducking, a headshot bullet higher than 14 px above the feet misses.
            if (inHurtArray[10] == 1) { // CHECK IF HEADSHOT
                if (inHurtArray[3] < locY - 14) {
                    snd.PlayBulletWhoosh();
                    return false;
                }
            }
        }        

        SetHurt(inHurtArray[0], Hurt.Source.hostile, "bullet", inHurtArray[1]);

        // A queued voice line is pushed back 30 frames by each hit.
        if (commentTimer > 0) {
            commentTimer += 30;
        }
        
        snd.PlayImpact();
        game.KillBullet(inHurtArray[4]);
        // On the hardest difficulty any hit that reaches here gores the player and ends the
        // handling.
        if (main.gameData.Difficulty == 3 && SetGored(inHurtArray[1], -2f)) {
            return true;
        }

        // MowMan leaks oil and throws sparks and debris at most once per second. Others bleed.
        if (character == Character.MowMan) {
            game.StartOil(locX, inHurtArray[3], inHurtArray[1]);
            if (UnityEngine.Time.time > sparkleTime + 1f) {
                sparkleTime = UnityEngine.Time.time;
                float tTX = locX + UnityEngine.Random.Range(-3f, 3f);
                float tTY = inHurtArray[3] + UnityEngine.Random.Range(-1f, 1f);
                for(int i2 = UnityEngine.Random.Range(6, 10), ii = 0; ii < i2; ii++) {
                    game.flyingObjects.StartDebris(12, tTX, tTY, ((ii < 1) ? -0.5f: 1) * inHurtArray[1] * UnityEngine.Random.Range(1.2f, 2.5f) + speedX * playerDir, -UnityEngine.Random.Range(0f, 1.2f), 6, 0, 100);
                }
                game.effects.AddRichochet((int)tTX, (int)tTY, inHurtArray[1]);
            }
        } else {
            game.StartBlood(locX, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000);
        }
        // Effect codes 18 and 19 give the normal bzz for 30 frames; 14 gives the green variant for
        // 60.
        if (inHurtArray[7] == 19 || inHurtArray[7] == 18) {
            ApplyEffectBzz();
        }
        if (inHurtArray[7] == 14) {
            ApplyEffectBzz(60, 1);
        }

        // A fatal hit throws the player back with the bullet's direction as speed and switches to
        // the "kill" fall.
        if (health < 1) {
            hitGround = false;
            speedX = inHurtArray[1];
            speedY = -2;
            gameStatus = "kill";
            gravity = GRAVITY_DOWN;
        }
        // Some knockback codes also launch the player with SetHit, at horizontal speed 3 or 2,
        // with no extra damage.
        if (inHurtArray[6] == 1007) { // HigherVer
            SetHit(inHurtArray[1], 3f, -2f, 0, false, Hurt.Source.hostile);
        } else if (inHurtArray[6] == 1005 || inHurtArray[6] == 1009 || ((inHurtArray[6] == 1001 || inHurtArray[6] == 1006) && inHurtArray[0] >= 40)) {
            SetHit(inHurtArray[1], 2f, -2f, 0, false, Hurt.Source.hostile);
        }
        return true;
    }

    /// <summary>
    /// Lands the player on the tile row in posY. It plays landing effects graded by animFallTime,
    /// snaps locY to the tile top, resets jump state and applies conveyor drift. The caller must
    /// have set posY and tileMat for the landing tile.
    /// </summary>
    private void DoGround() {

    	// During a drop-through the player is not allowed to land.
    	if (jumpDown > 0) {
    		return;
    	}

        if (status == "air") { // LAND
            // A fall longer than 18 frames plays the 8-frame landing animation; longer than 27
            // gives 20 frames, the heavy sound, a camera bounce and vibration.
            if (animFallTime > 18) { 
                bigLand = 8;
            }
            if (!inWater) {
                game.AddLandEffect2((int)locX, (int)locY, playerDir, (animFallTime > 20));

            }
        }

        if (animFallTime > 27) {
            bigLand = 20;
            if (!inWater) {
            	PlayLandHeavySound();
			}

            game.BounceCam(0, -5);
            main.gamepad.Vibrate(playerNr, 0.01f, 0.1f);


		} else if (animFallTime > 4 && !inWater) {
		
        	// Shorter falls play a quieter landing. Example: 15 frames of fall gives volume 15 /
        	// 30 = 0.5, capped at 1.
        	PlayLandingSound(LimitVal(animFallTime / 30f, 0, 1));

        }
        
        locY = (posY * tileSize);
        speedY = 0;
        slideTime = 0;
        status = "ground";
        jumpOK = true;
        slideJump = false;
        animFallTime = 0;

        // The camera target follows only on landing, so jumps do not bob the camera.
        toCamY = locY;

		// Landing with duck held counts as a released jump so a drop-through can follow at once.
		if (jumpDuckKey == 1) {
			jumpRelease = true;
		}

        DoMovingGround();
    }

	/// <summary>
	/// Conveyor drift. Materials 51 and 53 raise moveX and 52 and 54 lower it, by one per frame up
	/// to 10 either way, and locX shifts by 0.08 * moveX, so at most 0.8 px per frame. In type-3
	/// cover there is no drift.
	/// </summary>
	private void DoMovingGround() {
		if (hideVal == 3) {
			moveX = 0;
			return;
		}

		if (tileMat == 51 || tileMat == 53) { // LEFT
			if (moveX < 10) {
				moveX += 1;
			}
			locX += 0.08f * moveX;

		} else if (tileMat == 52 || tileMat == 54) { // RIGHT
			if (moveX > -10) {
				moveX -= 1;
			}
	        locX += 0.08f * moveX;

		} else {
			if (moveX != 0) {
				moveX = 0;
			}
		}
	}

    /// <summary>
    /// Landing sounds are skipped in water, where the splash from SetInWater plays instead.
    /// </summary>
    private void PlayLandingSound(float inVol = 1f) {
        if (inWater) {
            return;
        }
        snd.PlayLevelNoDuck(landingSound, inVol);
    }

    private void PlayLandHeavySound() {
        if (inWater) {
            return;
        }
        snd.PlayLevelNoDuck(landingHeavySound);
    }

    private void PlayDashLandSound() {
        if (inWater) {
            return;
        }
        snd.PlayLevelNoDuck(dashLandSound);
    }

    /// <summary>
    /// Camera height for this player, capped at inMax. The target follows when the player is more
    /// than 5 px below it or 80 px above it.
    /// </summary>
    public float GetCamY(float inMax) {

        if (locY - toCamY > 5 || toCamY - locY > 80) {
			toCamY = game.SmoothTo(toCamY, locY, 8);
        }

        if (toCamY > inMax) {
            toCamY = inMax;
        }

        // Smoothing for camY: 60 while the camera is within 80 px of the player, falling by 10 per
        // extra pixel to a floor of 2, so it is 10 at 85 px and 2 beyond about 86 px.
        float times = LimitVal(60 - ((Mathf.Abs(camY - locY) - 80) * 10), 2, 60);
        if (Mathf.Abs(toCamY - camY) >= 2) {
        	camY = game.SmoothTo(camY, toCamY, times);
    	}

        // With the guide camera on, the result moves a set fraction of the way from camY to the
        // player.
        if (game.guideCamOn) {
            float tDiff = locY - camY;
            return camY + (tDiff * game.guideCamY);
        } else {
            return camY;
        }
    }

    /// <summary>
    /// Material at a pixel position; coordinates are clamped into the grid.
    /// </summary>
    private int GetTileMaterial(float inX, float inY) {
        int X = LimitInt((int)inX / tileSize, 0, maxX);
        int tile = LimitInt((int)inY / tileSize, 0, maxY) * tileLengthX + X;
        return levelMaterial[tile];
    }

    /// <summary>
    /// Knocked-back body. It falls with half gravity and 0.99 drag, bounces off floors, walls and
    /// ceilings, dies in fall or hazard material, settles into getbackup or waitdie, and may dash
    /// out once explosionTime allows.
    /// </summary>
    private void DoFall(float inX, int inJump, int inDuck, bool inDash) {
        speedY += gravity * 0.5f;
        if (speedY > maxSpeedY * 2) {
            speedY = maxSpeedY * 2;
        } 
        // Exactly zero speed would skip both vertical branches, so it is nudged to 0.05 to keep
        // the floor check running.
        if (speedY == 0) {
        	speedY = 0.05f;
        }

		// Drift toward a blocked side is cut.
		if (limitX != 0) {	    
		    if (limitX > 0) {
				if (speedX > 0) {
				    speedX = 0;
				}
			} 
			if (limitX < 0) {
			   	if (speedX < 0) {
			        speedX = 0;
			    }
			}
		}
        
        speedX = speedX * (0.99f);
        tempX = locX;
        tempY = locY;
        locX += speedX;
        locY += speedY;

        game.CheckMoveObjects(tempX, tempY, locX, locY, this);

        int cellX, cellY, cellPos, cellMat;
        string dieVer;

        if (speedY > 0) {

            cellX = LimitInt((int)locX / tileSize, 0, maxX);
            cellY = LimitInt((int)locY / tileSize, 0, maxY);
            cellPos = cellY * tileLengthX + cellX;
            cellMat = levelMaterial[cellPos];

            if (game.IsGround(cellMat, true) && cellY * tileSize >= tempY) {
                locY = cellY * tileSize;

                // Landing faster than 1.6 px per frame plays the heavy body fall with dust and
                // camera shake, plus ground blood on the side the body came from.
                if (speedY > 1.6f) {
                    snd.PlayGameSound("PlayerBodyFall");
                    game.BounceCam(1, 6);
                    main.gamepad.Vibrate(playerNr, 0.1f, 0.1f);
                    
                    game.AddLandEffect((int)locX - 10, (int)locY - 0, -1, true);
                    game.AddLandEffect((int)locX - 0,  (int)locY - 6, -1, true);
                    game.AddLandEffect((int)locX + 10, (int)locY - 0, 1, true);

                    float dir = 1;

                    if(playerDir == 1 && animCurrent == "frontdiedown" || playerDir == -1 && animCurrent == "backdiedown") {
                        dir = -1;
                    }

                    if(game.IsLocGround((int)locX - (20 * playerDir), (int)locY, true))
                    {
                        game.StartSmallGroundBlood(locX - (20 * dir), locY, playerDir);
                    }
                }

                toCamY = locY;

                // The bounce keeps 30% of the speed, reversed and capped at 1 upward. Example:
                // landing at 2 gives -0.6, which settles at once, while 3 gives -0.9 and bounces
                // once more.
                speedY *= -0.3f;
                if (speedY < -1) {
                    speedY = -1;
                }
                speedX *= 0.9f;

                hitGround = true;
                CheckMoveFromEdge();
                // Settled: the player gets up if still alive, or waits to die.
                if (speedY > -0.8 && Mathf.Abs(speedX) < 1) {
                    speedY = 0;
                    if (Mathf.Abs(speedX) < 1) {
                        speedX = 0f;
                        time = 0;
                        if (health < 1) {
                            SetWaitDie();
                        } else {
                            gameStatus = "getbackup";
                        }
                    }
                } else if ((UnityEngine.Time.time - lastLandingEffect) > 0.04f){
                    game.AddLandEffect2((int)locX, (int)locY, playerDir, true);
                    lastLandingEffect = UnityEngine.Time.time;
                }

                // A body sliding toward a drop stops at the edge.
                if ( game.IsLocGround( (int)this.locX, (int)this.locY + 8, true ) && !game.IsLocGround((int)(locX + speedX*10), (int)(locY + 8), true )) {
                    this.speedX = 0;
                    game.AddLandEffect2((int)locX, (int)locY, playerDir, true);
                }

            } else {
                if (game.IsFallMaterial(cellMat)) {
                    SetDeathFall();
                    return;
                }
                if (game.IsScreamMaterial(cellMat)) {
                    SetDeathFall(1);
                    return;
                }

                if(!inWater) {
					if(game.IsWaterMaterial(cellMat)) {
						SetInWater(true);
					}
				}
            }

            // Falling more than 4 tiles past the bottom row counts as a death that cannot be
            // revived.
            if (cellY >= maxY && ((int)locY / tileSize) - 4 > maxY) {
                if (game.TwoActivePlayers()) {
                    if (playerNr == 1) {
                        game.showMessage.Show("Player1Retired"); // PLAYER DIED #5
                    } else {
                        game.showMessage.Show("Player2Retired"); // PLAYER DIED #6
                    }
                }
            	dontRevive = true;
                SetWaitDie();
                game.PlayerChange();
            }

        } else if (speedY < 0) {

            // Moving up into a wall restores the previous y and reverses the speed.
            cellX = LimitInt((int)locX / tileSize, 0, maxX);
            cellY = LimitInt((int)locY / tileSize - 1, 0, maxY);
            cellPos = cellY * tileLengthX + cellX;
            cellMat = levelMaterial[cellPos];

            if (game.IsWall(cellMat, true)) {
                locY = tempY;
                speedY *= -1;

                game.effects.AddEffect("smoke1", 4, locX, locY - 8, 0, 0, 1);
            }
        }

        // hitGround is true once settled. Time then counts to 90, after which the flag clears and
        // the next frame settles again.
        if (speedY == 0) {
            if (hitGround) {

                time++;
                if (time > 90) {
                    hitGround = false;
                }
                
            } else {

                speedX = 0f;
                hitGround = true;
                if (health < 1) {
                    SetWaitDie();
                } else {
                	gameStatus = "getbackup";
	                time = 0;
                }
                
            }

        }

        // Wall hit: the body is placed at the tile edge (or one tile back if that spot is also
        // wall) and bounces off at 80% speed, capped at 3.
        if (speedX >= 0) {
            cellX = LimitInt((int)(locX + playerWidth) / tileSize, 0, maxX);
            cellY = LimitInt((int)(locY - 2) / tileSize, 0, maxY);
            cellPos = cellY * tileLengthX + cellX;
            cellMat = levelMaterial[cellPos];
            if (game.IsWall(cellMat, true) && cellX * tileSize >= tempX) {

                locX = cellX * tileSize;
                if (game.IsLocWall(locX, locY - 4, true)) {
	                locX = (cellX - 1) * tileSize;
                }
                speedX = LimitVal(-speedX * 0.8f, -3f, 3f);
                game.effects.AddEffect("smoke1", 4, locX, locY - 8, 0, 0, 1);
            }
        } else {
            cellX = LimitInt((int)(locX - playerWidth) / tileSize, 0, maxX);
            cellY = LimitInt((int)(locY - 2) / tileSize, 0, maxY);
            cellPos = cellY * tileLengthX + cellX;
            cellMat = levelMaterial[cellPos];
            if (game.IsWall(cellMat, true) && cellX * tileSize <= tempX) {
                locX = ((cellX + 1) * tileSize);
                if (game.IsLocWall(locX, locY - 4, true)) {
	                locX = (cellX + 2) * tileSize;
                }
                speedX = LimitVal(-speedX * 0.8f, -3f, 3f);
                game.effects.AddEffect("smoke1", 4, locX, locY - 8, 0, 0, 1);
            }
        }

        // front or back depends on whether the body moves the way it faces; a stopped body keeps
        // the side of its last fall animation.
        if (Mathf.Abs(speedX) > 0) {
            if ((speedX > 0 && playerDir == 1) || (speedX < 0 && playerDir == -1)) {
                dieVer = "front";
            } else {
                dieVer = "back";
            }
        } else if (animCurrent == "frontdiedown") {
            dieVer = "front";
        } else {
            dieVer = "back";
        }

        if (hitGround) {
            if (animCurrent != "frontdieground" && animCurrent != "backdieground") {
                animNew = dieVer + "dieground";
            }
        } else {
            if (speedY < 0) {
                animNew = dieVer + "dieup";
            }
            if (speedY > 0) {
                animNew = dieVer + "diedown";
            }
        }

        UpdateLegsAnim();
        UpdateTopAnim();
		avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        // Dash out of knockback. It needs the hit at least 30 frames old (explosionTime at or
        // below 170), a dash press after a release, the body still in the air and the player
        // alive. Holding dash from the hit cancels the chance until the button is released.
        if (explosionTime > 0) {
            explosionTime--;

            if(fallDashAvailable) {
                if(inDash && explosionTime > 170) {
                    fallDashAvailable = false;
                }
            } else if(!inDash) {
                fallDashAvailable = true;
            }

            if (fallDashAvailable && !hitGround && health > 0 && !(explosionTime > 170) && inDash) {

                if(playerDir == 1 && inX == -1) {
                    SetPlayerDir(-1);
                } else if (playerDir == -1 && inX == 1) {
                    SetPlayerDir(1);
                }

                // No horizontal input, or duck on visible touch buttons, dashes straight down;
                // otherwise it dashes diagonally with time preset to 12.
                if(inX == 0 || (inDuck == 1 && main.touchButtons.visible)) {
                    StartDashDown(true);
                } else {
                    StartDashDiag(inJump);
                    time = 12;
                }

                main.gamepad.Vibrate(playerNr, 0.05f, 0.1f);
            }
        }
    }

    /// <summary>
    /// Switches the in-water flag and plays a splash at the water surface rows found in the tiles
    /// above the next tile boundary below the feet.
    /// </summary>
    private void SetInWater(bool inVal) {

        if (inVal == inWater) {
            return;
        }

        inWater = inVal;

        int splashY = (int)(locY / 16f + 1f) * 16;

        for (int i = 0; i < 3; i++) {
            splashY -= (i * 16);
            if (game.IsLocWater(locX, splashY - 8)) {

                if (inWater) {
					snd.PlayLevelGameSound("WaterSplashBig" + UnityEngine.Random.Range(1, 3));
                   game.effects.AddEffect("watersplash1", 4, locX, splashY + 3, 0, 0, 1, null, "Walls", -999);
                } else {
					snd.PlayLevelGameSound("WaterSplashUp");
                   game.effects.AddEffect("watersplash1b", 4, locX, splashY + 3, 0, 0, 1, null, "Walls", -999);
                }
            }
        }
    }

    /// <summary>
    /// Arms a melee swing that DoAttack resolves after inTime frames.
    /// </summary>
    public void StartMelee(int inTime) {
    	meleeTime = inTime;
        doMelee = true;
    }

    /// <summary>
    /// Only from play. It starts a 24-frame air kick with normal gravity; DoJumpKick deals the
    /// damage on its first frame.
    /// </summary>
    public void StartJumpKick() {
        if (gameStatus != PLAY) {
            return;
        }
        kickDown = true;
        gameStatus = "jumpkick";
        time = 0;
        gravity = GRAVITY_DOWN;
        playerShootTime = 0;
        weaponManualShot = false;
        animNew = "jumpkick";
        topAnimNew = "jumpkick";
        UpdateLegsAnim();
        UpdateTopAnim();
        StopAutoFire();
    }

    /// <summary>
    /// Only from play. The quick kick alternates between the "kick" and "kick2" leg animations and
    /// deals damage on frame 4; the slow kick deals damage on frame 1 and lasts 84 frames.
    /// </summary>
    public void StartKick(bool inSlow = false) {
        if (gameStatus == PLAY) {
            gameStatus = "kick";
            time = 0;
            kickDown = true;
            playerShootTime = 0;
            weaponManualShot = true;
            SetReloading(0);

            useSlowkick = inSlow;

            // Animation offsets are cleared so the kick pose starts at the player's exact
            // position.
            animPosX = 0;
            animPosY = 0;
			avatar.SetPlayerPos(locX, locY, 0, 0);

            if (inSlow) {
                animNew = "longkick";
                topAnimNew = "longkick";
            } else {
                
                kickNr++;
                if (kickNr > 1) {
                    kickNr = 0;
                } 
                if (kickNr == 1) {
                    animNew = "kick2";
                } else {
                    animNew = "kick";
                }
                topAnimNew = "kick";
            }

            UpdateLegsAnim();
            UpdateTopAnim();
            StopAutoFire();
        }
    }

    /// <summary>
    /// Sets the player's slide flag on the sound system. It does nothing while weapon 18 is
    /// charging.
    /// </summary>
    public void StopAutoFire() {
        if (weaponId == 18 && weaponFireTime > 0) {
            return;
        }

        if(playerNr == 1) {
            snd.p1Slide = true;
        } else {
            snd.p2Slide = true;
        }
    }

    /// <summary>
    /// Ends a held special fire. Weapons 13 and 19 keep one frame so their stop sound plays on the
    /// next release frame, and weapon 18 stops its charge sound.
    /// </summary>
    public void CancelSpecialWeaponFire() {
        if (weaponFireTime > 0) {
            switch (weaponId) {
                case 13:
                case 19:
                    weaponFireTime = 1;
                break;
                case 18:
                snd.PlayStopBlaster(this, null);
                    weaponFireTime = 0;
                break;
                default:
                    weaponFireTime = 0;
                break;
            }
        }
    }

    public bool IsSliding() {
        if (animNew == "slide" || animNew == "instaslide") {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts a 9-frame slide into type-3 cover at 2 px per frame, about 18 px in total, and stores
    /// the cover x in goX.
    /// </summary>
    public void StartCoverSlide(int toX) {
        gameStatus = "coverslide";
        time = 0;
        animNew = "coverslide";
        topAnimNew = "coverslide";
        bigLand = 0;
        goX = toX;
        slideSpeed = 2f;
        StopAutoFire();
		snd.PlayAudioNoDuck("Slide", 0.4f);
    }

    /// <summary>
    /// Only from play. It slides toward goX: the cover x when inToCover, otherwise locX + inLength
    /// * speedX with speed clamped to 2.34. Example: length 32 at speed 2 gives 64 px. In water the
    /// length and the speed are halved.
    /// </summary>
    public void StartSlide(float toX, bool inToCover, int inLength = 22, bool inInstant = false) {

        if (gameStatus != PLAY) {
            return;
        }

        slideDoFallDown = false;
        slideY = 0f;
        gameStatus = "slide";
        time = 0;

        if(inWater) {
            inLength = (int)(inLength * 0.5f);
            speedX *= 0.5f;
        } else {
			snd.PlayAudioNoDuck("Slide", 1f);
        }

        animNew = inInstant ? "instaslide" : "slide";
        // The top joins the slide only if it was running, so a shot or reload in progress keeps
        // playing.
        if (topAnimCurrent == "run") {
            if (weaponId != 18 || weaponFireTime <= 0) {
                topAnimNew = inInstant ? "instaslide" : "slide";
            }
        }
        bigLand = 0;

        slideToCover = inToCover;
        if (slideToCover) {
            slideSpeed = 2;
            goX = (int)toX;
        } else {
            slideSpeed = Mathf.Abs(speedX * 0.8f);
            goX = (int)locX + (int)(inLength * Mathf.Clamp(speedX, -2.34f, 2.34f));
        }
        StopAutoFire();
        CheckThrowEmptyWeapon();
    }

    public void SetReloading(int inTime) {
        reloading = inTime;
    }

    /// <summary>
    /// Spends one throwable. When the last one is spent, the default throwable comes back (via
    /// SetMainThrowable) instead of a HUD update. Unlimited ammo mode skips all of this.
    /// </summary>
    public void RemoveThrowAmmo() {
        if(main.gameData.unlimitedAmmo) return;
        
        if (throwAmmo > 0) {
            throwAmmo--;
            if (throwAmmo < 1) {
                SetMainThrowable();
                return;
            }
        }
        game.hud.ShowThrowAmmo(playerNr, throwAmmo);
        if (playerNr == 1 && throwAmmo == 0) {
            gfx.SetThrowButtonVal(0);
        }
    }

    /// <summary>
    /// Starts reviving the partner. A player who is not already ducking ducks first, and DoRevive
    /// moves on to the revive start after 24 frames.
    /// </summary>
    public void StartRevive(int inDir) {

        playerDir = inDir;
        time = 0;
        gameStatus = "revive";
        speedX = 0f;
        goX = 0;
        if (!IsDucking()) {
            reviveStatus = "duck";
            animNew = "revduck";
        } else {
            reviveStatus = "start";
            animNew = "revstart";
            SetPlayerDir(playerDir);
            SetPlayerPos(locX, locY, playerDir);
        }
    }

    public void StopAndStand() {
        speedX = 0f;
        speedY = 0f;
        topAnimNew = "stand";
        animNew = "stand";
        UpdateLegsAnim();
        UpdateTopAnim();
    }

    /// <summary>
    /// Pinned by a dog. Any firing or reload is stopped and an empty weapon is dropped, and the
    /// player is placed at the dog's position.
    /// </summary>
    public void StartDogAttack(int inDir, float inX, float inY) {
        StopAutoFire();
        CancelSpecialWeaponFire();
		CheckThrowEmptyWeapon();

		reloading = 0;
        gameStatus = "dogattack";
        time = 0;
        animNew = "backdiedown";
        UpdateLegsAnim();
        UpdateTopAnim();
        SetPlayerPos(inX, inY);
        SetPlayerDir(inDir);
    }

    public void StartDogAttackGround(float inX, float inY) {
        SetPlayerPos(inX, inY);
        animNew = "dogattack";
        UpdateLegsAnim();
        UpdateTopAnim();
        game.StartGroundBlood(locX, locY);
    }

    public void StartKickDog() {
        gameStatus = "kickdog";
        time = 0;
        animNew = "dogkick";
        UpdateLegsAnim();
        UpdateTopAnim();

        snd.PlayGameSound("Kick");
    }

    /// <summary>
    /// While pinned: blood every 20 frames, and 20 raw damage on frames 20, 70, 120 and so on, with
    /// invulnerability cleared so it always lands. After 40 frames any input kicks the dog off.
    /// </summary>
    private void DoDogAttack(int inX, int inJump, int inDuck) {
        time++;
        UpdateLegsAnim();
        UpdateTopAnim();
        if (time % 20 == 0) {
            // Four or six drops, in pairs thrown left and right.
            int a = (2 + (int)(Random.value * 2)) * 2;
            for (int i = 0; i < a; i++) {
                game.flyingObjects.StartFlyingBlood(locX + UnityEngine.Random.Range(-5f, 5f), locY - 5, (-1 + ((i % 2) * 2)) * UnityEngine.Random.Range(0.5f, 0.8f), -UnityEngine.Random.Range(0.8f, 3f), 188, 193);
            }
        }
        if (time % 50 == 20) {
            SetNoHurt(0);
            SetHurt(20);
            if (main.gameData.Difficulty == 3 && SetGored(playerDir, -2f)) {
                return;
            }
            if (health < 1) {
                gameStatus = "play";
                SetWaitDie();
                return;
            }

        }
        if (time > 40) {
            if (inX != 0 || inJump != 0 || inDuck != 0 || (playerNr == 1 && game.shootKey && game.shootHold == 0) || (playerNr == 2 && game.shootKeyB && game.shootHold == 0)) {
                StartKickDog();
            }
        }
    }

    /// <summary>
    /// The player gets up at frame 10 and gets invulnerability by difficulty (60, 40, 20, 20 frames
    /// for difficulty 0 to 3); play resumes at frame 30.
    /// </summary>
    private void DoKickDog() {
        time++;
        if (time == 10) {
            animNew = "getbackup";
            SetPlayerDir(playerDir, true);
            SetNoHurt(Mathf.Max(40 - (main.gameData.Difficulty - 1) * 20, 20));
            noHurtDamage = 0;
        }
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        if (time == 30) {
            gameStatus = "play";
            time = 0;
        }
    }

    /// <summary>
    /// Victory pose. The four victory frames show on frames 1, 10, 20 and 38, but only while
    /// grounded.
    /// </summary>
    private void DoVictory() {
        time++;
        UpdateLegsAnim();
        if (status == "ground") {
            if (time == 1) {
                avatar.SetVictoryFrame(0);
                avatar.SetTopPos(locX, locY - 40);
                avatar.EndSwapWeapon();
            } else if (time == 10) {
                avatar.SetVictoryFrame(1);
            } else if (time == 20) {
                avatar.SetVictoryFrame(2);
            } else if (time == 38) {
                avatar.SetVictoryFrame(3);
            }
        }
    }

    /// <summary>
    /// Knocked away after being revived. The X target is 30 frames of speed ahead, and the arc
    /// rises 20 px above the landing y; invulnerability lasts 90, 60, 30 or 30 frames by
    /// difficulty.
    /// </summary>
    public void StartFromRevivedKick(int inDir, float inSpeedX, float inSpeedY) {
        SetPlayerDir(inDir, true);
        gameStatus = "gothit";
        animNew = "frontdieup";
        topAnimNew = "frontdieup";
        time = 0;
        speedX = inSpeedX;
        speedY = inSpeedY;
        goX = (int)(locX + speedX * 30 * inDir);
        goY = (int)(locY - 2);
        easing.Start(locY, goY - 20, 15, false, false, true);
        SetNoHurt(Mathf.Max(60 - (main.gameData.Difficulty - 1) * 30, 30));
        noHurtDamage = 0;

        UpdateLegsAnim();
        UpdateTopAnim();
    }

    /// <summary>
    /// Getting up after revival. Starting time at -30 adds 30 frames before the get-up animation at
    /// 10 and play at 26.
    /// </summary>
    public void StartFromRevivedGetUp(int inDir) {
        SetPlayerDir(inDir, true);

        animNew = "backdieground";
        UpdateLegsAnim();
        UpdateTopAnim();
        gameStatus = "getbackup";
        time = -30;
        SetNoHurt(Mathf.Max(60 - (main.gameData.Difficulty - 1) * 30, 30));
        noHurtDamage = 0;
    }

    /// <summary>
    /// Leaves revive. With inGetUp the player stands up from the duck.
    /// </summary>
    public void EndRevive(bool inGetUp = false) {
        reviveStatus = "idle";
        if (gameStatus == "revive") {
            gameStatus = "play";
            animCurrent = "change";
            topAnimCurrent = "change";
            if (inGetUp) {
                topAnimNew = "stand";
                animNew = "ducktostand";
                UpdateLegsAnim();
                UpdateTopAnim();
            }
            if (avatar != null) {
                SetPlayerPos(locX, locY, playerDir);
            }
            time = 0;
        }
    }

    /// <summary>
    /// Reviving. Movement or jump input cancels it, except during the finish, which can only be cut
    /// after frame 83.
    /// </summary>
    private void DoRevive(int inX, int inJump) {
        time++;
        tempX = locX;
        tempY = locY;

        if (inX != 0 || inJump != 0) {
	        if (reviveStatus != "finish" || time >= 83) {
		        game.revivePlayer.StopReviving();
		        EndRevive();
		        return;
		    }
        }

        game.CheckMoveObjects(tempX, tempY, locX, locY, this);
        if (reviveStatus == "duck") {
            if (time == 24) {
                animNew = "revstart";
                time = 0;
                reviveStatus = "start";
                SetPlayerPos(locX, locY, playerDir);
            }
        }
        
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        HurtFrameEvent(27);

    }

    public void StartReviveFinish() {
        if (gameStatus != "revive") {
            return;
        }
        time = 0;
        animNew = "revend";
        reviveStatus = "finish";
    }

    /// <summary>
    /// Two 15-frame easings make the arc: up to 20 px above the landing y, then down onto it. X
    /// moves at most 2 px per frame toward goX. At frame 30 normal play resumes, falling.
    /// </summary>
    private void DoGotHit() {
        time++;

        locX = LimitSmooth(2f, locX, goX, 30);
        locY = easing.FrameEvent();
        if (time == 15) {
            easing.Start(locY, goY, 15, false, true, false);
        }

        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        UpdateLegsAnim();
        UpdateTopAnim();
        if (time >= 30) {
            speedY = 2;
            status = "air";
            gameStatus = "play";
        }
    }

    /// <summary>
    /// Air kick. Damage on the first frame, then a normal arc. Landing before frame 16 skips ahead
    /// to frame 16 with the landing animation, a later landing resumes play, and the kick ends
    /// after frame 24 in any case.
    /// </summary>
    private void DoJumpKick() {
        tempX = locX;
        tempY = locY;
        time++;
        if (time == 1) {
            game.DoBeHurt(new Hurt.Melee("kick", locX, locY - 20, playerDir, 0, this));
        }
        if (status == "air") {

            speedY = LimitVal(speedY + gravity, -16, 4);
            locX += speedX * 0.8f;
            locY += speedY;

            game.CheckMoveObjects(tempX, tempY, locX, locY, this);

            // Wall contact undoes the horizontal step.
            if (game.IsLocWall((int)locX, (int)tempY, true, false, false)) {
                locX = tempX;
            }

            if (speedY >= 0 && game.IsLocGround((int)locX, (int)locY, true)) {
                posY = LimitInt((int)locY / tileSize, 0, maxY);
                DoGround();
                game.AddLandEffect2((int)locX, (int)locY, playerDir, true);

                if (time < 16) {
                    time = 16;
                    animNew = "jumpkickland";
                    topAnimNew = "jumpkickland";
                } else {
                    gameStatus = "play";
                    return;
                }    
            }
        } else if (status == "ground") {
            locX += speedX * 0.8f;
            
            if (game.IsLocWall((int)locX, (int)tempY - 1, true, false, false)) {
                locX = tempX;
            }
            
            game.CheckMoveObjects(tempX, tempY, locX, locY, this);
        }
        UpdateLegsAnim();
        UpdateTopAnim();
		avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        if (time > 24) {
            gameStatus = "play";
        }
    }

    /// <summary>
    /// Standing kick. Speed bleeds off by 0.16 per frame, the player creeps forward 0.2 px per
    /// frame after frame 10, and damage lands on frame 4. It ends at frame 26, or after frame 10 if
    /// duck is pressed.
    /// </summary>
    private void DoKick(int inDuck) {
        time++;
        if (speedX > 0) {
            speedX -= 0.4f * friction;
        } else
        if (speedX < 0) {
            speedX += 0.4f * friction;
        }
        if (game.IsLocWall(locX + 10, locY - 10, true, false, false)) {
            speedX = 0;
        }
        tempX = locX;
        locX += speedX * 0.8f;
        if (time > 10) {
            locX += 0.2f * playerDir;
        }

        game.CheckMoveObjects(tempX, tempY, locX, locY, this);

		avatar.SetPlayerPosX(locX, (animPosX + shootPosX) * playerDir);

        UpdateLegsAnim();
        UpdateTopAnim();
        if (time == 4) {
            game.DoBeHurt(new Hurt.Melee("kick", locX, locY - 20, playerDir, 0, this));
        }
        if (time >= 26 || (time > 10 && inDuck != 0)) {
            gameStatus = "play";
        }
        HurtFrameEvent(70);
    }

    /// <summary>
    /// Slow kick: damage on frame 1, a forward step of 1 px per frame after frame 60, end at frame
    /// 84.
    /// </summary>
    private void DoSlowKick() {
        time++;
        if (time == 1) {
            game.DoBeHurt(new Hurt.Melee("kick", locX, locY - 20, 0, 0, this));
        }

        if (speedX > 0) {
            speedX -= 0.4f * friction;
        
        } else if (speedX < 0) {
            speedX += 0.4f * friction;
        }
        
        if (game.IsLocWall(locX + 10, locY - 10, true, false, false)) {
            speedX = 0;
        }
        tempX = locX;
        if (time > 60) {
            locX += 1f * playerDir;
        }
        game.CheckMoveObjects(tempX, tempY, locX, locY, this);

        avatar.SetPlayerPosX(locX, (animPosX + shootPosX) * playerDir);

        UpdateLegsAnim();
        UpdateTopAnim();

        if (time >= 84) {
            gameStatus = "play";
        }
    }

    /// <summary>
    /// Slides into type-3 cover for 9 frames. A shot ends it early and clears the shot timers.
    /// </summary>
    private void DoCoverSlide(int inX, int inJump, int inDuck) {

        time++;

        UpdateLegsAnim();
        UpdateTopAnim();
        locX += slideSpeed * playerDir;
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        inDuck = DoAttack(inDuck);

        if (time == 1 || time == 6) {
            game.AddSlideEffect((int)locX, (int)locY, playerDir, true);
        }

        if (time >= 9 || goShoot) {
            gameStatus = "play";
            shootTime = 0;
            weaponFireTime = 0;
        }
    }

    /// <summary>
    /// Ground slide toward goX. The speed eases down to about 1.872 px per frame and the sprite
    /// sinks 2 px. The slide ends on reversing input, on reaching the target or a wall, after 16
    /// frames without duck held, on losing ground, or on a drop-through.
    /// </summary>
    private void DoSlide(int inX, int inJump, int inDuck, bool inDash, int inLimitX) {
        time++;

    	if (dashRelease && inDash) {
    		if (CheckDash(inJump, inDuck, inDash, inX, inLimitX)) {
    			return;
    		}
    	}

        
        if (slideSpeed > 1.873f) {
            slideSpeed = game.SmoothTo(slideSpeed, 1.872f, 8);
        }
        if (speedX > 2.3f) {
            speedX = 2.3f;
        } else if (speedX < -2.3f) {
            speedX = 2.3f;
        }

        // Reversing input stops the slide in a crouch at once.
        if ((playerDir == 1 && inX == -1) || (playerDir == -1 && inX == 1)) {
            speedX = 0f;
            StopSlide("duckturn", "duckturn");
            if(!inWater) {
                game.AddSlideEffect((int)locX, (int)locY);
            }
            return;
        }


        inDuck = DoAttack(inDuck);


        if (goThrow) {
            DoThrow();
        }

        if(!inWater) {
            if (time == 5) {
                game.AddSlideEffect((int)locX, (int)locY, playerDir, true);
            } else if (time == 15 || time == 25) {
                game.AddSlideEffect((int)locX, (int)locY, playerDir, false);
            }
        }

        UpdateLegsAnim();
        UpdateTopAnim();

        // X eases toward goX by a quarter of the remaining distance, capped at slideSpeed per
        // frame.
        locX = LimitSmooth(slideSpeed, locX, goX, 4f);
        slideY = LimitSmooth(1f, slideY, 2f, 4);

        // Type-3 cover with inDuck -1 stands up out of the slide.
        int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
        if (res != null && res[2] == 3 && inDuck == -1) {
            StopSlide("slidetorun", "slidetorun");
            return;
        }

        if (inDuck != 1) {
            if (time > 16) {
                StopSlide("slidetorun", "slidetorun");
                return;
            }
        }

        posX = LimitInt((int)(locX) / tileSize, 0, maxX);
        posY = LimitInt((int)(locY) / tileSize, 0, maxY);
        tilePos = posY * tileLengthX + posX;
        tileMat = levelMaterial[tilePos];

        DoMovingGround();

        // Duck plus a fresh jump asks to drop through. On a pass-through platform it drops with 10
        // frames of no landing; otherwise it goes straight back to a normal play frame.
        if (inDuck == 1 && inJump == 1 && !keyJumpDown) {
            slideDoFallDown = true;
        }

        if (slideDoFallDown && !keyJumpDown) {
            if (!game.IsWall(tileMat, true) && game.IsGround(tileMat, true) && tileMat != 7) {
                slideDoFallDown = false;
                keyJumpDown = true;
                jumpDown = 10;
                status = "air";
                StopSlide("slidetorun", "slidetorun");
                game.AddSlideEffect((int)locX, (int)locY);

                if(game.IsWall(levelMaterial[(posY * tileLengthX) + posX + playerDir], true)) {
                    speedX = 0;
                }
                return;
            } else {
                slideDoFallDown = false;
                gameStatus = "play";
                speedX = Mathf.Abs(speedX) * playerDir;
                DoPlay(inX, inJump, 0, 0, false);
                return;
            }
        }

        // MovePlayer sets slideMove (through MoveSlide) when a moving object corrects the player
        // during CheckMoveObjects. Losing ground then does not end the slide.
        slideMove = false;
        float slideTempX = locX;

        game.CheckMoveObjects(tempX, tempY, locX, locY, this);

        // A moving object pushed the slide sideways, which ends it; at a duck cover the player
        // takes that cover.
        if (locX != slideTempX) {
            status = "air";
            StopSlide("duckturn", "duckturn");
            game.AddSlideEffect((int)locX, (int)locY);

            if (res != null) {
                if (res[2] < 3) {
                    game.PlayerSlideToCover(this, locX, locY);
                }
            }
            return;
        }

        if (!game.IsGround(tileMat, true)) {
            if (!slideMove) {
                status = "air";
                StopSlide("slidetorun", "slidetorun");
                game.AddSlideEffect((int)locX, (int)locY);
                return;
            }
        }

        // A wall tile one column ahead and one row up stops the slide in cover.
        posX = LimitInt(posX + playerDir, 0, maxX);
        posY = LimitInt(posY - 1, 0, maxY);
        tilePos = posY * tileLengthX + posX;
        tileMat = levelMaterial[tilePos];
        if (game.IsWall(tileMat, true)) {
            speedX = 0f;
            StopSlide("coverduck", "duckturn");
        } else if (inJump == 1 && time > 6 && inDuck != 1) {
            StopSlide("slidetorun", "slidetorun");
        }

        avatar.SetPlayerPos(locX, locY + slideY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        // Target reached (within 2 px plus conveyor drift) or blocked ahead. The player ends in a
        // crouch and takes duck cover when there is one here.
        if (Mathf.Abs(goX - locX) < 2 + Mathf.Abs(moveX) || inLimitX == playerDir) {
            speedX = 0f;
            goX = 0;
            animNew = "duckturn";
            if (topAnimCurrent == "slide" || topAnimCurrent == "instaslide") {
                if (slideToCover) {
                    topAnimNew = "coverduck";
                } else {
                    topAnimNew = "duckturn";
                }
            }
            lastLegsAnim = "duckturn";
            gameStatus = "play";

            if (res != null) {
                if (res[2] < 3) {
                    game.PlayerSlideToCover(this, locX, locY);

                    shootTime = 0;
                    weaponFireTime = 0;
                    topAnimCurrent = "change";
                    topAnimNew = "coverduck";

                    UpdateTopAnim();
                }
            }
        }
    }

    private void MoveSlide(float inX, float inY, float inForceX = 0, float inForceY = 0) {
        slideMove = true;
    }

    /// <summary>
    /// Ends a slide into the given poses, keeps the speed in the facing direction, and returns to
    /// play. The top pose only changes if the top was still sliding.
    /// </summary>
    public void StopSlide(string inTop = "slidetorun", string inLegs = "slidetorun") {
        time = 0;
        goX = 0;
        animNew = inLegs;
        if (topAnimCurrent == "slide" || topAnimCurrent == "instaslide") {
            topAnimNew = inTop;
        }
        lastLegsAnim = inLegs;
        UpdateLegsAnim();
        UpdateTopAnim();

        speedX = Mathf.Abs(speedX) * playerDir;

		avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        gameStatus = "play";

        if(playerNr == 1) {
            snd.p1Slide = false;
        } else {
            snd.p2Slide = false;
        }
    }

    /// <summary>
    /// Teleports the player and snaps the camera. inDir 0 keeps the facing.
    /// </summary>
    public void SetPlayerPos(float inX, float inY, int inDir = 0) {
        locX = inX;
        locY = inY;
        camY = locY;
        toCamY = camY;
        if (inDir != 0) {
            SetPlayerDir(inDir);
        }
		avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        newPlayerDir = inDir;
    }

    /// <summary>
    /// Pushes a lying body 2 px per frame away from a ledge it hangs over, toward the side that has
    /// ground and no wall.
    /// </summary>
    private void CheckMoveFromEdge() {
        if (!game.IsLocGround((int)locX + 12, (int)locY + 8, true) && game.IsLocGround((int)locX - 12, (int)locY + 8, true) && !game.IsLocGround((int)locX - 12, (int)locY - 4, true)) {
            locX -= 2f;

        } else if (!game.IsLocGround((int)locX - 12, (int)locY + 8, true) && game.IsLocGround((int)locX + 12, (int)locY + 8, true) && !game.IsLocGround((int)locX + 12, (int)locY - 4, true)) {
            locX += 2f;
        }
    }

    /// <summary>
    /// Getting up: half-gravity settling as in DoWaitDie. Frame 10 starts the animation and grants
    /// invulnerability if a hit asked for it (90, 60, 30 or 30 frames by difficulty), and frame 26
    /// resumes play.
    /// </summary>
    private void DoGetBackUp() {
        time++;

        CheckMoveFromEdge();
        game.CheckMoveObjects(locX, locY, locX, locY, this);
        speedY += gravity * 0.5f;
        if (speedY > maxSpeedY * 2) {
            speedY = maxSpeedY * 2;
        } 
        tempY = locY;
        locY += speedY;
        if (game.IsLocGround((int)locX, (int)locY, true)) {
            locY = tempY;
        }
        if (time == 10) {
            animNew = "getbackup";
            if (noHurtGetUp) {
                SetNoHurt(Mathf.Max(60 - (main.gameData.Difficulty - 1) * 30, 30));
                noHurtGetUp = false;
            }
        }
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

        if (time == 26) {
            gameStatus = "play";
        }
    }

    /// <summary>
    /// Position correction from outside, typically moving objects. A correction that pushes a
    /// dashing player backward ends the dash instead of applying it. Horizontal correction stops
    /// or, while exploding, reverses speed; vertical correction lands the player.
    /// </summary>
    public void MovePlayer(float inX, float inY, float inForceX = 0, float inForceY = 0, string inVersion = null) {

        if (gameStatus == "slide") {
            MoveSlide(inX, inY, inForceX, inForceY);
        }

        if (inX != locX) {
                if(IsDashing(true) && 
                    ((playerDir == 1 && locX > inX) || (playerDir == -1 && locX < inX))
                ) {
                    ContinueFromDash(1);
                    return;
                }
                locX = inX;
                if (gameStatus == "explosion") {
                    speedX = -speedX;
                } else {
                	speedX = 0;
                }
        }
        if (inY != locY) {
                locY = inY;

                // A dead body landing on a crate bounces off with at least 2 px per frame of
                // sideways speed.
                if (gameStatus == "explosion" && inVersion == "crate" && health < 1) {

                    game.AddLandEffect2((int)locX, (int)locY, playerDir, true);                    

                    if (animFallTime > 39) {
                        PlayLandHeavySound();
                    } else if (animFallTime > 10) {
                        PlayLandingSound(LimitVal(animFallTime / 30f, 0, 1));
                    }
                    speedY = -1f;
                    if (speedX < 0) {
                        speedX = Mathf.Min(-2f, speedX);
                    } else {
                        speedX = Mathf.Max(2f, speedX);
                    }
                    return;
                }

                // During a slide only the position is taken; DoSlide decides about landing.
                if (gameStatus != "slide") {
                    speedY = 0;
                    status = "ground";
                    toCamY = locY;
                    jumpOK = true;
                    if (animFallTime > 39) {
                        PlayLandHeavySound();
                    } else if (animFallTime > 10) {
                        PlayLandingSound(LimitVal(animFallTime / 30f, 0, 1));
                    }
                    animFallTime = 0;
                }
        }
    }


    /// <summary>
    /// True when a duck cover for the current facing lies at the given point (type 1 facing right,
    /// type 2 facing left); it then starts a slide ending at that cover's x unless inStartSlide is
    /// false.
    /// </summary>
    private bool CheckSliding(float inX, float inY, bool inStartSlide = true) {
        int[] res = game.CheckHidePosition((int)inX, (int)inY, playerDir);
        if (res == null) {
            return false;
        } else {
            if (res[2] == 1 && playerDir == 1) {
                if (inStartSlide) {
                    StartSlide(res[0], true, 22, false);
                }
                return true;
            } else if (res[2] == 2 && playerDir == -1) {
                if (inStartSlide) {
                    StartSlide(res[0], true, 22, false);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a cover slide when the point holds type-3 cover.
    /// </summary>
    private bool CheckCoverSliding(float inX, float inY) {
        int[] res = game.CheckHidePosition((int)inX, (int)inY, playerDir);
        if (res == null) {
            return false;
        } else {
            if (res[2] == 3) {
            	StartCoverSlide((int)inX);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets hideVal from the cover point at the feet. The duck input must match the cover type
    /// unless auto control or walking into it applies, the player must have stopped, and while the
    /// player is not yet on the cover's x it steps 1 px per frame toward it instead. inForce lets
    /// cover be taken while shooting or throwing.
    /// </summary>
    private void CheckHiding(int inDuck = 0, bool inForce = false) {
        int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
        if (res != null) {
            int tVer = res[2];
            float tX = res[0];

            bool autoActive = false;
            // Walking into a duck cover from its open side counts as asking for it.
            if((tVer == 2 && goX == -1) || (tVer == 1 && goX == 1)) {
                autoActive = true;
            }

            if(!(autoControl || autoActive) || (waitDuck != 0)) {
                if ((tVer < 3 && jumpDuckKey != 1) || (tVer == 3 && jumpDuckKey != -1)) {
                    tVer = 0;
                }
            }

            // Ducking cancels type-3 cover.
            if(tVer == 3 && inDuck == 1) {
                tVer = 0;
            }

            if (speedX == 0 && tVer == 1) {
                if (playerDir == 1) {
                    if (locX != tX && locX < tX && speedX < 1f) {
                        speedX = 1f;
                        goX = 1;
                        locX += 1;
                        if (topAnimCurrent != "coverduck") {
                            topAnimNew = "coverduck";
                        }
                        return;
                    }
                    hideVal = 1;
                    return;
                }
            } else if (speedX == 0 && tVer == 2) {
                if (playerDir == -1) {
                    if (locX != tX && locX > tX && speedX > -1f) {
                        speedX = -1f;
                        goX = -1;
                        locX -= 1;
                        if (topAnimCurrent != "coverduck") {
                            topAnimNew = "coverduck";
                        }
                        return;
                    }
                    hideVal = 2;
                    return;
                }
            } else if (tVer == 3) { // TAKE COVER
                // Type-3 cover is refused during a shot, a throw or the shooting pose unless
                // forced.
                if (speedX == 0 || !autoControl || (waitDuck != 0)) {
                    if (shootTime > 0) {
                        if (!inForce) {
                            return;
                        }
                    }
                    if (throwing > 0) {
                        if(!inForce) {
                            return;
                        }
                    }
                    if (topAnimCurrent == shootAnim) {
                        if(!inForce) {
                            return;
                        }
                    }

                    if (hideVal != 3) {
                        hideVal = 3;
                    }

                    // Speed carried into cover keeps sliding the player while the cover continues
                    // 2 frames ahead, decaying by 20% per frame and stopping under 0.1.
                    if (coverSpeedX != 0) {
                        res = game.CheckHidePosition((int)(locX + coverSpeedX * 2), (int)locY, playerDir);
                        if (res == null || res[2] != 3) {
                            coverSpeedX = 0;
                        }
                        locX += coverSpeedX;
                        coverSpeedX *= 0.8f;
                        if (Mathf.Abs(coverSpeedX) < 0.1f) {
                            coverSpeedX = 0;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Entry point for hurt events from the game. It returns true when the event affected this
    /// player. Only the active and knockable states can be hurt, invulnerability blocks everything
    /// not marked alwaysHurt, and dashing blocks everything but bombs and fire.
    /// </summary>
    public bool CheckBeHurt(Hurt.Standard inHurt) {

        if (gameStatus != PLAY && gameStatus != "slide" && gameStatus != "explosion" && gameStatus != "kick" && gameStatus != "jumpkick" && gameStatus != "revive" && gameStatus != "getbackup" && !IsDashing(true)) {
            return false;
        }
        if (dontRevive || (noHurt > 0 && !inHurt.alwaysHurt)) {
            return false;
        }

        if (inHurt.type != "bomb" && inHurt.type != "fire" && inHurt.type != "flame" && IsDashing()) {
            return false;
        }
        // Fire hurts only on the same floor line (equal y) within 9 px. It deals 20 raw damage,
        // sets the player burning for 60 frames, and kills into the "kill" fall at zero health.
        if (inHurt.type == "fire") {
            if (inHurt.y == locY) {
                if (UnityEngine.Mathf.Abs(inHurt.x - locX) < 9f) {
                    SetHurt(20, inHurt.source, inHurt.type, 0, false);
                    ApplyEffectFlame(60);
                    game.BounceCam(20, 20);
                    if (main.gameData.Difficulty == 3 && SetGored(playerDir, -2f)) {
                        return true;
                    }
                    if (health < 1) {
                        hitGround = false;
                        speedX = playerDir;
                        speedY = -2;
                        gameStatus = "kill";
                        gravity = GRAVITY_DOWN;
                    }
                    return true;
                }
            }
        } else if (inHurt.type == "flame") {
            if (gameStatus == "explosion") {
                return false;
            }
            if (UnityEngine.Mathf.Abs(inHurt.x - locX) < 12f) {
                if (UnityEngine.Mathf.Abs(inHurt.y - (locY - 24)) < 20) {
                    SetHurt(20, inHurt.source, inHurt.type, 0, false);
                    game.BounceCam(20, 20);
                    ApplyEffectFlame(60);
                    if (main.gameData.Difficulty == 3 && SetGored(playerDir, -2f)) {
                        return true;
                    }
                    if (health < 1) {
                        hitGround = false;
                        speedX = playerDir;
                        speedY = -2;
                        gameStatus = "kill";
                        gravity = GRAVITY_DOWN;
                    }
                    return true;
                }
            }
        } else if (inHurt.type == "bomb") {
        	if (gameStatus == "kick" || gameStatus == "jumpkick") {
        		return false;
        	}
            bool counterHit = false;
            if (topAnimCurrent.Contains("shoot")) {
                if (weaponId == 9 || weaponId == 17 || weaponId == 16 || weaponId == 7) {
                    counterHit = true;
                }
            }
            Hurt.Bomb bomb = (Hurt.Bomb)inHurt;
            float dist = Mathf.Sqrt(Mathf.Pow(inHurt.x - locX, 2) + Mathf.Pow(inHurt.y - (locY - 24), 2));
            if (dist < bomb.range) {
                int dir = 1;
                if (inHurt.x > locX) {
                    dir = -1;
                }
                // Full force inside a third of the range, fading to a minimum of 0.01 at the edge.
                // Example: damage 100 at half range gives distPer 0.75 and ceil(37.5) = 38 raw
                // damage, about 2 health after SetHurt scaling.
                float distPer = game.LimitVal(1.5f - dist / bomb.range * 1.5f, 0.01f, 1);
                int realHurt = Mathf.CeilToInt(bomb.damage * distPer / 2);

                // Stronger blasts launch harder: horizontal 2 + 0.5 * force / 100, vertical -2.5 -
                // 1.5 * force / 100.
                speedX = counterHit ? dir * 1.5f : dir * (2f + 0.5f * (distPer * bomb.damage / 100));
                speedY = counterHit ? -2 : -2.5f - 1.5f * (distPer * bomb.damage / 100);

                if (gameStatus == "revive") {
                    game.revivePlayer.StopReviving();
                    SetPlayerDir(dir, true);
                }
                gravity = GRAVITY_DOWN;
                gameStatus = "explosion";
                ResetFallDash();
                if (!counterHit) {
                    SetHurt(realHurt, inHurt.source, inHurt.type, dir, false);
                }
                hitGround = false;
                StopAutoFire();
                CancelSpecialWeaponFire();
				CheckThrowEmptyWeapon();
                reloading = 0;
                if (inWater) {
                   SetInWater(false);
                }
                if (main.gameData.Difficulty == 3) {
                    SetGored(dir, -2f);
                    return true;
                }
                return true;
            }
        } else if (inHurt.type == "kick" || inHurt.type == "silentkick") {
            if ((gameStatus == "explosion" && !inHurt.alwaysHurt) || health == 0) {
                return false;
            }
            Hurt.Melee melee = (Hurt.Melee)inHurt;
            float speedX = 1;
            float speedY = -2;
            if (melee.speedX != 0) {
                speedX = melee.speedX;
            }
            if (melee.speedY != 0) {
                speedY = melee.speedY;
            }
            if (UnityEngine.Mathf.Abs(inHurt.y - (locY - 20)) < 40) {
                float distX = inHurt.x - locX;
                if (distX < 40 && distX > -40) {
                    int dir = 1;
                    if (inHurt.x > locX) {
                        dir = -1;
                    }
                    if (inHurt.type == "kick") {
						snd.PlayPunch();
                        game.AddHitFlash(locX, locY - 20);
                    }
                    SetHit(dir, speedX, speedY, 20, false, Hurt.Source.hostile);
                    return true;
                }
            }
        } else if (inHurt.type == "melee") {
            Hurt.Melee melee = (Hurt.Melee)inHurt;
            if ((gameStatus == "explosion" && !inHurt.alwaysHurt) || health == 0 || melee.player == this) {
                return false;
            }
            float speedX = 1;
            float speedY = -2;
            if (melee.speedX != 0) {
                speedX = Mathf.Abs(melee.speedX);
            }
            if (melee.speedY != 0) {
                speedY = melee.speedY;
            }
            if (UnityEngine.Mathf.Abs(inHurt.y - (locY - 20)) < 40) {
                float distX = inHurt.x - locX;
                if (distX < 40 && distX > -40) {
                    if (melee.player.weaponId == 24) { // Mono Katana
                        ApplyEffectBzz(30);
                    }
                    melee.player.GetMeleeHitEnemy();

                    if (UnityEngine.Random.value < 0.5f) {
                        StartVoiceDelayed("DamageFriendly", 40, true, 5f, 0f);
                    }
                    
                    int dir = 1;
                    if (melee.player.locX > locX) {
                        dir = -1;
                    }
                    SetHit(dir, speedX, speedY, 0, false, Hurt.Source.hostile);


                    return true;
                }
            }
        } else if (inHurt.type == "laser") {
            Hurt.Laser laser = (Hurt.Laser)inHurt;
            if (hideVal != 3) {
                if ((locX + 9) >= laser.minX && (locX - 9) <= laser.maxX && laser.y <= locY) {
                    if (laser.y >= locY - ((IsSliding() || IsDucking()) ? 24 : 36)) {
                        int dir = inHurt.x - locX > 0 ? -1 : 1;
                        speedX = dir * 3;
                        speedY = -2.5f;

                        if (gameStatus == "revive") {
                            game.revivePlayer.StopReviving();
                            SetPlayerDir(dir, true);
                        }
                        gravity = GRAVITY_DOWN;
                        gameStatus = "explosion";
                        ResetFallDash();
                        SetHurt(laser.damage, inHurt.source, inHurt.type, dir, false);
                        hitGround = false;
                        StopAutoFire();
                        CancelSpecialWeaponFire();
						CheckThrowEmptyWeapon();
						reloading = 0;
						ApplyEffectBzz();

                        if (main.gameData.Difficulty == 3) {
                            SetGored(dir, -2);
                            return true;
                        }
                        return true;
                    }
                }
            }
        } else if (inHurt.type == "throwable") {
            Hurt.Throwable hurt = (Hurt.Throwable)inHurt;
            if (!CheckIfShootable() || hurt.source == Hurt.Source.player1 || hurt.source == Hurt.Source.player2) {
                return false;
            }
            hurtArray = hurt.throwable.GetBulletHurtArray(3, (int)locX - 9, (int)locX + 9, (int)locY - ((duck || gameStatus == "revive") ? 27 : 70), (int)locY, false);
            if (hurtArray != null) {
                DoHurtShot(hurtArray);
                return true;
            }
            return false;
        } else if (inHurt.type == "bullet") {
            Hurt.Bullet bullet = (Hurt.Bullet)inHurt;
            if (!CheckIfShootable() || IsDashing()) {
                return false;
            }

            if (bullet.x < (int)locX - 9 || bullet.x > (int)locX + 9 || bullet.y < (int)locY - ((duck || gameStatus == "revive") ? 27 : 70) ||  bullet.y > (int)locY) {
                return false;
            }

            DoHurtShot(bullet.hurtArray);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the invulnerability length. Zero also clears the absorbed-damage record so the next hit
    /// counts in full.
    /// </summary>
    public void SetNoHurt(int inTime) {
        if (inTime == 0) {
            noHurtGetUp = false;
            noHurtDamage = 0;
            noHurtStack = 0;
        }
        noHurt = inTime;
    }

    /// <summary>
    /// Starts the 200-frame window for dashing out of knockback.
    /// </summary>
    private void ResetFallDash() {
        explosionX = locX;
        explosionY = locY;
        explosionTime = 200;
        fallDashAvailable = true;
    }

    /// <summary>
    /// Knockback with optional damage. It launches the player into the "explosion" fall and stops
    /// all firing. Unless inSkipEdgeGuard is set, it then predicts the landing and, when it would
    /// fall off a ledge to its death, shortens the sideways speed so the player lands on the
    /// nearest ground before the edge.
    /// </summary>
    public void SetHit(int tDir, float tSpeedX, float tSpeedY, int inHurt = 20, bool inAlwaysHurt = false, Hurt.Source inHurtSource = Hurt.Source.hostile, bool inSkipEdgeGuard = false) {
        if (gameStatus == "dead") {
            return;
        }

        hurtSource = inHurtSource;

        if (gameStatus == "revive") {
            game.revivePlayer.StopReviving();
            SetPlayerDir(tDir, true);
        }
        // The damaged effect is oil for MowMan and blood for the others; the damage itself goes
        // through SetHurt at the hostile source.
        if (inHurt > 0) {
            if (character == Character.MowMan) {
                game.StartOil(locX, locY - 24, tDir);
            } else {
                game.StartBlood(locX, locY - 24, tDir, 18, 1000);
            }
            SetHurt(inHurt, Hurt.Source.hostile, "hit", tDir, inAlwaysHurt);
        }

        if (main.gameData.Difficulty == 3 && SetGored(playerDir, -2f)) {
            return;
        }

        speedX = tDir * tSpeedX;
        speedY = tSpeedY;
        gravity = GRAVITY_DOWN;
        hitGround = false;
        gameStatus = "explosion";
        ResetFallDash();
        StopAutoFire();
        CancelSpecialWeaponFire();
		CheckThrowEmptyWeapon();
        reloading = 0;
        doMelee = false;
        meleeHit = false;
        meleeTime = 0;

        if(inSkipEdgeGuard) {
            return;
        }

        // Reference height: the tile row of the feet, or ground found below it.
        int tX = (int)locX;
        int tY = (int)(locY / 16) * 16;

        if (!game.IsLocGround(tX, tY + 8, true)) {
            for (int i2 = 1; i2 < 10; i2++) {
                if (game.IsLocGround(tX, tY + 8 + 16 * i2, true)) {
                    tY = tY + i2 * 16;
                }
            }
        }

        float tempX = tX;
        float newY = tY;
        float newSpeedX = speedX;
        float newSpeedY = speedY;
        float maxDist = 50;
        // Simulates up to 100 steps of the same half-gravity and 0.99 drag as DoFall to get
        // maxDist, the horizontal distance at which the arc comes back to the reference height.
        for (int i = 0; i < 100; i++) {
            newSpeedY += gravity * 0.5f;
            newSpeedX = newSpeedX * (0.99f);
            newY += newSpeedY;
            tempX += newSpeedX;
            if (newY >= tY) {
                maxDist = Mathf.Abs(tempX - tX);
                break;
            }
        }

        // No ground where the arc lands. It keeps simulating up to 30 more steps, checking once
        // per new tile row, and if it reaches ground below, keeps the full speed.
        if (!game.IsLocGround((int)(tX + maxDist * tDir + (8 * tDir)), (int)locY + 8, true)) {
            int fallDownY = (int)(newY / 16 + 8);
            for (int i2 = 0; i2 < 30; i2++) {
                newSpeedY += gravity * 0.5f;
                newSpeedX = newSpeedX * (0.99f);
                newY += newSpeedY;
                tempX += newSpeedX;

                if (newY > (game.maxY - 1) * 16) {
                    break;
                }

                if ((int)(newY / 16 + 8) > fallDownY) {
                    fallDownY = (int)(newY / 16 + 8);
                    if (game.IsLocGround((int)tempX, (int)newY + 8, true)) {
                        return;
                    }
                    if (game.IsLocDyingMaterial((int)tempX, (int)newY + 8)) {
                        break;
                    }
                }
            }
            // Otherwise it scans 7 points back from the landing toward the player for ground and
            // scales speed by 0.9 - (i3 + addSpeed) / 8. Example: ground at the first point on a
            // height change gives 0.9 - 3 / 8 = 0.525.
            for (int i3 = 1; i3 < 8; i3++) {
                if (game.IsLocGround((int)(locX + (maxDist - maxDist / 8 * i3 + 8) * tDir), tY + 8, true)) {
                    float addSpeed = 0;
                    if (Mathf.Abs(tY - locY) > 0) {
                        addSpeed = i3 < 7 ? 2 : 1;
                    }
                    float mul = 0.9f - ((i3 + addSpeed) / 8f);
                    speedX *= mul;
                    return;
                }
            }
            // No ground anywhere ahead: the player drops nearly straight down.
            speedX = Mathf.Clamp(speedX, -0.01f, 0.01f);
        }
    }

    /// <summary>
    /// Drops a weapon marked empty (reloading above 1000) before a state change would lose the
    /// mark, and returns to the main gun.
    /// </summary>
    private void CheckThrowEmptyWeapon() {
    	if (reloading > 1000) {
            string name = game.gameValues.GetWeaponName(weaponId);
            if (!meleeWeapon && name != null) {
                gfx.GetPickup(name, locX, locY, ScoreType.None, "throwEmpty", 0, -playerDir);
            }
            game.SetWeapon(this, "maingun", -1, true);
            reloading = 0;
        }
    }

    public void SetHealth(int inVal) {
        health = inVal;
        game.hud.SetHealth(playerNr, health);

    }

    /// <summary>
    /// Applies raw damage. Camera shake and vibration grow with the raw value; health loss is raw *
    /// 0.05 rounded up (raw * 0.025 on difficulty 0), so 20 raw costs 1 health. Death,
    /// invulnerability, voice lines and the healthbar follow.
    /// </summary>
    public void SetHurt(int inVal, Hurt.Source inHurtSource = Hurt.Source.undefined, string inType = "", int inDir = 0, bool inAlwaysHurt = false) {
        hurtSource = inHurtSource;

        float oldHealth = health;
        if (inVal < 0) {
            return;
        }
        // Shake offsets are random in ±half the raw damage.
        float tempRandomEdgeX = (game.GetRandomNumber() - 0.5f) * inVal;
        float tempRandomEdgeY = (game.GetRandomNumber() - 0.5f) * inVal;
        game.ResetScoreCounter();
        game.BounceCam(tempRandomEdgeX, tempRandomEdgeY);

        main.gamepad.Vibrate(playerNr, LimitVal(inVal / 10f, 0f, 0.5f), LimitVal(inVal / 10f, 0.01f, 0.5f));
        
        avatar.SetHitColor();
        hitInt = 6;
        if (main.gameData.Difficulty == 0) {
            inVal = Mathf.CeilToInt(inVal * 0.025f);
        } else {
            inVal = Mathf.CeilToInt(inVal * 0.05f);
        }

        // On difficulty 3 any damage forbids revival (except in god mode). Elsewhere a hit from at
        // least half health (2 on difficulty 0) cannot kill: with 5 max health, at 3 health a hit
        // of 4 is cut to 2, leaving 1.
        if(main.gameData.Difficulty == 3) {
            if(!main.gameData.godMode) {
                dontRevive = true;
            }
        } else if (health >= (main.gameData.Difficulty == 0 ? 2 : Mathf.CeilToInt(startHealth * 0.5f)) && health - inVal <= 0) {
            inVal = health - 1;        
        }

        if (game.gameStatus != "pause" && game.gameStatus != "levelDone" && !main.gameData.godMode) {
            
            // During invulnerability only the part of a hit above the largest hit already absorbed
            // counts, for at most 5 stacked hits. Example: after a 2, a 3 costs 1 and a 1 costs
            // nothing.
            if(noHurt > 0 && !inAlwaysHurt && noHurtStack < 5) {
                health -= Mathf.Clamp(inVal - noHurtDamage, 0, health);
                noHurtDamage = Mathf.Max(inVal, noHurtDamage);
                noHurtStack++;
            } else {
                noHurtDamage = inVal;
                health -= inVal;
                if (health < 0) {
                    health = 0;
                }
            }
        }

        game.hud.ShowRemoveHealth(playerNr, health);

        // A surviving player gets invulnerability by difficulty (60, 40, 20, 20 frames), and a hit
        // taken while not already invulnerable also asks for a get-up window.
        if (health > 0) {
            if (noHurt == 0) {
                noHurtGetUp = true;
            }
            SetNoHurt(Mathf.Max(40 - (main.gameData.Difficulty - 1) * 20, 20));


            float hurtSile = UnityEngine.Time.time;
            // Hurt sounds play at most every half second.
            if (hurtSile - lastHurtSound > 0.5) {
                lastHurtSound = hurtSile;

                snd.PlayPlayerLevelClip(this, "Hurt", gameStatus == "explosion", false, false);
            }

            // Larger hits are more likely to queue a complaint: an enemy hit speaks when the
            // health loss beats a random 0 to 6, a hit from the partner when it beats 0 to 3.
            if (hurtSource == Hurt.Source.hostile && inVal > UnityEngine.Random.value * 6) {

                StartVoiceDelayed("DamageEnemy", 40, false, 10f);

            } else if ((int)hurtSource == (playerNr == 1 ? 2 : 1) && inVal > UnityEngine.Random.value * 3) {

                StartVoiceDelayed("DamageFriendly", 40, false, 10f);

            } else {
                commentTimer = 0;
            }

            healthbarOn = true;
            healthbarTime = 50;
            avatar.StartHealthbar(health, true, false);

            if (strikeBonus > 0) {
                strikeBonus = 0;
            }

        } else {
            main.analytics.PlayerDied (this, inType);
            // The death sound plays only on the hit that took health from above zero, and is
            // skipped on difficulty 3 (where gore plays) unless the character is MowMan.
            if(oldHealth > 0) {
                if(main.gameData.Difficulty != 3 || character == Character.MowMan) {
                    PlayDieSound();
                }
            }
            EndHealthbar();
            healthbarTime = 0;
        }
    }

    public void PlayDieSound() {
        snd.PlayPlayerLevelClip(this, "Die", true, false, false);
    }

    /// <summary>
    /// Parks the hidden player facing right at the given point. GoPlayer has no handler for this
    /// state, so the player stays there until another call changes it.
    /// </summary>
    public void StartWaitSurgeryVehicle(float inX, float inY) {
        locX = inX;
        locY = inY;
        toCamY = locY;
        camY = locY;
        avatar.PlayerShow(false);
        SetPlayerDir(1);
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        gameStatus = "waitSurgery";
    }

    /// <summary>
    /// Resets and places the hidden player for the intro. inY of -1 keeps the current y.
    /// </summary>
    public void StartLevelIntro(float inX, float inY = -1f) {
        ResetGame();
        locX = inX;

        if(inY != -1f) {
            locY = inY;
        }


        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        gameStatus = "waitLevelIntro";
    }

    /// <summary>
    /// The run-in target reuses startX. The player runs in from 0.8 px per frame.
    /// </summary>
    public void StartLevelIntroRunToX(float inX) {
        startX = (int)inX;
        avatar.PlayerShow(true);
        animNew = "run";
        topAnimNew = "run";
        gameStatus = "levelIntro";
        speedX = 0.8f;
    }

    /// <summary>
    /// Intro run-in. It accelerates 0.1 per frame to 1.8 and hands over to play at the target,
    /// standing if no input is held.
    /// </summary>
    private void DoLevelIntro(int inX) {
        if (speedX < 1.8f) {
            speedX += 0.1f;
        }
        locX += speedX;
        PlayFootSteps();

        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, animPosX * playerDir, animPosY);
        if (locX >= startX) {
            if (inX == 0) {
                lastLegsAnim = "stand";
            }
            IntroStartPlay();
        }
    }

    /// <summary>
    /// A footstep every 18 frames while running on dry ground, choosing clips 1 to 10 at random.
    /// </summary>
    private void PlayFootSteps() {
		if (animNew == "run" && status == "ground" && !inWater) {
		    footStepTime++;
			if (footStepTime >= 18) {
				footStepTime = 0;
				snd.PlayLevelNoDuck(footStep + UnityEngine.Random.Range(1, 11));
			}
		}
    }

    /// <summary>
    /// Hands control to the player after an intro: start weapon, running at full boost speed
    /// (maxSpeed 2.127778 equals 0.75 + 31 / 22.5), jump key treated as held, and the Arcade timer
    /// started.
    /// </summary>
    public void IntroStartPlay(bool inUpdateAnim = false, bool inReload = true) {
        avatar.PlayerShow(true);
		game.SetStartWeapon(this);
        if (inUpdateAnim) {
            UpdateLegsAnim();
            UpdateTopAnim();
        }
        if (inReload) {
            snd.PlayClaimGun(0, character.ToString());
        }

        gameStatus = "play";
        keyJumpDown = true;
		speedX = 2.3f;
		maxSpeed = 2.127778f;
		goX = 1;
		game.levelIntro = false;

        if (main.gameData.gameMode == GameMode.Arcade) {
            if (!game.timerActive) {
                game.timerActive = true;
            }
        }
    }

    public void StartLevelDone() {
        
        snd.StopWeaponLoops();
        gameStatus = "doleveldone";
        animNew = "run";
    }

    /// <summary>
    /// Runs right at up to 0.8 times maxSpeed until 20 px past the level's right edge, then ends
    /// the level.
    /// </summary>
    private void DoLevelDone() {
        if (speedX < 0) {
            speedX = 0f;
        }
        if (speedX < maxSpeed * 0.8) {
            speedX += 0.1f;
        }
        locX += speedX;

        UpdateLegsAnim();
        UpdateTopAnim();
		avatar.SetPlayerPos(locX, locY, animPosX * playerDir, animPosY);

        if (locX > game.level.levelSizeX / myRes + 20) {
            game.StartLevelDone();
        }
    }


    /// <summary>
    /// Clamps to [minVal, maxVal]; minVal wins when the range is empty.
    /// </summary>
    public int LimitInt(int inVal, int minVal, int maxVal) {
        if (inVal < minVal) {
            return minVal;
        }
        if (inVal > maxVal) {
            return maxVal;
        }
        return inVal;
    }

    public float LimitVal(float inVal, float minVal, float maxVal) {
        if (inVal < minVal) {
            return minVal;
        }
        if (inVal > maxVal) {
            return maxVal;
        }
        return inVal;
    }

    public void SetFullHealth(bool inEffect = true) {
        AddHealth(startHealth, inEffect);
    }

    /// <summary>
    /// No effect at full health. Otherwise it adds health capped at startHealth, and with inEffect
    /// it shows the green flash and healthbar.
    /// </summary>
    public void AddHealth(int inVal, bool inEffect = true) {
        if (health == startHealth) {
            return;
        }
        health += inVal;
        if (health > startHealth) {
            health = startHealth;
        }

        if (inEffect) {
            game.effects.AddEffect("health", 3, 0, -20, 0, 0, 1, avatar.playerLegs);
            game.effects.AddEffect("health", 3, 0, -20, 0, 0, 1, avatar.playerLegs, "Effects", 0, 0, null, 27);
            avatar.SetPickupColor();
            hitInt = 6;

            game.hud.ShowAddHealth(playerNr, health);
            healthbarOn = true;
            healthbarTime = 50;
            avatar.StartHealthbar(health, false, true);

        } else {
            game.hud.ShowHealth(playerNr, health);
        }
    }

    /// <summary>
    /// Ducking is judged from the legs animation: a requested or playing duckturn, or a playing
    /// duck in cover.
    /// </summary>
    public bool IsDucking() {
        if (animNew == "duckturn" || animCurrent == "duckturn" || animCurrent == "duckincover" || animCurrent == "duckincoverinstant") {
            return true;
        }
        return false;
    }

    public bool IsReviving() {
        if (gameStatus == "revive") {
            return true;
        }
        return false;
    }


	/// <summary>
	/// Chooses the legs animation (and for several states the top one) from the state. Dashes and
	/// cover return early with their fixed poses. On the ground it picks turn, run or stand; in the
	/// air it picks jump, midair or fall. A pending facing change is applied only after
	/// avoidFlickerDir allows it.
	/// </summary>
	public void AnimPlayer() {

        if (gameStatus == "dash") {
            if (animNew != "dash") {
            	animNew = "dash";
                topAnimNew = "dash";
            }
			return;

        } else if (gameStatus == "dashdown") {
            if (animNew != "dashdown") {
                animNew = "dashdown";
                topAnimNew = "dashdown";
            }
			return;

        } else if (gameStatus == "dashground") {
            if (animNew != "dashground" && animNew != "duckturn") {
                animNew = "dashground";
                topAnimNew = "dashground";
            }
			return;

        } else if (gameStatus == "dashdiag") {
            if (animNew != "dashdiag") {
            	animNew = "dashdiag";
                topAnimNew = "dashdiag";
            }
			return;

        } else if (hideVal == 1 || hideVal == 2) {
            if (!IsDucking()) {
                animNew = "duck";
                if (topAnimCurrent != reloadAnim && topAnimCurrent != coverduckReloadAnim) {
                    topAnimNew = "ducktocover";
                }
                lastLegsAnim = "duck";
            }
			return;

        } else if (hideVal == 3) { //cover      
            if (!duck) { // If you're ducking on the ground, no cover anim is possible.            
                if (animCurrent != "ducktostandincover") {
                    animNew = "cover"; 
                }
                if(animCurrent == "duckincover" || animCurrent == "duckincoverinstant") {
                    animNew = "ducktostandincover";
                    return; 
                }
                if (animCurrent != "cover") {
                    avatar.SetSortingLayer("Enemies2");
                    game.checkCoverLocZ(playerNr);
                }
            } else {                
                if (animCurrent == "duckturn" || animCurrent == "slide" || animCurrent == "instaslide") {
                    animNew = "duckincoverinstant";
                } else if(animCurrent != "duckincoverinstant") {
                    animNew = "duckincover";
                }
                
                if (animCurrent != "duckincover" || animCurrent != "duckincoverinstant") {
                    avatar.SetSortingLayer("Enemies2");
                    game.checkCoverLocZ(playerNr);
                }
                
                if (topAnimCurrent != reloadAnim && topAnimCurrent != coverduckReloadAnim) {
                    topAnimNew = coverVer;
                }
                lastLegsAnim = animNew;
            }
			return;

        } else if (duck) {
            if (!IsDucking()) {
                animNew = "duck";
			} else if (goShoot) {
                if (animCurrent == "duckincover" || animCurrent == "duckincoverinstant") {
                    animNew = "duckturn";
                }
            }
			return;
        }

        if (status == "ground") {

            if (goX > 0) {
                newPlayerDir = 1;
                // Pressing against the current motion while still facing the old way sets
                // avoidFlickerDir to -1.
                if (speedX >= 0 && playerDir == -1) {
                    avoidFlickerDir = -1;
                }
            } else if (goX < 0) {
                newPlayerDir = -1;
                if (speedX <= 0 && playerDir == 1) {
                    avoidFlickerDir = -1;
                }
            }

            // Moving toward input while facing away plays the turn. Otherwise it runs, unless the
            // slide-to-run transition is still playing.
            if (Mathf.Abs(speedX) > 0) {                
                if ((speedX > 0 && goX >= 0) || (speedX < 0 && goX <= 0)) {
                    if ((speedX > 0 && playerDir < 0) || (speedX < 0 && playerDir > 0)) {
                        animNew = "turn";
                        bigLand = 0;
                    } else {
                        if (animCurrent != "slidetorun") {
                            animNew = "run";
                        }
                    }
                }
            } else {
                
                // Stopped: it goes back to stand unless a shot, throw, crouch or stand-up
                // transition is playing. A crouch outside cover turns into ducktostand, or
                // coverducktostand after duck cover.
                if (animNew != "stand" && animNew != shootAnim && animCurrent != shootAnim && animNew != throwAnim && animCurrent != throwAnim && animNew != "duckturn") {
                    if (animCurrent == "cover") {
                        animNew = "stand";
                        return;
                    } else {
                    	if (animCurrent != "ducktostand" && animCurrent != "coverducktostand") {
                        	animNew = "stand";
                        }
                    }
                }
                if (animNew == "stand" && animCurrent == "dash") {
                    animNew = "dash";
                }
                if (animNew == "duckturn" && hideVal == 0) {
                    animNew = "ducktostand";
                    if (topAnimCurrent == "coverduck") {
                        animNew = "coverducktostand";
                    }
                }
            }

        } else if (status == "air") {

            if (goX > 0) {
                newPlayerDir = 1;
            } else if (goX < 0) {
                newPlayerDir = -1;
            }

            // Rising faster than 3 px per frame shows jump, slower shows midair.
            if (speedY < 0) {
                animNew = "jump";
                if (speedY > -3) {
                    animNew = "midair";
                }

            } else {
                animFallTime++;
                if (animCurrent != "fall") {
                    animNew = "midair";
                }
                // Falling: midair at first and fall from frame 26. Walking off a ledge keeps the
                // run animation for up to 19 frames, switching to fall after frame 18 once the
                // current frame ends.
                if (animFallTime == 26) {
                    animNew = "fall";
                }
                if (animCurrent == "run" && animFallTime < 20) {
                    if (animCurrent != "fall") {
                        animNew = "run";
                    }

                    if (animFallTime > 18 && animFrameTime >= animFrameMax) {
                        animNew = "fall";
                    }
                }
            }
        }

        if (avoidFlickerDir > 0) {
            avoidFlickerDir--;
            return;
        }
		if (newPlayerDir != playerDir) {
			SetPlayerDir(newPlayerDir);
		}
		PlayFootSteps();
    }


	/// <summary>
	/// Forced jump used from outside: upward speed forceY - 2 with 4 thrust frames and a 6 px per
	/// frame push forward. It is ignored while already rising.
	/// </summary>
	public void forceJump() {
		if (speedY >= 0) {
			jumpRelease =false;
			status = "air";
			speedY = forceY - 2;
			jumpTime = 4;
			animNew = "jump";
			edgeJump = 1000;
			speedX = 6 * playerDir;
		}
	}

	public void AddPoint (int inVal, int inX, int inY, int inVerX = 0, int inVerY = 0) {
		
	}

	/// <summary>
	/// Sets facing. When the facing changes outside type-3 cover, the top shows the turn frame for
	/// 5 frames. Turning clears waitDuck at a duck cover, and marks an empty melee weapon for
	/// dropping. A turn during a shot at duck cover ends the shot in the coverduck pose.
	/// </summary>
	public void SetPlayerDir(int inDir, bool inForce = false) {
        int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);

        if (playerDir != inDir) {
            if (hideVal != 3) {
                turnframe = 5;
                avatar.SetTopFrame(1);
                shootPosX = shootPosY = 0;
            }
        }

        if (waitDuck > 0 && playerDir != inDir) {
            // At a duck cover, turning while standing up to shoot stops the player and lets them
            // duck again.
            if (res != null && res[2] < 3) {
                speedX = 0;
                waitDuck = 0;
            }
        }

        playerDir = inDir;
        avatar.SetPlayerDir(playerDir);
        avoidFlickerDir = -1;
        newPlayerDir = inDir;
        if (inForce) {
            SetPlayerPos(locX, locY, inDir);
        }

        if (lastMeleeHit > 0) {
            lastMeleeHit = 0;
            reloading = 1001;
        }

        if (topAnimCurrent == shootAnim) {
            if (res != null) {
                if (res[2] < 3) {
                    shootTime = 0;
                    weaponFireTime = 0;
                    topAnimCurrent = "change";
                    topAnimNew = "coverduck";

                    UpdateTopAnim();
                }
            }
        }
    }

    /// <summary>
    /// Advances the legs animation one frame. On a new name it loads the tables and starts before
    /// frame 0, so the first tick shows frame 0. Each frame holds until animFrameTime exceeds its
    /// hold value. Example: a hold of 3 shows the frame for 4 ticks.
    /// </summary>
    private void UpdateLegsAnim() {

	    bool switchToRun = false;

        if (animNew == "turn" && animCurrent == "duck") {
            return;
        }

        if(animCurrent == "land" && animNew == "run") {
            animNew = "run";
        }

        // A big landing replaces run and stand with "land" until bigLand runs out, and dust comes
        // off the feet every 5 frames while running.
        if(bigLand > 0) {
            bigLand--;
            if(animNew == "run" && bigLand > 8 && (bigLand % 5) == 1) {
                game.AddSlideEffect((int)locX, (int)locY, playerDir);
            }
            if(animNew == "run" || animNew == "stand") {
                animNew = "land";
            } else if(animNew == shootAnim) {
                bigLand = 0;
            }
        }


        // Leaving "cover" moves the sprite back to the player's own sorting layer, which cover had
        // switched to Enemies2.
        if (animCurrent != animNew) {
        	if (animCurrent == "cover") {
	            avatar.SetSortingLayer("Player");
	            avatar.SetLayerNr(playerNr * 4);
	        }
            if (animNew == "duck") {
				snd.PlayAudioNoDuck("Duck");
            }
            if (animNew == "cover") {
				snd.PlayAudioNoDuck("Cover");
            }

        	// Starting a run from a forced change syncs the top to the legs on the first frame.
        	if (animCurrent == "change" && animNew == "run") {
        		switchToRun = true;
        	}
        	
            animCurrent = animNew;

            if (legsDict.ContainsKey(animNew)) {
				animArray = legsDict[animNew];
                posArray = posDict[animNew];
                animLength = animArray.Length / 2;
            } else {
            	Debug.LogWarning("NEW LEGS ANIM DOESN'T EXIST: " + animNew);
            }

            animFrameNr = -1;
            animFrameMax = 0;
            animFrameTime = 0;
            
        }
        animFrameTime++;

        if (animFrameTime > animFrameMax && animFrameMax < 999) {
            animFrameNr++;

            if (animFrameNr >= animLength) {
                animFrameNr = 0;
            }
            animTileNr = animArray[animFrameNr * 2];
            animFrameMax = animArray[animFrameNr * 2 + 1];
            animFrameTime = 0;

            animPosX = posArray[animFrameNr * 2];
            animPosY = posArray[animFrameNr * 2 + 1];

            // Control codes in a table: 900 goes to stand, 901 to duckturn (moving a ducktocover
            // top to coverduck), 902 to run and ends the landing. The state switches and returns
            // without drawing.
            if (animTileNr == 900) {
                animCurrent = "change";
                animNew = "stand";
                return;
            } else if (animTileNr == 901) {
                animCurrent = "change";
                animNew = "duckturn";
                if (topAnimCurrent == "ducktocover") {
                    topAnimNew = "coverduck";
                    lastLegsAnim = "duckturn";
                }
                return;
            } else if (animTileNr == 902) {
                bigLand = 0;
                animCurrent = "change";
                animNew = "run";
                if(topAnimCurrent == "land") {
                    topAnimCurrent = "change";
                    topAnimNew = "run";
                }
                return;
            }



            if (animCurrent == "duckturn" && animFrameNr == 0) {
                animFrameMax = 100 + (int)UnityEngine.Random.value * 200;
            }
		    if (switchToRun) {
		        SyncTopWithLegs(true);
		        if(useShootPos) {
		            useShootPos = false;
		            shootPosX = 0;
		            shootPosY = 0;
		        }
		    }

            if (avatar != null) {
                avatar.SetLegsFrame(animTileNr);
            }
        }
    }

    /// <summary>
    /// Makes the top follow a legs change unless a reload, shot or throw is holding it. The cover
    /// legs use the weapon's cover top pose, and any other legs name is copied to the top.
    /// </summary>
    private void AnimateTop() {
        if (topAnimCurrent == reloadAnim || (topAnimCurrent == coverReloadAnim && speedX == 0) || topAnimCurrent == coverduckReloadAnim) {
            return;
        }
        if (topAnimCurrent == shootAnim && animNew == "stand") {
            return;
        }
        if (topAnimCurrent == throwAnim && animNew == "stand") {            
            return;
        }
    
        // Reacts only once per legs change; lastLegsAnim records which change was handled.
        if (animNew != lastLegsAnim) {
            if (animNew == "ducktostandincover") {
                topAnimNew = "coverturn";
                lastLegsAnim = animNew;
                return;
            } else if (topAnimNew == "coverturn" && animCurrent == "cover" && speedX == 0) {
                return;
            } else if (topAnimNew == "coverduck" && animNew == "duckturn") {
                return;
            }

            lastLegsAnim = animNew;

            if (topAnimCurrent == "prepareswing") {
                if (animNew == "stand" || animNew == "run") {
                    return;
                }
            }

            if (topAnimNew == shootAnim) {
                if (animNew == "cover") {
                    topAnimNew = coverVer;
                }
            } else if (topAnimNew == throwAnim) {
                if (animNew == "cover") {
                    topAnimNew = coverVer;
                }
            } else {
                if (animNew == "cover") {
                    topAnimNew = coverVer;
                } else {
                    topAnimNew = animNew;
                }
            }
        }
    }

    /// <summary>
    /// Advances the top animation: follows the legs through AnimateTop, loads tables and shoot
    /// offsets on a change, steps frames and handles control codes 900 to 915, and draws the frame
    /// unless a turn frame is showing.
    /// </summary>
    private void UpdateTopAnim() {
        AnimateTop();

        if (topAnimCurrent != topAnimNew) {

            // After the last melee hit, the second top change marks the weapon for dropping
            // (reloading 1001) and is skipped this frame; DoPlay then counts 1001 down to 1000 and
            // drops it.
            if (lastMeleeHit > 0) {
                lastMeleeHit++;
                if (lastMeleeHit == 3) {
                    reloading = 1001;
                    return;
                }
            }

            // Standing up from duck cover into a run shows the turn frame for 5 frames.
            if (topAnimCurrent == "coverduck" && topAnimNew == "run") {
                turnframe = 5;
            }
            topAnimCurrent = topAnimNew;

            // Shooting animations read per-frame aim offsets. Leaving one clears them.
            if(topAnimNew == shootAnim) {
                shootPosArray = shootPosDict[shootAnim];
                useShootPos = true;
            } else if(useShootPos) {
                useShootPos = false;
                shootPosX = 0;
                shootPosY = 0;
            }

            if (topDict.ContainsKey(topAnimNew)) {
                topAnimArray = topDict[topAnimNew];
                topAnimLength = topAnimArray.Length / 2;
            } else {
            	Debug.LogWarning("NEW TOP ANIM DOESN'T EXIST: " + topAnimNew);
            }

            topAnimFrameNr = -1;
            topAnimFrameMax = 0;
            topAnimFrameTime = 0;

            if (topAnimNew == "run") {
                SyncTopWithLegs();
            }
        }

        topAnimFrameTime++;

        if (topAnimFrameTime > topAnimFrameMax && topAnimFrameMax < 999) {

            NextTopAnimFrame();

            if(useShootPos) {
                shootPosX = shootPosArray[topAnimFrameNr * 2];
                shootPosY = shootPosArray[topAnimFrameNr * 2 + 1];
            }
            
            // Top control codes. 900 ends in stand, or coverduck at a duck cover, and 901 goes to
            // duckturn. 902, 913 and 914 switch to stand, coverduck or coverturn and only go on
            // when the legs are running so the top can sync. 915 goes to stand.
            if (topAnimTileNr == 900) {
                topAnimCurrent = "change";
                topAnimNew = "stand";
                CheckHiding(jumpDuckKey, true);
                if (hideVal == 1 || hideVal == 2) {
                    topAnimNew = "coverduck";
                }
                return;
            } else if (topAnimTileNr == 901) {
                topAnimCurrent = "change";
                topAnimNew = "duckturn";
                return;
            } else

            if (topAnimTileNr == 902) {
                topAnimCurrent = "change";
                topAnimNew = "stand";
                if (!(topAnimNew == "stand" && animCurrent == "run")) {
                    return;
                }

            } else if (topAnimTileNr == 912) {
                if (speedX == 0) {
                    shootTime = 0;
                    CheckHiding(jumpDuckKey, true);
                    if (hideVal > 0) {
                        topAnimCurrent = "change";
                        if (hideVal == 3) {
                            topAnimNew = "stand";
                        } else {
                            topAnimNew = "coverduck";
                        }
                        useShootPos = false;
                        shootPosX = 0;
                        shootPosY = 0;
                        return;
                    }
                }
                NextTopAnimFrame();

            } else if (topAnimTileNr == 913) {
                topAnimCurrent = "change";
                if (hideVal == 0) {
                    topAnimNew = "stand";
                } else {
                    topAnimNew = "coverduck";
                }
                if (!(topAnimNew == "stand" && animCurrent == "run")) {
                    return;
                }

            } else if (topAnimTileNr == 914) {
                topAnimCurrent = "change";
                if (speedX == 0) {
                    topAnimNew = "coverturn";
                } else {
                    topAnimNew = "stand";
                }
                if (!(topAnimNew == "stand" && animCurrent == "run")) {
                    return;
                }

            } else if (topAnimTileNr == 915) {
                topAnimCurrent = "change";
                topAnimNew = "stand";
                return;

            }

            if (topAnimCurrent == "duckturn" && topAnimFrameNr == 0) {
                topAnimFrameMax = 100 + (int)UnityEngine.Random.value * 200;
            }
            // A standing or stand-bound top over running legs is replaced by the synced run top.
            if ((topAnimCurrent == "stand" && animCurrent == "run" || (topAnimNew == "stand" && animCurrent == "run"))) { 
                SyncTopWithLegs();
            }
            if (topAnimCurrent != "change" && avatar != null) {

                // During a turn, a stand or run top keeps showing the turn frame.
                if (turnframe > 0) {
                    if (topAnimCurrent == "stand" || topAnimCurrent == "run") {
                        avatar.SetTopFrame(1);
                        return;
                    }
                }
                
                avatar.SetTopFrame(topAnimTileNr);
            }
        }
    }

    
    /// <summary>
    /// Copies the legs frame position into the "run" top so both halves step together. The very
    /// first tick of a fresh run is skipped unless forced.
    /// </summary>
    private void SyncTopWithLegs(bool inForce = false) {
    	if (animFrameNr == 0 && animFrameTime == 0 && animCurrent == "run" && !inForce) {
    		return;
    	}

        topAnimNew = "run";
        topAnimCurrent = "run";

        topAnimArray = topDict[topAnimNew];
        topAnimFrameNr = animFrameNr;
        topAnimLength = animLength;
        topAnimFrameMax = animFrameMax;
        topAnimFrameTime = animFrameTime;
        topAnimTileNr = topAnimArray[topAnimFrameNr * 2];

        shootPosArray = shootPosDict[shootAnim];
    }

    /// <summary>
    /// Steps the top to the next frame, wrapping to 0, and loads its sprite and hold length.
    /// </summary>
    private void NextTopAnimFrame() {
        topAnimFrameNr++;
        if (topAnimFrameNr >= topAnimLength) {
            topAnimFrameNr = 0;
        }
        topAnimTileNr = topAnimArray[topAnimFrameNr * 2];
        topAnimFrameMax = topAnimArray[topAnimFrameNr * 2 + 1];
        topAnimFrameTime = 0;
    } 

    public int GetChildIndex() {

        Debug.LogWarning("Player GetChildIndex IS NOT DONE!!");
        return 1;
    }

    /// <summary>
    /// Pipe-separated snapshot "x|y|speedX|speedY|tile|dir". The speeds go through integer
    /// division, so 1.57 is sent as 1.
    /// </summary>
    public string GetSend() {
        return (int)locX + "|" + (int)locY + "|" + (int)(speedX * 100) / 100 +  "|" + (int)(speedY * 100) / 100 +  "|" + animTileNr +  "|" + playerDir;
    }

    /// <summary>
    /// Eases the horizontal camera offset toward camDiff * myRes on the facing side and returns it.
    /// Speed builds by diffSpeed per frame and is capped by a step of a tenth of the remaining
    /// distance, at most baseDiff. Example with myRes 1: from 0 toward 40 the speed goes 0.1, 0.2,
    /// ... up to 1 px per frame.
    /// </summary>
    public int CameraDir() {

        float times = 0;
        int baseDiff = myRes;
        float diffSpeed = 0.1f * myRes;

        int playerDiff = 40;
        if (hideVal != 0) {
            playerDiff = 100;
            baseDiff = 2 * myRes;
            diffSpeed = 0.15f * myRes;
        }
        
        if (lockCamDiffX > 0) {
            playerDiff = lockCamDiffX;
        }

        // Stopping after a wider look-ahead keeps it and eases faster; moving snaps the target
        // back.
        if (camDiff > playerDiff) {
            if (Mathf.Abs(speedX) > 0) {
        		camDiff = playerDiff;
            } else {
                baseDiff = 2 * myRes;
                diffSpeed = 0.15f * myRes;
            }
        } else {
        	camDiff = playerDiff;
        }

        if (playerDir == 1) {
            // Within 2 px past the target the camera holds still.
            if (camX < camDiff * myRes) {
                camSpeedX += diffSpeed;
                times = LimitSmooth(baseDiff, camX, camDiff * myRes, 10) - camX;
                if (camSpeedX > times) {
                    camSpeedX = times;
                }
                camX += camSpeedX;
            } else {
                if (camX - 2 > camDiff * myRes) {
                    camSpeedX -= diffSpeed;
                    times = LimitSmooth(baseDiff, camX, camDiff * myRes, 10) - camX;
                    if (camSpeedX < times) {
                        camSpeedX = times;
                    }
                    camX += camSpeedX;
                }
            }

        } else if (playerDir == -1) {
            if (camX > -camDiff * myRes) {
                camSpeedX -= diffSpeed;
                times = LimitSmooth(baseDiff, camX, -camDiff * myRes, 10) - camX;
                if (camSpeedX < times) {
                    camSpeedX = times;
                }
                camX += camSpeedX;
            } else {
                if (camX + 2 < -camDiff * myRes) {
                    camSpeedX += diffSpeed;
                    times = LimitSmooth(baseDiff, camX, -camDiff * myRes, 10) - camX;
                    if (camSpeedX > times) {
                        camSpeedX = times;
                    }
                    camX += camSpeedX;
                }
            }
        }
        return (int)camX;
    }

	/// <summary>
	/// Camera x for this player: the avatar's offset from the centre in screen units plus the
	/// look-ahead, which can be flipped or zeroed with usePlayerDir.
	/// </summary>
	public float GetToCamX(int inCenterX, int usePlayerDir = 1) {
		return (avatar.playerPos.x - inCenterX) * myRes + CameraDir() * usePlayerDir;
	}

    /// <summary>
    /// Requests a shot for DoAttack. It is refused while throwing, outside play, slide and cover
    /// slide, at a wall, when a semi-automatic weapon has not been released, and during the shot
    /// interval, which sets kickOnly when no fire is held.
    /// </summary>
    public void Shoot(int inDuck = 0) {
        if (throwing > 0) {
            return;
        }
        if (gameStatus != PLAY && gameStatus != "slide" && gameStatus != "coverslide") {
            return;
        }
        if (topAnimNew == "wallstand") {
            return;
        }

        if(!weaponAutomatic && !weaponManualShot) 
        {
            return;
        }

        if (playerShootTime > 0) {
            if (weaponFireTime == 0) {
                kickOnly = true;
            }
            return;
        }

        playerShootTime = weaponShootTime;
        goShoot = true;
        if (topAnimCurrent == "coverduck") {
            shootFromCover = true;
        } else {
            shootFromCover = false;
        }
        // The first shot of a press starts the weapon's minimum hold on the game's hold timer for
        // this player.
        if (!weaponHold && weaponMinHold > 0) {
            weaponHold = true;
            if (playerNr == 1) {
                game.shootHold = weaponMinHold;
            } else {
                game.shootHoldB = weaponMinHold;
            }
        }
        return;
    }

    public void SetTopAnim(string inVer) {
		topAnimCurrent = "change";
    	topAnimNew = inVer;
    	UpdateTopAnim();
    }

    /// <summary>
    /// Requests a throw for DoThrow. It needs ammo, no throw pose, a cooldown of 4 frames or less,
    /// play or slide, no shot interval unless a remote is out, and a fresh press.
    /// </summary>
    public bool Throw() {
        if (throwAmmo == 0) {
            return false;
        }

        if (throwing > 0) {
            return false;
        }

        if (throwCoolDownTime > 4) {
            return false;
        }

        if (gameStatus != PLAY && gameStatus != "slide") {
            return false;
        }

        if(playerShootTime > 0 && !holdRemote) {
            return false;
        }

        if(!throwManualShot) {
            return false;
        }

        goThrow = true;
        return true;
    }

    /// <summary>
    /// Replaces the throwable and clears any running cooldown. Player 1's touch buttons follow.
    /// </summary>
    public void SetThrowable(int inId, int inThrowAmmo, int inCoolDown = 0) {
        throwId = inId;
        throwAmmo = inThrowAmmo;

        ShowPickup();

        throwCoolDown = inCoolDown;
        throwCoolDownTime = 0;

        if(playerNr == 1) {
            main.touchButtons.SetThrowVersion(throwId);
            main.touchButtons.EndCoolDown();
        }
    }

    /// <summary>
    /// Equips a weapon. Ammo is min(inAmmo, inMaxAmmo), and fire timers reset only when the weapon
    /// id changes. The switch then sets the shooting, reload and cover animations and stand-up
    /// times per id. Melee ids also reset the strike streak when switching from a non-melee weapon.
    /// The reload animation plays at once, or the cover pose when in cover.
    /// </summary>
    public void SetWeapon(int inId, int inAmmo, int inShootTime, bool inAuto, int inDamage, int inWidth, int inMaxAmmo, bool inShowPickup = true) {

        bool sameWeapon = (weaponId == inId);
        weaponId = inId;
        weaponAmmo = inMaxAmmo;
        weaponShootTime = inShootTime;
        weaponDamage = inDamage;
        weaponWidth = inWidth;
        weaponAutomatic = inAuto;

        weaponShootDuckTime = 36;

        meleeWeapon = false;

        shakeValueY = game.gameValues.GetPlayerWeaponShake(inId);

        if(!sameWeapon) {
            weaponFireTime = 0;
            playerShootTime = 0;
            weaponReloadTime = 0;
        }

        weaponMinHold = 0;
        weaponHold = false;

        coverReloadAnim = null;
        coverduckReloadAnim = null;

        // Ammo starts at the maximum and is lowered to inAmmo when that is smaller.
        if (inAmmo < weaponAmmo) {
            weaponAmmo = inAmmo;
        }

        if(inShowPickup) {
            ShowPickup();
        }
        
        coverVer = "cover";

        switch (inId) {
            case 0:
                shootAnim = "shoot" + character;
                reloadAnim = "reload0";
                coverVer = "maincover";
            break;
            case 1:
                shootAnim = "shoot1";
                reloadAnim = "reload1";
                weaponShootDuckTime = 32;
                coverReloadAnim = "coverreload1";
                coverduckReloadAnim = "coverduckreload1";
            break;
            case 2:
            case 26:
                shootAnim = "shoot2";
                reloadAnim = "reload2";
                weaponShootDuckTime = 15;
                coverVer = "maincover";
                weaponMinHold = 8;
            break;
            case 3:
            case 5:
            case 27:
                shootAnim = "shoot2";
                reloadAnim = "reload3";
                weaponShootDuckTime = 15;
            break;
            case 4:
            case 14:
                shootAnim = "shoot2";
                reloadAnim = "reload4";
                weaponShootDuckTime = 15;
            break;
            case 6:
                shootAnim = "shoot1";
                reloadAnim = "reload1";
                weaponShootDuckTime = 32;
                coverReloadAnim = "coverreload1";
                coverduckReloadAnim = "coverduckreload1";
                coverVer = "maincover";
            break;
            case 7:
                shootAnim = "shoot3";
                reloadAnim = "reload5";
                weaponShootDuckTime = 16;
                coverReloadAnim = "coverreload5";
                coverduckReloadAnim = "coverduckreload5";
            break;
            case 8:
            	shootAnim = "shoot4";
                reloadAnim = "reload4";
                weaponShootDuckTime = 15;
                weaponMinHold = 30;
            break;
            case 9:
                shootAnim = "shoot9";
                reloadAnim = "reload1";
                weaponShootDuckTime = 32;
                coverReloadAnim = "coverreload1";
                coverduckReloadAnim = "coverduckreload1";
            break;
            case 13:
                shootAnim = "shoot11";
                reloadAnim = "reload3";
                weaponShootDuckTime = 15;
            break;
            case 15:
            case 25:
                shootAnim = "shoot1";
                reloadAnim = "reload15";
                weaponShootDuckTime = 32;
                coverReloadAnim = "coverreload15";
                coverduckReloadAnim = "coverduckreload1";
            break;
            case 16:
                shootAnim = "shoot12";
                reloadAnim = "reload12";
                weaponShootDuckTime = 32;
                coverReloadAnim = "coverreload1";
                coverduckReloadAnim = "coverduckreload1";
            break;
            case 17:
                shootAnim = "shoot9";
                reloadAnim = "reload1";
                weaponShootDuckTime = 15;
            break;
            case 18:
                shootAnim = "shoot18";
                reloadAnim = "reload2";
                weaponShootDuckTime = 15;
            break;
            case 19:
                shootAnim = "shoot11";
                reloadAnim = "reload0";
                weaponShootDuckTime = 15;
            break;
            case 21:
                shootAnim = "shoot21";
                reloadAnim = "reload21";
                weaponShootDuckTime = 15;
            break;
            case 10:
            case 11:
            case 12:
            case 20:
            case 22:
            case 23:
            case 24:
                // meleeWeapon was cleared above, so this reset of the streak always runs.
                if(!meleeWeapon) {
                    strikeBonus = 0;
                }
                shootAnim = "shoot10";
                reloadAnim = "reload10";
                weaponShootDuckTime = 16;
                meleeWeapon = true;
            	meleeAnim = shootAnim;

            	if (inId == 23 || inId == 24) {
            		shootAnim = "katana1";
            	}
            break;
        }
        if (animCurrent == "cover") {
            topAnimCurrent = "change";
            topAnimNew = coverVer;
        } else {
            topAnimNew = reloadAnim;
        }
    }

    /// <summary>
    /// Detonates the held remote item. It needs remoteItem to be set.
    /// </summary>
    public void TriggerRemote(bool inForce = false) {
    	remoteItem.TriggerRemote(inForce);
    }

    /// <summary>
    /// Ends a held remote: clears it, restores the HUD icon and spends the throwable.
    /// </summary>
    public void RemoveRemote(string inThrow) {
        if (!holdRemote) {
            return;
        }
        holdRemote = false;
        remoteItem = null;
        playerSign.RemoteStop();
        game.hud.DefaultThrowableGfx(playerNr, inThrow);
        RemoveThrowAmmo();
    }

    /// <summary>
    /// Shell sprite id by weapon: 4, 6, 2, 5, or 1 by default.
    /// </summary>
    public int GetShellId() {
        if(weaponId == 6) {
            return 4;
        } else if(weaponId == 9) {
            return 6;
        } else if(weaponId == 15 || weaponId == 25) {
            return 2;
        } else if(weaponId == 21) {
            return 5;
        } else {
            return 1;
        }
    }

    public void StartReloadAnim() {
        topAnimNew = reloadAnim;
    }

    /// <summary>
    /// Victory starts only when grounded in play, slide or kick.
    /// </summary>
    public void TryStartVictoryAnim() {
        if (status == "ground") {
            if (gameStatus == "play" || gameStatus == "slide" || gameStatus =="kick") {
                animNew = "stand";
                topAnimNew = "victory";
                gameStatus = "victory";
                time = 0;
            }
        }
    }

    public void ShowPickup() {
        avatar.SetPickupColor();
        hitInt = 4;
    }

    public void ShowPickupContinue() {
        game.hud.FlashContinue();
        hitInt = 4;
    }

    /// <summary>
    /// Moves fromVal a steps-th of the way toward toVal, with the step limited to ±maxVal, and
    /// snaps when within inExact. Example: from 0 to 40 in 10 steps with max 2 gives 2 (4 clamped).
    /// </summary>
    private float LimitSmooth(float maxVal, float fromVal, float toVal, float steps, float inExact = 0.2f) {
        fromVal += LimitVal((toVal - fromVal) / steps, -maxVal, maxVal);
        if (Mathf.Abs(fromVal - toVal) < inExact) {
            fromVal = toVal;
        }
        return fromVal;
    }

    /// <summary>
    /// True once a knocked-back body has touched ground. DoFall uses it to settle the body and to
    /// pick the lying animation.
    /// </summary>
    private bool hitGround = false;

    /// <summary>
    /// Electric effect. A new effect starts its particle timer at 10 so the first spark comes at
    /// once, a running one only gets a new length, and the tint applies only while alive.
    /// </summary>
    public void ApplyEffectBzz(int inLength = 30, int inVer = 0) {
        effectVersion = "bzz";
        bzzVer = inVer;
        if (effectLength == 0) {
            effectTime = 10;
        }
        if (health > 0) {
            gfx.SetBzzColor(avatar.legsRenderer, bzzVer);
            gfx.SetBzzColor(avatar.topRenderer, bzzVer);
        }
        effectLength = inLength;
        return;
    }

    /// <summary>
    /// Burning adds to the remaining time up to 180 frames, and replaces an electric effect.
    /// </summary>
    public void ApplyEffectFlame(int inLength = 60) {
        if(effectVersion == "bzz") {
            effectLength = 0;
        }
        effectLength = Mathf.Min(effectLength + inLength, 180);
        effectVersion = "flame";
        return;
    }

    /// <summary>
    /// Runs one frame of the body effect: flame particles every 8 frames, or sparks every 10 frames
    /// with the tint removed at the end, spread over 40% of the legs sprite size.
    /// </summary>
    private void DoHurtEffects() {
        effectTime++;
        effectLength--;
        if (effectVersion == "flame") {
            if (effectTime % 8 == 1) {
                Vector2 legsSize = avatar.legsRenderer.size;
                float rangeWidth = legsSize.x * 0.4f;
                float rangeHeight = legsSize.y * 0.4f;
                game.effects.AddEffect("flame", 3, (-rangeWidth / 2) + UnityEngine.Random.Range(0f, rangeWidth), -UnityEngine.Random.Range(0, rangeHeight), 0, 0, 1, avatar.playerLegs);
            }
        } else if (effectVersion == "bzz") {
            if (effectLength == 0) {
                avatar.SetNormalColor();
            }
            if (effectTime >= 10) {
                effectTime = 0;
                float rangeWidth = avatar.legsRenderer.size.x * 0.4f;
                float rangeHeight = avatar.legsRenderer.size.y * 0.4f;
                game.effects.AddEffect((bzzVer == 0) ? "bzz" : "greenBzz", 3, (-rangeWidth / 2) + UnityEngine.Random.Range(0f, rangeWidth), -UnityEngine.Random.Range(rangeHeight - (rangeHeight * 0.5f), rangeHeight * 2), 0, 0, 1, avatar.playerLegs);
            }
        }
        if (effectLength == 0) {
            effectTime = 0;
        }
    }

    /// <summary>
    /// Queues a voice line with a specific file. The file is stored after the other overload,
    /// because that one clears it.
    /// </summary>
    public bool StartVoiceDelayed(string inBundle, string inFile, int inDelay, bool inReplace = false, float inGenericLack = 10f, float inAnyLack = 0.5f) {
        if (!StartVoiceDelayed(inBundle, inDelay, inReplace, inGenericLack, inAnyLack)) {
            return false;
        }
        commentFile = inFile;
        return true;
    }

    /// <summary>
    /// Queues a voice line to play after inDelay frames through the countdown in DoPlay. An already
    /// queued line is kept unless inReplace.
    /// </summary>
    public bool StartVoiceDelayed(string inClip, int inDelay, bool inReplace = false, float inGenericLack = 10f, float inAnyLack = 0.5f) {
        if (commentTimer != 0) {
            if (!inReplace) {
                return false;
            }
        }
        commentTimer = inDelay;
        commentString = inClip;
        commentGenericLack = inGenericLack;
        commentAnyLack = inAnyLack;
        commentFile = null;
        return true;
    }

    public void ClearVoiceDelayed() {
        commentTimer = 0;
        commentString = "";
        commentFile = null;
        commentGenericLack = 0;
        commentAnyLack = 0;
    }

    /// <summary>
    /// Cancels the queued line only if it is the given clip.
    /// </summary>
    public bool ClearVoiceDelayedIfVoiceline(string inClip) {
        if (commentString == inClip) {
            ClearVoiceDelayed();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the dash for the current input. It refuses against a blocked side unless airborne with
    /// no input. Duck, or air without ground ahead, dashes down (or slides on ground when that
    /// fails); otherwise a grounded player or one with ground ahead dashes forward, and an airborne
    /// one dashes diagonally.
    /// </summary>
    private bool CheckDash(int inJump, int inDuck, bool inDash, int inX, int inLimitX) {
    	if(inLimitX == playerDir) {
			if(inX != 0 || status == "ground") {
	    		return false;
	    	}
    	}

    	bool ground = game.IsLocGround((int)locX + 14 * playerDir, (int)locY + 8, true);

		if(inDuck == 1 || (status != "ground" && ! ground)) { // DASH DOWN
			if(inX != playerDir || (inDuck == 1 && main.touchButtons.visible)) {
	            if (StartDashDown()) {
	                return true;
	            }
	            if (status == "ground") { // DASH GROUND
	                if (StartDash(inJump, true)) {
	                    return true;
	                }
	            }
	            return false;
	        }
		}

        if(status == "ground" || ground) {

            if (StartDash(inJump)) {
                return true;
            }
        } else {
            if(StartDashDiag(inJump)) {
	            return true;
	        }
        }
        
		return false;
    }

    /// <summary>
    /// Mamba's main gun burst is cut off when a dash starts.
    /// </summary>
    private void StopMambaMainGun() {
        if(character == Character.Mamba && weaponId == 0) {
            weaponFireTime = 0;
        }
    }

    /// <summary>
    /// Starts a dash straight down. From the ground, unless forced, it needs a pass-through
    /// platform (ground, not wall, not material 7) and dashes through it, landing no sooner than
    /// one tile lower.
    /// </summary>
    private bool StartDashDown(bool inForce = false) {
        dashDownMinY = -1;
        if(!inForce && status == "ground") {
            posX = LimitInt((int)(locX) / tileSize, 0, maxX);
            posY = LimitInt((int)(locY) / tileSize, 0, maxY);
            tilePos = posY * tileLengthX + posX;
            tileMat = levelMaterial[tilePos];

            if(game.IsLocGround((int)locX, (int)locY + 2, true) && !game.IsLocWall(locX, locY + 2, true) && tileMat != 7) {
                dashDownMinY = (int)locY + tileSize;
            } else {
                return false;
            }
        }

        gameStatus = "dashdown";
        time = 0;
        animNew = "dashdown";
        animCurrent = "change";
        topAnimCurrent = "change";
        dashRelease = false;
        jumpTime = 0;
        jumpRelease = true;
        snd.PlayLevelNoDuck(dashAirSound);

        game.effects.AddEffect("dashsmoke", 4, locX, locY - 20, 0, -0.5f, 1, null, "Player", 1000, -90);

        StopMambaMainGun();
        StopAutoFire();
        return true;
    }

    /// <summary>
    /// Starts the diagonal dash. It needs no cooldown, must be airborne or in knockback, and needs
    /// no wall 16 px ahead. Speed is zeroed because DoDashDiag drives the motion itself.
    /// </summary>
    private bool StartDashDiag(int inJump) {
        if(dashCoolDown > 0 || ((status == "ground" && gameStatus != "explosion" )|| game.IsLocWall(locX + 16 * playerDir, locY, true))) {
            return false;
        }
        gameStatus = "dashdiag";
        time = 0;
        animNew = "dashdiag";
        animCurrent = "change";
        topAnimCurrent = "change";
        dashRelease = false;
        jumpTime = 0;
        jumpRelease = true;
        snd.PlayLevelNoDuck(dashAirSound);

        game.effects.AddEffect("dashdiagsmoke", 4, locX, locY - 12, -playerDir * 0.4f, -0.4f, playerDir, null, "Player", 1000);
        speedX = 0f;
        speedY = 0f;

        StopMambaMainGun();
        StopAutoFire();
        return true;
    }

    /// <summary>
    /// Starts the forward dash. In the air it tries to land on a ledge top 64 px ahead, at the
    /// current tile row or one higher, if four columns of headroom are clear, by easing y over 14
    /// frames. It refuses when a wall or moving object blocks the first steps.
    /// </summary>
    private bool StartDash(int inJump, bool inSound = true, int inStartTime = 0) {
        if(dashCoolDown > 0) {
            return false;
        }
        if(dashToY) {
            dashToY = false;
        }

        if(status == "air" && game.IsLocGround((int)locX + 64 * playerDir, (int)locY - 1, false)) {
            int tempY = (Mathf.FloorToInt(locY / (1f * game.tileSize)) * game.tileSize);
            bool yes = true;
            for(int i = 0; i < 4; i++) {
                if(game.IsLocWall(locX + playerDir * i * 16, tempY - 1, true)) {
                    yes = false;
                }
            }
            

            if(yes && game.IsLocGround((int)locX + 64 * playerDir, tempY + 1, false) && !game.IsLocGround((int)locX + 64 * playerDir, tempY - 1, false) && game.GetMoveObjectType((int)locX + 64 * playerDir, tempY-1) == null) {
                dashToY = true;
                dashEaseY.Start(locY, tempY, 14, true);
            } else {
                tempY = (Mathf.FloorToInt(locY / (1f * game.tileSize) - 1) * game.tileSize);
                
                yes = true;
                for(int i = 0; i < 4; i++) {
                    if(game.IsLocWall(locX + playerDir * i * 16, tempY - 1, true)) {
                        yes = false;
                    }
                }

                if(yes && game.IsLocGround((int)locX + 64 * playerDir, tempY + 1, false) && !game.IsLocGround((int)locX + 64 * playerDir, tempY - 1, false) && game.GetMoveObjectType((int)locX + 64 * playerDir, tempY-1) == null) {
                    dashToY = true;
                    dashEaseY.Start(locY, tempY, 14, true);
                }
            }
        }
        

        // The two probes at 8 and 24 px ahead must be free of wall, and at 8 and 16 px of moving
        // objects.
        for(int i = 0; i < 2; i++) {
            if(game.IsLocWall(locX + (8 +  i * 16) * playerDir, locY - 8, true) || game.GetMoveObjectType(locX + (8 + i * 8) * playerDir, locY - 2) != null) {
                return false;
            }
        }


        // A dash out of cover restores the player's own sorting layer.
        if (animCurrent == "cover") {
            avatar.SetSortingLayer("Player");
            avatar.SetLayerNr(playerNr * 4);
        }
        gameStatus = "dash";
        time = inStartTime;
        animNew = "dash";
        topAnimNew = "dash";
        animCurrent = "change";
        topAnimCurrent = "change";
        dashJump = inJump;
        dashRelease = false;
        jumpTime = 0;
        jumpRelease = true;

        edgeJump = 0;

        if (inSound) {
            snd.PlayLevelNoDuck(status == "air" ? dashAirSound : dashSound);
            game.effects.AddEffect("dashsmoke", 4, locX, locY - 18, -playerDir * 0.4f, 0, -playerDir, null, "Player", 1000);
        }

        if(status == "ground") {
            game.effects.AddEffect("slide", 5, locX, locY, -playerDir, 0, playerDir);

            for(int i =0;  i < 6; i++) {
                game.flyingObjects.StartDebris(6, locX, locY - 2, -playerDir * UnityEngine.Random.Range(1.5f, 2.5f), -2f + UnityEngine.Random.value * 1.5f, 0);
            }
            game.flyingObjects.StartDebris(5, locX, locY - 2, -playerDir * UnityEngine.Random.Range(1.5f, 2.5f), -2f + UnityEngine.Random.value * 1.5f, 0);
        }

        StopMambaMainGun();
        StopAutoFire();
        return true;
    }

    /// <summary>
    /// Downward dash. It eases in over 3 frames to 8 px per frame. Death and water checks run along
    /// the way. Landing on ground below dashDownMinY, or on an object, starts the ground slam with
    /// damage, camera bounce and debris.
    /// </summary>
    private void DoDashDown(int inX, int inJump, int inDuck, bool inDash) {
        time++;
        float newSpeedY = 8;
        if(time < 3) {
            newSpeedY = game.EaseIn(time, 0, newSpeedY, 3);
        }

        speedX *= 0.85f;
        float tempX = locX;
        float tempY = locY;

        locX += speedX;
        locY += newSpeedY;

        posX = LimitInt((int)(locX) / tileSize, 0, maxX);
        posY = LimitInt((int)(locY) / tileSize, 0, maxY);
        tilePos = posY * tileLengthX + posX;
        tileMat = levelMaterial[tilePos];

        if (posY >= maxY) {
            if (locY > gfx.levelHeight + 60) {
                SetDeathFall();
                return;
            } 
        } else {
            if(game.IsFallMaterial(tileMat)) {
                SetDeathFall(0);
                return;
            } else if(game.IsScreamMaterial(tileMat)) {
                SetDeathFall(1);
                return;
            }
        }

        if(!inWater) {
            if(game.IsWaterMaterial(tileMat)) {
                SetInWater(true);
            }
        }

        bool slideDone = false;
        if(dashDownMinY == -1 || dashDownMinY < locY) {
            if (game.IsLocGround((int)locX, (int)locY, true)) {
                slideDone = true;
                // Snaps onto the tile top.
                locY = (int)(locY / tileSize) * tileSize;
            }
        }

        if(game.IsLocWall(locX, locY - 1, true)) {
            locX = tempX;
        }

        if(!slideDone) {
            float tempY0 = locY;
            game.CheckMoveObjects(tempX, tempY, locX, locY, this);

            if(locY != tempY0) {
                slideDone = true;
            }
        }

        if(slideDone) {
            PlayDashLandSound();
            gameStatus = "dashground";
            time = 0;
            animNew = "dashground";
            topAnimNew = "dashground";
            animCurrent = "change";
            topAnimCurrent = "change";
            status = "ground";

            game.BounceCam(2, 12);


            game.DoBeHurt(new Hurt.Melee("dash", locX, locY - 20, 1f, 0f, this));

            if(!inWater) {
                game.effects.AddEffect("slide", 5, locX, locY,  1.2f, 0, -1);
                game.effects.AddEffect("slide", 5, locX, locY, -1.2f, 0, 1);
                game.effects.AddEffect("slide", 5, locX, locY, -playerDir, 0, playerDir);

                for(int i =0; i < 8; i++) {
                    game.flyingObjects.StartDebris(6, locX, locY - 2, (playerDir * UnityEngine.Random.Range(0.5f, 2.5f)), -3f + UnityEngine.Random.value * 2.5f, 0);
                    game.flyingObjects.StartDebris(6, locX, locY - 2, (-playerDir * UnityEngine.Random.Range(0.5f, 2.5f)), -3f + UnityEngine.Random.value * 2.5f, 0);
                }

                game.flyingObjects.StartDebris(5, locX, locY - 2, (playerDir * UnityEngine.Random.Range(1.5f, 2.5f)), -2f + UnityEngine.Random.value * 1.5f, 0);
                game.flyingObjects.StartDebris(5, locX, locY - 2, (-playerDir * UnityEngine.Random.Range(1.5f, 2.5f)), -2f + UnityEngine.Random.value * 1.5f, 0);
            }

        }

        if (game.CheckHidePosition((int)locX, (int)locY, playerDir) != null) {
            topAnimNew = "coverduck";
        }
        
        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();
		avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
    }

    /// <summary>
    /// Slide after a downward dash. It sticks to ground, or to the object carrying the player, and
    /// after 22 frames hands over to play in a crouch; with no ground and no carrier it ends early.
    /// </summary>
    private void DoDashGround(int inX, int inJump, int inDuck, bool inDash) {
        time++;

        float tempX = locX;
        float tempY = locY;

        locY += gravity;
        if (game.IsLocGround((int)locX, (int)locY, false)) {
            locY = (int)(locY / tileSize) * tileSize;
        } else {
            float tempY0 = locY;
            game.CheckMoveObjects(tempX, tempY, locX, locY, this);

            if (locY == tempY0) {
                time = 31;
            }
        }

        if (time >= 22) {
            boost = 0;
            ContinueFromDash(1);
            duck = true;
        } else {
            posX = LimitInt((int)(locX) / tileSize, 0, maxX);
            posY = LimitInt((int)(locY) / tileSize, 0, maxY);
            tilePos = posY * tileLengthX + posX;
            tileMat = levelMaterial[tilePos];
            DoMovingGround();
        }

        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();
        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
    }

    /// <summary>
    /// Diagonal dash. Vertical speed is newSpeedX (1 to 5 on the first frames, then 6 + time / 10)
    /// and horizontal speed is newSpeedX * newSpeedY. Example: at time 10, 7 down and 4.9 forward.
    /// It lands into a slide, catches a ledge ahead into a ground dash, or ends after 30 frames.
    /// </summary>
    private void DoDashDiag(int inX, int inJump, int inDuck, bool inDash) {

        time++;

        float newSpeedX;
        float newSpeedY;

        if(time < 6 ) {
            newSpeedX = time;
            newSpeedY = 1 - time * 0.05f;
        } else {
            newSpeedX = 6f + time / 10f;
            newSpeedY = 0.7f;
        }

        tempX = locX;
        tempY = locY;
        locX += newSpeedX * newSpeedY * playerDir;
        locY += newSpeedX;

        float tempY5 = locY;

        game.CheckMoveObjects(tempX, tempY, locX, locY, this);

        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();

        posX = LimitInt((int)locX / tileSize, 0, maxX);
        posY = LimitInt((int)locY / tileSize, 0, maxY);
        tilePos = posY * tileLengthX + posX;
        tileMat = levelMaterial[tilePos];

        if (posY >= maxY) {
            if (locY > gfx.levelHeight + 60) {
                SetDeathFall();
                return;
            } 
        } else {
            if(game.IsFallMaterial(tileMat)) {
                SetDeathFall();
                return;
            } else if(game.IsScreamMaterial(tileMat)) {
                SetDeathFall(1);
                return;
            }
        }

        if(!inWater) {
            if(game.IsWaterMaterial(tileMat)) {
                dashCoolDown = 35;
                SetInWater(true);
            }
        }

        // Reversing input flips the dash during the first 10 frames and ends it after that (time
        // 100).
        if((inX == 1 && playerDir == -1) || (inX == -1 && playerDir == 1)) {
            if(time < 10) {
                SetPlayerDir(-playerDir);
            } else {
                time = 100;
            }
        }

        // Landing means an object moved the player or ground under the feet.
        bool slideDone = locY != tempY5 || game.IsLocGround((int)locX, (int)locY, true);

        int smallLocY = Mathf.RoundToInt(locY / tileSize)*tileSize;
        // During the first 12 frames, ground 48 px ahead at the nearest tile boundary with space
        // above it pulls the player onto that height for a chained air dash.
        if(!slideDone && time < 12 && game.IsLocGround((int)(locX + 48 * playerDir), smallLocY + 1, true) && !game.IsLocGround((int)(locX + 48 * playerDir), smallLocY - 1, false)) {
            locY = smallLocY;
            slideDone = true;

            useAirDash = true;
        }

        if(slideDone) {
            jumpOK = true;
            bool doMoreSlideEffects = false;
            if(locY == tempY5) {
                locY = (int)(locY / (1f * tileSize)) * tileSize;
                doMoreSlideEffects = true;
            }               

            speedX = newSpeedX * 0.6f * playerDir;

            gameStatus = "play";
			snd.PlayGameSound("DashSlide");

            if(useAirDash) {

                status = "ground";

                dashCoolDown = 0;
                StartDash(inJump, false, 3);
                return;
            }

            // Landing against a two-tile wall ends the dash, falling at half the speed.
            if(game.IsLocWall((int)locX + 16 * playerDir, (int)locY, true) && game.IsLocWall((int)locX + 16 * playerDir, (int)locY - 16, true)) {
                locX = tempX;
                ContinueFromDash(inDuck);
                speedX *= 0.5f;
                speedY = newSpeedX;
                return;
            }

            if(doMoreSlideEffects && !inWater) {
                game.effects.AddEffect("slide", 5, locX, locY,  1.2f, 0, -1);
                game.effects.AddEffect("slide", 5, locX, locY, -1.2f, 0, 1);
                game.effects.AddEffect("slide", 5, locX, locY, -playerDir, 0, playerDir);

                for(int i = 0; i < 8; i++) {
                    game.flyingObjects.StartDebris(6, locX, locY - 2, (playerDir * UnityEngine.Random.Range(0.5f, 2.5f)), -3f + UnityEngine.Random.value * 2.5f, 0);
                    game.flyingObjects.StartDebris(6, locX, locY - 2, (-playerDir * UnityEngine.Random.Range(0.5f, 2.5f)), -3f + UnityEngine.Random.value * 2.5f, 0);
                }

                game.flyingObjects.StartDebris(5, locX, locY - 2, (playerDir * UnityEngine.Random.Range(1.5f, 2.5f)), -2f + UnityEngine.Random.value * 1.5f, 0);
                game.flyingObjects.StartDebris(5, locX, locY - 2, (-playerDir * UnityEngine.Random.Range(1.5f, 2.5f)), -2f + UnityEngine.Random.value * 1.5f, 0);
            }

            // Camera bounce grows from frame 6 to full at frame 20.
            float ratio = game.LimitVal((time - 5) / 15f, 0.01f, 1);

            game.BounceCam(2 * ratio, 6 * ratio);
            game.DoBeHurt(new Hurt.Melee("dash", locX, locY - 20, 2f * playerDir, 0f, this));
            StartSlide(locX + (playerDir * 16), false, 32, true);
            avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
            dashCoolDown = 35;
            return;
        }

        if(game.IsLocWall(locX + 16 * playerDir, locY - newSpeedX, true)) {
            time = 100;
        }


        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        if(time > 30) {
            ContinueFromDash(inDuck);
            speedX *= 0.5f;
            speedY = newSpeedX;
        }
    }

    /// <summary>
    /// Forward dash. Speed is 1.25 per frame for 3 frames, then 6 until frame 10, then one less per
    /// frame, so frame 13 moves 3 px. It ends at frame 14 (13 with duck) or earlier on a wall,
    /// reversing input, a new jump, an object, or a shootable target in the dash path while
    /// shooting.
    /// </summary>
    private void DoDash(int inX, int inJump, int inDuck, bool inDash, int inLimitX = 0) {

        time++;

        float newSpeed = 6f;
        if(time < 4) {
            newSpeed = time * 1.25f;
        } else if (time > 10) {
            newSpeed -= (time - 10);
        }
        if(inLimitX == playerDir) {
            newSpeed = 0f;
        }

        locX += newSpeed * playerDir;

        tempX = locX;
        tempY = locY;
        game.CheckMoveObjects(tempX, tempY, locX, locY, this);
        locX = tempX;

        AnimPlayer();
        UpdateLegsAnim();
        UpdateTopAnim();

        // On the ground it leaves dust or water trails and becomes airborne off an edge, keeping a
        // short late-jump window (edgeJump at least 3).
        if(status == "ground") {
            bool downValid = game.IsLocGround((int)locX, (int)locY + 4, false) || game.GetMoveObjectType(locX, locY + 4f) != null;

            if (useAirDash && downValid) {
                useAirDash = false;
            }

            if (downValid || useAirDash ) {
                if (time % 3 == 1 && downValid) {
                    if(inWater) {
                        game.effects.AddEffect("watertrail" + UnityEngine.Random.Range(1,3), 3, locX - UnityEngine.Random.Range(1f, 6f) * playerDir, locY - UnityEngine.Random.Range(14f, 16f), 0f, 0f, playerDir, null, "Walls", -999);

                        if(time % 12 == 1) {
                            snd.PlayLevelGameSound("WaterMove" + UnityEngine.Random.Range(1, 7));
                        }

                    } else {
                        game.AddSlideEffect((int)locX, (int)locY, playerDir);
                    }
                }
            } else {
                if (edgeJump < 3) {
                    edgeJump = 3;
                }
                status = "air";
            }
        } else {
            edgeJump += 1;
        }

        bool slideDone = false;
        if(tempX != locX) {
            slideDone = true;
        }

        if(dashToY) {
            locY = dashEaseY.FrameEvent();

            if(game.IsLocWall(locX, locY - 1, true)) {
                slideDone = true;
            }
        }

        avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
        // An object ahead late in the dash sets time back to 4, so the dash keeps pushing.
        if(time >= 13 && game.GetMoveObjectType(locX + 16 * playerDir, locY - 4) != null) {
            time = 4;
        }
        if (!slideDone) {
            if ((playerNr == 1 && game.shootKey) || (playerNr == 2 && game.shootKeyB)) {
                if (game.CheckAimAtObject(playerDir, locX, locY, true) == 3) {
                    ReleaseShootKey();
                    time = 14;
                }
            }
            if (time >= 14 || (time >= 13 && inDuck == 1) || (!dashToY && game.IsLocWall(locX + 16 * playerDir, locY - 4, true)) || (time > 6 && inX != 0 && inX != playerDir) || (time > 3 && inJump != 0 && dashJump == 0) || game.GetMoveObjectType(locX, locY - 2) != null) {

                ContinueFromDash(inDuck, true);

                if(status == "ground" && game.IsLocGround((int)locX, (int)locY + 1, true)) {
                    game.effects.AddEffect("slide", 5, locX, locY,  playerDir, 0, -playerDir);

                    if(game.IsLocWall(locX, locY + 1, true)) {
                        for(int i = 0; i < 6 ; i++) {
                            game.flyingObjects.StartDebris(6, locX, locY - 1, playerDir * UnityEngine.Random.Range(1.5f, 2.5f), -2f + UnityEngine.Random.value * 1.5f, 0);
                        }
                        game.flyingObjects.StartDebris(5, locX, locY - 1, playerDir * UnityEngine.Random.Range(1.5f, 2.5f), -2f + UnityEngine.Random.value * 1.5f, 0);
                    }
                }
            }
        }

        if(time > 3) {
            dashJump = inJump;
        }
    }

    /// <summary>
    /// Ends any dash into play with zero speed and a 35-frame cooldown for ground and diagonal
    /// dashes. With inSlide and duck held on ground it becomes a fast slide; otherwise, grounded at
    /// a duck cover or with duck held, it ends crouched, taking the cover if there is one.
    /// </summary>
    private void ContinueFromDash(int inDuck, bool inSlide = false) {

        if(gameStatus == "dash" || gameStatus == "dashdiag") {
            dashCoolDown = 35;
        }
        if(inSlide) {
            if(inDuck == 1 && status == "ground") {
                speedX = 6 * playerDir;
                gameStatus = "play";
                time = 0;
                StartSlide(locX + (playerDir * 16), false, 16, true);

                UpdateLegsAnim();
                UpdateTopAnim();
                avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);

                return;
            }
        }

        useAirDash = false;
        
        time = 0;
        speedX = 0;
        speedY = 0;
        gameStatus = "play";
        jumpRelease = true;
        if(status == "ground") {
            int[] res = game.CheckHidePosition((int)locX, (int)locY, playerDir);
            bool doCover = res != null && res[2] != 3;
            if(inDuck == 1 || doCover) {
                if(doCover) {
                    hideVal = res[2];
                    game.PlayerSlideToCover(this, locX, locY);
                }
                
                animNew = "duckturn";
                lastLegsAnim = "duckturn";
                topAnimNew = "coverduck";

                UpdateLegsAnim();
                UpdateTopAnim();
                avatar.SetPlayerPos(locX, locY, (animPosX + shootPosX) * playerDir, animPosY + shootPosY);
            }
        }

    }

    public void ResetLastMeleeHit() {
        if (lastMeleeHit > 0) {
            lastMeleeHit = 0;
        }
    }

    /// <summary>
    /// Releases the avatar and sign and sets both to null.
    /// </summary>
    public void Kill() {

        if(avatar != null) {
            avatar.Kill();
            avatar = null;
        }

        if(playerSign != null) {
            playerSign.Kill();
            playerSign = null;
            playerSignOn = false;
        }

    }
}
