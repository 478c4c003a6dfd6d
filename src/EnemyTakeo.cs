/*
 * Runs a boss fight in three stages, stepped once per frame through FrameEvent. FrameEvent
 * dispatches on status, and DoPlay dispatches again on playStatus. In stage 1 the boss rides a
 * cauldron that swings on a chain between two ends of an arc, slashing nearby players and spraying
 * fireballs at each end. When the armor breaks, stage 2 begins: the cauldron and chain fall away,
 * and the boss jumps, runs and swings between four platforms. Below the regularEnd health
 * fraction, a paused cutscene dives it into the lava and swaps in melted frames and animations,
 * starting stage 3. Stage 3 adds melt attacks, long jumps, lava-bubble fireballs, fire traps and
 * an alarm. All movement shares the fields time, speedX/speedY, landX/landY, startY and easing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Boss enemy built on Enemy2. The inherited time counter is reset by each Start method and read as
/// a frame index by the matching Do method.
/// </summary>
public class EnemyTakeo:Enemy2{
	private FireTrap[] traps;
	/// <summary>
	/// Number of chain links. UpdateCauldron spreads them along the outer part of the line from the
	/// anchor to the cauldron.
	/// </summary>
	private const int chainLenght = 52;
	private SpriteObject swing;
	private SpriteObject holdingChain;
	private Sprite[] holdingChainFrames;
	private Sprite[] splashFrames;
	private Sprite[] meltedFrames;
	private Sprite[] flameFrames;
	/// <summary>
	/// The three arrays are indexed together by platform number. Entry i gives platform i's ground
	/// Y and its left and right X bounds. Platforms are matched by exact Y, so playerGroundY and
	/// landY must equal these values exactly.
	/// </summary>
	private int[] platformYArray = new int[]{352, 288, 352, 416};
	private int[] leftXArray = new int[]{7456, 7616, 7792, 7568};
	private int[] rightXArray = new int[]{7584, 7760, 7920, 7808};
	private SpriteObject[] chain;
	private SpriteObject cauldronTop;
	private SpriteObject cauldron;
	private Rect cauldronCollider;
	private Vector2 previousCauldronPos;
	/// <summary>
	/// Top end of the chain. It is also the horizontal centre used for the lava splash, the ascent
	/// and the camera after the meltdown.
	/// </summary>
	private const int anchorX = 7700;
	private const int anchorY = -400;
	/// <summary>
	/// Health fractions bounding stage 2. DoPlay rescales health between regularEnd and cauldronEnd
	/// to 0..1, and drops into stage 3 once health falls below regularEnd of startHealth.
	/// </summary>
	private const float cauldronEnd = 0.65f;
	private const float regularEnd = 0.35f;
	private int cauldronSwingTime;
	private int cauldronAttackTime;
	/// <summary>
	/// jumpCount counts consecutive jumps landing within jumpLength of jumpStackX. Once it exceeds
	/// 2, every jump lands with a hit.
	/// </summary>
	private int jumpCount;
	private float jumpStackX;
	private float jumpStackY;
	/// <summary>
	/// Frame count of a normal jump. The arc peaks at jumpHeight halfway through.
	/// </summary>
	private const int jumpSpeed = 40;
	private const int longJumpSpeed = 60;
	private const int jumpHeight = 40;
	private const int jumpLength = 48;
	/// <summary>
	/// Number of frames ahead that the player's speed is projected when measuring distX/distY. The
	/// same value is reused as a plain frame count in several animations and fades.
	/// </summary>
	private const int preMoveX = 30;
	private float distX;
	private float distY;
	private int platformNr;
	private int leftX;
	private int rightX;
	private float playerGroundY;
	private int fireBallTime;
	private int fireBallIndex;
	private int fireBallPlatformIndex;
	private FireBall[] fireBall;
	private int targetX;
	private int targetY;
	private bool rightSide = true;
	/// <summary>
	/// Starts negative so the cauldron jump in the intro has eight frames of wind-up before it
	/// moves.
	/// </summary>
	private int introJumpTime = -8;
	/// <summary>
	/// 1 while riding the cauldron, 2 on foot, 3 after the meltdown. Both the choice of target
	/// player and the choice of attack set depend on it.
	/// </summary>
	private int stage = 1;
	/// <summary>
	/// Index into moltenTalk. After the first step it cycles through 1..13 and never returns to 0.
	/// </summary>
	private int moltenTalkIndex;
	private int[] moltenTalk;
	private int talkNr;
	private float talkTime;
	private bool playerCommentPlayed = false;
	private bool hitLand=false;
	private float landY;
	private float landX;
	private int waitTime;
	private float startY;
	private float maxSpeed = 1.625f;
	private Easing easing;
	/// <summary>
	/// The last six fireball targets. StartFireBall rerolls any target already in this list.
	/// </summary>
	private List<Vector2Int> previousTargets = new List<Vector2Int>();
	/// <summary>
	/// Alternates between 1 and 2 so that consecutive attacks use different swings when both reach
	/// the player.
	/// </summary>
	private int hitVer = 1;
	private Rect hurtCollider;
	private float lastX;
	private float smoothCamX;
	private float smoothCamY;
	private Easing camEaseX;
	private Easing camEaseY;
	/// <summary>
	/// Cleared during the dive so DoDive can drive the camera itself. DoAscend sets it back.
	/// </summary>
	private bool doCam = true;
	private float motherFinishTalkTime;
	private int motherTalkIndex=1;
	/// <summary>
	/// Frame counter for the scripted stage-3 sequence: mother line and alarm, then trap 0, then
	/// trap 1, then a closing line.
	/// </summary>
	private int trapTime;
	private AudioSource alertSource;
	private Lava lava;
	/// <summary>
	/// Sets spawn and hurt parameters, registers sound clips and animations, and builds every
	/// sprite the fight needs. Several clip keys get enemyVersion appended, so lookups elsewhere
	/// must append it too.
	/// </summary>
	public EnemyTakeo(Main inMain) {
		SetEnemyVars(inMain, 7961, 416, "EnemyTakeo", null, false, 2, longJumpSpeed, 1f-cauldronEnd);
		SetHurtControl(128f);
		SetIntroMoveIn(-60, -60, 0, 0);
		extraIntroTime = 142;
		controlCam=true;
		SetTellEnemiesMyHealth(false);
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("StratocasterHit", "Audio/Weapons/GuitarHit");
		snd.AddLevelClip("AlarmIronWorks", "Audio/Effects/Environment/AlarmIronWorks");
		for(int i=1;i<=6;i++){
			snd.AddLevelClip("Comment" + i + enemyVersion,voiceAddress + "Comment" + i);
		}
		for(int i=1;i<=6;i++){
			snd.AddLevelClip("CommentRun" + i + enemyVersion,voiceAddress + "CommentRun" + i);
		}
		for(int i=1;i<=14;i++){
			snd.AddLevelClip("CommentMelt" + i,voiceAddress + "CommentMelt" + i);
		}
		for(int i=1;i<=3;i++){
			snd.AddLevelClip("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
		}
		for(int i=1;i<=3;i++){
			snd.AddLevelClip("Slap" + i + enemyVersion, voiceAddress + "Slap" + i);
		}
		for(int i=1;i<=6;i++){
			snd.AddLevelClip("Step" + i + enemyVersion, voiceAddress + "Step" + i);
		}
		for(int i=1;i<=4;i++){
			snd.AddLevelClip("Turn" + i + enemyVersion, voiceAddress + "Turn" + i);
		}
		for (int i=1; i<=6; i++){
			snd.AddLevelClip("LavaMother"+i,voiceAddress + "LavaMother"+i);
		}
		snd.AddLevelClip("ChainLock",voiceAddress+"ChainLock");
		snd.AddLevelClip("GuitarCrack",voiceAddress+"GuitarCrack");
		snd.AddLevelClip("Jump"+enemyVersion,voiceAddress+"Jump");
		snd.AddLevelClip("Land"+enemyVersion,voiceAddress+"Land");
		snd.AddLevelClip("LavaErupt",voiceAddress+"LavaErupt");
		snd.AddLevelClip("LavaFall",voiceAddress+"LavaFall");
		snd.AddLevelClip("LavaImpact",voiceAddress+"LavaImpact");
		snd.AddLevelClip("LavaMeltdown",voiceAddress+"LavaMeltdown");
		snd.AddLevelClip("MeltPotStart",voiceAddress+"MeltPotStart");
		snd.AddLevelClip("MeltPotSwoosh",voiceAddress+"MeltPotSwoosh");
		snd.AddLevelClip("Sticky",voiceAddress+"Sticky");
		// Restores from a level-persistent flag whether the special comment was already heard.
		playerCommentPlayed=os.levelPersistentFlags.Contains("TakeoSpecialComment");

		// Once the melt comments have been heard in this level, their order comes from
		// GetMixedIntArray; otherwise it comes from GetSortedIntArray.
		if(os.levelPersistentFlags.Contains("CommentMelt")){
			moltenTalk=snd.GetMixedIntArray(14);
		} else{
			moltenTalk=snd.GetSortedIntArray(14);
		}

		// emoPos holds emoticon offsets keyed by sprite frame index. DoDive clears it and refills
		// it for the melted frames.
		SetEmoticonVars(0, -50, 200);
		emoPos[ 0] = new Vector2(-3, -48);
		emoPos[ 1] = new Vector2( 5, -47);
		emoPos[ 2] = new Vector2( 6, -51);
		emoPos[ 3] = new Vector2(-3, -47);
		emoPos[ 4] = new Vector2(-4, -48);
		emoPos[ 5] = new Vector2( 0, -48);
		emoPos[ 6] = new Vector2( 4, -48);
		emoPos[ 7] = new Vector2( 3, -41);
		emoPos[ 8] = new Vector2( 3, -51);
		emoPos[ 9] = new Vector2( 3, -47);
		emoPos[10] = new Vector2(11, -48);
		emoPos[11] = new Vector2( 8, -43);
		emoPos[12] = new Vector2(11, -29);
		emoPos[13] = new Vector2( 2, -48);
		emoPos[14] = new Vector2( 2, -48);
		emoPos[15] = new Vector2( 2, -48);
		emoPos[16] = new Vector2( 2, -48);
		emoPos[24] = new Vector2( 5, -11);
		emoPos[25] = new Vector2( 1, -23);
		emoPos[26] = new Vector2(-5, -32);
		emoPos[27] = new Vector2(-1, -38);
		emoPos[28] = new Vector2( 4, -44);
		emoPos[29] = new Vector2( 4, -44);
		emoPos[30] = new Vector2( 4, -45);
		emoPos[31] = new Vector2(-1, -47);
		emoPos[35] = new Vector2(-9, -53);
		emoPos[36] = new Vector2( 1, -51);
		emoPos[37] = new Vector2( 1, -46);
		emoPos[38] = new Vector2( 4, -53);
		emoPos[39] = new Vector2( 0, -53);
		emoPos[40] = new Vector2(-4, -52);
		emoPos[41] = new Vector2(-6, -52);
		emoPos[42] = new Vector2(-9, -52);
		emoPos[43] = new Vector2(-6, -52);
		emoPos[44] = new Vector2(-10, -50);
		emoPos[45] = new Vector2(-6, -53);
		emoPos[46] = new Vector2(-9, -51);
		emoPos[47] = new Vector2(-7, -51);
		emoPos[48] = new Vector2(-1, -51);
		emoPos[49] = new Vector2(-3, -52);
		emoPos[71] = new Vector2(-1, -51);
		emoPos[72] = new Vector2( 2, -48);
		emoPos[73] = new Vector2(-1, -48);
		emoPos[74] = new Vector2(-1, -49);
		emoPos[75] = new Vector2( 1, -48);
		emoPos[76] = new Vector2( 0, -49);
		emoPos[77] = new Vector2( 1, -49);
		emoPos[78] = new Vector2( 0, -49);

		SetPlayerStartPos(7520, 352, 1);
		SetHiddenRect(new Rect(7264, 0, 64, 512));
		SetEntranceRect(new Rect(7314, 0, 1000, 330));
		// The boss stays in waitEntrance, hidden, until the base class moves it to the intro.
		status="waitEntrance";
		anims.Add("hiding",		new int[]{32,1000});
		anims.Add("intro",		new int[]{70,60,24,7,25,7,26,22,27,7,28,1000});
		anims.Add("intro2",		new int[]{29,preMoveX,preMoveX,102,31,1000});
		anims.Add("idle",		new int[]{13,10,14,10,15,10,16,10,15,10,14,10});
		anims.Add("attack1",	new int[]{14,17,0,17,1,8,2,21,4,8,0,1000});
		anims.Add("attack2",	new int[]{3,10,4,21,5,1000});
		anims.Add("jump",		new int[]{7,8,8,20,9,1000});
		anims.Add("jumpToCauldron", new int[]{7,8,8,35,36,25,37,10,38,7,39,7,40,6,47,9,48,5,49,15,71,5,40,1000});
		anims.Add("landFromCauldron",new int[]{37,20,9,1000});
		anims.Add("run",		new int[]{72,4,73,4,74,4,75,4,76,4,77,4});
		anims.Add("turn",		new int[]{78,1000});
		anims.Add("startLeft",	new int[]{42,1000});
		anims.Add("goLeft",		new int[]{43,1000});
		anims.Add("stopLeft",	new int[]{46,17,41,15,40,1000});
		anims.Add("attackLeft",	new int[]{44,8,45,18,46,17,43,1000});
		anims.Add("startRight",	new int[]{40,1000});
		anims.Add("goRight",	new int[]{47,1000});
		anims.Add("stopRight",	new int[]{71,17,41,15,42,1000});
		anims.Add("attackRight",new int[]{48,8,49,18,71,10,47,7,40,1000});
		anims.Add("land",		new int[]{7,1000});
		anims.Add("landattack",	new int[]{10,1000});
		anims.Add("landafterattack",new int[]{11,15,12,35,1,1000});
		anims.Add("playing",	new int[]{41,4,42,4,43,4});
		anims.Add("dive",		new int[]{35,20, 17, 8,  18,preMoveX, 19,11,  20, 9,  79,10,  80,10,  81,1000});
		anims.Add("ascend",		new int[]{ 0, 3,  1, 3,  2, 4, 3, 4, 4,1000});
		anims.Add("stand",		new int[]{ 5, 8,  6,15,  7,105, 8, 10, 9,10, 10,15, 11,13, 12,12, 13, 14, 14, 11, 15, 6, 16, 9, 17, 9, 18, 8,19, 1000});
		anims.Add("meltAttack1",new int[]{34, 7, 38,7, 39, 7, 40, 8, 41, 10, 42, 6, 16, 6, 17, 6, 18, 6, 19, 1000});
		anims.Add("meltAttack2",new int[]{34, 7, 35,7, 36, 7, 37, 8, 13, 10, 12, 12, 13, 14, 14, 11, 15, 6, 16, 6, 17, 6, 18, 6, 19, 1000});
		anims.Add("meltLandAttack",new int[]{13,10,12,12,13,14,14,11,15,6,16,6,17,6,18,6,19,1000});
		anims.Add("meltTurnAttack",new int[]{24, 10,25, 5, 16, 9, 17, 9, 18, 8, 19, 1000});
		anims.Add("dying",		new int[]{43,125, 44,10, 45,preMoveX, 46,10, 47,9, 48,1000});
		SetAnim("hiding",false);
		animate=true;
		SetDir(-1, false);
		// The sprite is always drawn yOffset above the logical feet position (x, y).
		enemy.SetPos(x,y-yOffset);

		easing = new Easing(0);

		hurtCollider = new Rect(0, 0, 20, 20);

		enemy.SetLayer("Walls");

		// Overlay for slash effects, parented to the enemy sprite, so SetPos and SetScaleX on it
		// are relative to the boss.
		swing = new SpriteObject(main,"TakeoSwing");
		swing.Start(x, y, 0, 0, 0, "Enemies1", 0, 0, 0, 4, false,1,1,480);
		swing.SetParent(enemy.sprite.transform, false);
		swing.SetSortingOrder(1);

		flameFrames=gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-4",new int[]{89,90,91,92,93,94,95,96,97,98,99,100,101,102,103,104,105,106,107,108,109,110,111});
		meltedFrames=gfx.GetLevelGfx("Enemies/"+enemyVersion+"2");
		splashFrames=gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-4",new int[]{45,46,47,48,49,50,51,52,53,54,55,56});
		holdingChainFrames=gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-4", new int[]{41,42,43,44});
		// The four frames are stepped through during the intro when the chain locks.
		holdingChain=new SpriteObject(main, "holdingChain", holdingChainFrames[0],8039,190,null,"Enemies1", -3, 1, 1, true);

		// The traps are only created here. They join the level at trapTime 300 and 390 in stage 3.
		traps=new FireTrap[2];
		traps[0]=new FireTrap(main, 7448, 321, 1, 0, 60, 120, 90);
		traps[1]=new FireTrap(main, 7915, 321, 1, 0, 60, 120, 90);

		// The cauldron bucket is a child of cauldronTop at offset (2, 27), so it follows the swing
		// until DoGetHurt reparents it to the level.
		cauldronTop = new SpriteObject(main, "cauldronLatch", frames[57], (int)x+20, (int)y, null, "Walls", -45, 1, 1, true);
		previousCauldronPos=new Vector2(cauldronTop.x, cauldronTop.y);
		cauldron = new SpriteObject(main, "cauldronBucket", frames[50], 2, 27, cauldronTop.GetTransform(), "Walls", -40, 1, 1, true);
		chain = new SpriteObject[chainLenght];
		for(int i=0; i<chainLenght; i++){
			// Even links use frame 59 at sorting order -30, and odd links use frame 58 at -20.
			// UpdateCauldron later adds an offset for angle bands.
			chain[i]=new SpriteObject(main, "chainlink", frames[50+(i%2==0?9:8)], 0, 0, null, "Walls", (i%2==0)?-30:-20, 1, 1, true);
		}

		cauldronCollider=new Rect(0, 0, 48, 80);

		// Fixed pool of ten fireballs, reused round-robin through fireBallIndex, so an eleventh
		// launch recycles the oldest.
		fireBall=new FireBall[10];
		for(int i=0; i<fireBall.Length; i++){
			fireBall[i]=new FireBall();
			fireBall[i].sprite=new SpriteObject(main, "fireball", frames[64], 0, 0, null, "Enemies1", 1, 1, 1, false);
		}

		SetHitSize(10, 10, 48, 70, true);
		// Places the cauldron at the start of its arc: loopTime 0 gives cos 0 = 1, so x = 7390 +
		// 608 = 7998 and y = 216.
		UpdateCauldron(0);

		camEaseX=new Easing(0);
		camEaseY=new Easing(0);

		// The lava is handed to the level object list. Kill only drops this reference.
		lava=new Lava(main, 7360, 458, 6);
		os.AddLevelObject(lava);
	}
	/// <summary>
	/// Extends the base intro with a timeline keyed on time while introStatus is startBountyMusic:
	/// sounds, debris and the chain-lock frames, plus a 70-frame jump onto the cauldron starting at
	/// 506.
	/// </summary>
	protected override void DoIntro(){
		base.DoIntro();
		if(status!="intro"){
			return;
		}
		// On the first frame of this phase, the boss is nudged 2 pixels and spun to face right,
		// and smoke and two debris pieces are thrown.
		if(introStatus=="startBountyMusic" && time==0){
			x+=2;
			SetPos(x, y);
			SetDir(1, false);
			os.effects.AddEffect("smoke1", 4, x, y-8, 0, 0, 1, null, "Effects", 0, 0, null, 0);
			os.flyingObjects.StartLargeDebris(new Sprite[]{frames[33], frames[32]}, x, y, -1, -3, 1, 1000, 15, 0, 0.4f).SetAnimation(0, false, false,true);
		}
		if(introStatus == "startBountyMusic"){
			switch(time){
			case 60:
				snd.PlayLevelGameSound("LavaImpact", x-os.GetPlayerCenterX());
				break;
			case 366:
				SetAnim("intro2", false);
				snd.PlayLevelGameSound("GuitarCrack", x-os.GetPlayerCenterX());
				os.flyingObjects.StartLargeDebris(new Sprite[]{frames[34]}, x+15, y-38, 0.5f, 0, 1, 0, 8, 0);
				break;
			case 416:
				snd.PlayLevelGameSound("LavaImpact", x-os.GetPlayerCenterX());
				break;
			case 506:
				// The landing seat sits at (+7, +35) from cauldronTop, the same offset used while
				// riding in DoCauldronMoving and DoStartPlay.
				landX=cauldronTop.x+7;
				landY=cauldronTop.y+35;
				if(x>landX){
					SetDir(-1, false);
				} else{
					SetDir(1, false);
				}
				SetAnim("jumpToCauldron", false);
				introJumpTime= -8;
				// Horizontal speed is distance over 70 frames, signed by the direction just set.
				// Vertical speed is linear, and easing adds the arc on top.
				speedX=(Mathf.Abs(x-landX)/70)*dir;
				speedY=(landY-y)/70;
				startY=y;
				easing.Start(0, 50, 35, false, false, true);
				// The camera eases by the same offset the boss travels, so the framing stays
				// constant during the jump.
				easeX.Start((int)os.camX, (int)(os.camX + (landX-x)), 70);
				easeY.Start((int)os.camY, (int)(os.camY + (landY-y)), 70);
				break;
			case 618:
				snd.PlayLevelGameSound("ChainLock", x-os.GetPlayerCenterX());
				holdingChain.SetSprite(holdingChainFrames[1]);
				swing.SetSprite(frames[22]);
				swing.SetPos(-9 ,-2);
				break;
			case 623:
				swing.SetSprite(null);
				swing.SetPos(0, 0);
				break;
			case 624:
				holdingChain.SetSprite(holdingChainFrames[2]);
				break;
			case 630:
				holdingChain.SetSprite(holdingChainFrames[3]);
				break;
			case 635:
				holdingChain.SetSprite(holdingChainFrames[2]);
				break;
			case 640:
				holdingChain.SetSprite(holdingChainFrames[3]);
				break;
			default:
				break;
			}
			// Runs from the frame after 506 until introJumpTime reaches 70. The first eight frames
			// only count up from -8.
			if(time>506 && introJumpTime<70){
				introJumpTime++;
				if(introJumpTime<0){
					return;
				}
				os.camX=easeX.FrameEvent();
				os.camY=easeY.FrameEvent();
				// Halfway through, the arc easing is restarted downward from 50 to 0 so the hop
				// peaks at the midpoint.
				if(introJumpTime==35){
					easing.Start(50, 0, 35, false, true, false);
				}
				x+=speedX;
				// Subtracting the easing lifts the boss, since larger y is lower. At introJumpTime
				// 35: y = startY + speedY*35 - 50.
				y=startY+speedY*introJumpTime-easing.FrameEvent();
				// On the last frame, position snaps to the seat to remove accumulated float error.
				if(introJumpTime==70){
					x=landX;
					y=landY;
				}
				enemy.SetPos(x,y-yOffset);
			}
		}
	}
	public override bool FrameEvent(){
		DoHurtControlFrameEvent();
		// DoDive pauses the game, so the lava is stepped here to keep it animating during the
		// cutscene.
		if(os.gameStatus=="pause"){
			lava.FrameEvent();
		}
		time++;
		CheckHitFlash();
		PanVoice();
		// Stage 3 targets the healthiest player; earlier stages target the nearest one.
		player=stage == 3 ? os.GetHealthiestPlayer() : os.GetClosestPlayer(x, y, true);
		if(status == Enemy2.PLAY) {
			DoPlay();
		}
		//startPlay
		else if(status == "startPlay") {
			DoStartPlay();
		}
		//waitEntrance
		else if(status == "waitEntrance") {
			DoWaitEntrance();
		}
		//intro
		else if(status == "intro") {
			DoIntro();
		}
		//dying
		else if(status == "dying") {
			DoDying();
		}

		return base.FrameEvent();
	}
	/// <summary>
	/// One frame of the fight: shot reaction, the playStatus state, stage-specific dialogue and
	/// hazards, fireballs, debris, camera, sprite sync and the stage 2→3 check.
	/// </summary>
	private void DoPlay(){
		CheckShot();

		// Distances are to where the player will be preMoveX frames ahead. For example, a player
		// at x 7600 moving 2 px per frame is measured as 7660.
		distX=Mathf.Abs(x-(player.locX+player.speedX*preMoveX));
		distY=Mathf.Abs(y-(player.locY+player.speedY*preMoveX));
		// Only updated on the ground, so while the player is airborne GoToPlayer keeps aiming for
		// the last platform they stood on.
		if(player.status=="ground"){
			playerGroundY=player.locY;
		}

		//Move and Action
		switch(playStatus){
		case "cauldron":
			DoCauldronMoving();//moves the cauldron back and forth
			break;
		case "cauldronIdle":
			DoCauldronIdle();//when the cauldron stops after a move
			break;
		case "idle":
			DoIdle();
			break;
		case "run":
			DoRun();
			break;
		case "turn":
			DoTurn();
			break;
		case "jump":
			DoJump();
			break;
		case "attack1":
			DoAttack1();
			break;
		case "attack2":
			DoAttack2();
			break;
		case "land":
			DoLand();
			break;
		case "dive":
			DoDive();
			break;
		case "ascend":
			DoAscend();
			break;
		case "longJump":
			DoLongJump();
			break;
		case "meltAttack1":
			DoMeltAttack1();
			break;
		case "meltAttack2":
			DoMeltAttack2();
			break;
		case "meltTurnAttack":
			DoMeltedTurnAttack();
			break;
		default:
			break;
		}

		if(stage == 1){
			// The 48-wide cauldron hurt box is centred on cauldronTop and starts 20 pixels below
			// it. UpdateCauldron tests it every swing frame.
			cauldronCollider.x=cauldronTop.x-cauldronCollider.width*0.5f;
			cauldronCollider.y=cauldronTop.y+20;

			// Sharing the enemy material makes hit flashes show on the cauldron too.
			cauldronTop.renderer.material=enemy.renderer.material;
			cauldron.renderer.material=enemy.renderer.material;

		} else if(stage == 2){
			// Maps health from regularEnd..cauldronEnd to 0..1. With startHealth 100 and health
			// 50: (50-35)/30 = 0.5, which lerps to about 0.505.
			float bountyHealth=(((float)health-(float)startHealth*regularEnd)/((float)startHealth*(cauldronEnd-regularEnd)));
			os.SetBountyHurt("bounty", Mathf.Lerp(0.31f, 0.7f, bountyHealth));
			if(Time.time>motherFinishTalkTime+1f && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
				if(motherTalkIndex==1 || (motherTalkIndex==2 && bountyHealth<0.7f) || (motherTalkIndex==3 && bountyHealth<0.35f)){
					motherFinishTalkTime=Time.time+snd.levelClips["LavaMother"+motherTalkIndex].length;
					snd.PlayLevelGameSound("LavaMother"+motherTalkIndex, 0, 1);
					motherTalkIndex++;
				} else if(Time.time>talkTime+4){
					talkTime=Time.time;
					if(!playStatus.Contains("ttack") && playStatus != "jump"){
						talkNr=(talkNr%6)+1;
						PlayVoice("CommentRun"+talkNr+enemyVersion);
					}
				}
			}
		} else if(playStatus != "dive" && playStatus != "ascend"){
			//deal with fire balls
			float bountyHealth=(((float)health)/((float)startHealth*0.35f));
			fireBallTime++;
			if(fireBallTime>45+105*bountyHealth){
				StartFireBall();
				fireBallTime=0;
			}
			if(flameLength<60){
				// While the boss stands on the platform below an active trap, flameLength is
				// topped up to 90.
				if(platformNr==0 && traps[0].time>traps[0].safeTime || platformNr==2 && traps[1].time>traps[1].safeTime){
					flameLength=90;
				}
			}

			//traps
			trapTime++;
			if(trapTime == 120){
				motherFinishTalkTime=Time.time+snd.levelClips["LavaMother5"].length;
				snd.PlayLevelGameSound("LavaMother5", 0, 1);
				//start the alarm
				alertSource = main.snd.StartEnemyLoop("AlarmIronWorks");
			} else if(trapTime == 300){
				traps[0].startTime=-os.levelTime;
				os.AddLevelObject(traps[0]);
			} else if(trapTime == 390){
				traps[1].startTime=-os.levelTime;
				os.AddLevelObject(traps[1]);
			} else if(trapTime == 690){
				motherFinishTalkTime=Time.time+snd.levelClips["LavaMother6"].length;
				snd.PlayLevelGameSound("LavaMother6", 0, 1);
			}

			if(Time.time>motherFinishTalkTime+1f && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
				if(Time.time>motherFinishTalkTime+15f){
					motherFinishTalkTime=Time.time+snd.levelClips["LavaMother6"].length;
					snd.PlayLevelGameSound("LavaMother6", 0, 1);
				} else if(Time.time>talkTime+0.1f){
					// Slot 2 of the comment cycle is taken once by the furthest player's comment.
					// The flag set here sends later passes to the boss's own lines.
					if(moltenTalkIndex==2 && !os.levelPersistentFlags.Contains("CommentMelt")){
						Player player2 = os.GetFurthestPlayer(x, y);
						if(player2.InPlay(false, true)){
							playerCommentPlayed=true;
							snd.PlayPlayerLevelClip(player2, "special", false, true, true, "SonnyMelted");
							os.levelPersistentFlags.Add("CommentMelt");
						}
					} else if(!playStatus.Contains("ttack")){
						PlayVoice("CommentMelt"+moltenTalk[moltenTalkIndex]);
						talkTime=Time.time+snd.levelClips["CommentMelt"+moltenTalk[moltenTalkIndex]].length;
						// Advances through 1..13. For example, index 13 gives (13 % 13) + 1 = 1.
						moltenTalkIndex=(moltenTalkIndex%(moltenTalk.Length-1))+1;
					}
					talkTime=Time.time;
				}
			}
		}

		//Move and Limits
		DoFireBalls();
		DoDebris();

		if(doCam){
			DoMoveCam();
		}
		
		//Set the sprite values
		enemy.SetPos(x, y-yOffset);
		UpdateAnim();

		enemyHealthbar.BossFrameEvent();

		// Waits for any jump to land first. StartDive sets stage to 3, so this fires only once.
		if(stage==2 && ((float)health/(float)startHealth)<regularEnd && playStatus!="jump"){
			StartDive();
		}
	}
	/// <summary>
	/// Priority order: attack if a player is in reach, else move toward a player who is in play,
	/// else idle.
	/// </summary>
	private void GetNewAction(){
		if(StartAttack()){
			return;
		}
		if(player.InPlay(false, true) && GoToPlayer()){
			return;
		}
		StartIdle();
	}
	private void DoStartPlay(){
		// On the first frame, switches to play, starts the first swing and snaps the boss and
		// camera to the cauldron seat.
		if(time==1){
			SetDir(1, false);
			status=Enemy2.PLAY;
			StartCauldronMoving();
			SetPos(cauldronTop.x+7, cauldronTop.y+35);
			talkTime=Time.time;
			holdingChain.SetSprite(holdingChainFrames[3]);
			os.objectMoveCam=true;
			camPos=GetCamPos(true);
		}
		DoMoveCam();
		UpdateAnim();
	}
	private void StartRun(){
		SetAnimAndStatus("run");
		speedX=0;
		SetDir(dir, true);
	}
	/// <summary>
	/// Accelerates 0.1 per frame up to maxSpeed, which takes about 17 frames at 1.625.
	/// </summary>
	private void DoRun(){
		if(StartAttack()){
			return;
		}
		speedX=Mathf.Min(speedX+0.1f, maxSpeed);
		x+=speedX*dir;
		// Turns when the player is behind and within 40 pixels vertically. Stops within 10 pixels
		// of a platform edge and picks a new action.
		if((x>player.locX?-1:1)!=dir && distY<40){
			StartTurn((int)Mathf.Clamp(x+speedX*dir, leftX, rightX));
			return;
		} else if((dir==-1 && x<leftXArray[platformNr]+10) || (dir==1 && x>rightXArray[platformNr]-10)){
			GetNewAction();
		}
		// Stage 3 plays a random step sound every 20 frames.
		if(stage==3 && time%20==10){
			snd.PlayLevelGameSound("Step"+Random.Range(1,7)+enemyVersion, x-os.GetPlayerCenterX());
		}
	}
	private void StartTurn(){
		StartTurn((int)x);
	}
	/// <summary>
	/// Stage 2 uses a plain turn; stage 3 uses the turn that hits backward. toX is kept inside the
	/// current platform.
	/// </summary>
	private void StartTurn(int inX){
		playStatus= stage==2 ? "turn" : "meltTurnAttack";
		SetAnim(playStatus, true);
		time=0;
		toX=(int)Mathf.Clamp(inX, leftX, rightX);
	}
	private void DoTurn(){
		// The boss slides toward toX during the turn. At time 1, the slide effect is placed in
		// front before the facing flips.
		x=os.LimitSmoothTo(maxSpeed, x, toX, 10);
		if(time==1){
			os.AddSlideEffect((int)x+dir*6, (int)y, -dir,true,true);
			speedX=0;
			SetDir(-dir, false);
		}
		if(time>=22){
			GetNewAction();
		}
	}
	/// <summary>
	/// In stage 2 the furthest player comments once, when idle starts and no voice is busy. Idle
	/// then lasts 59 frames.
	/// </summary>
	private void StartIdle(){
		SetAnimAndStatus("idle");
		if(!playerCommentPlayed){
			if(stage==2 && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
				Player player2 = os.GetFurthestPlayer(x, y);
				if(player2.InPlay(false, true)){
					playerCommentPlayed=true;
					os.levelPersistentFlags.Add("TakeoBountyComment");
					snd.PlayPlayerLevelClip(player2, "special", false, true, true, "FreddieGibbs1");;
				}
			}
		}
		waitTime=59;
		if(waitTime<=0){
			GetNewAction();
		}
	}
	private void DoIdle(){
		// The 0.75 factor shrinks the attack boxes, so an idle boss only swings at closer players.
		if(!player.InPlay(false, true) || StartAttack(0.75f)){
			return;
		}
		if( distY<80){
			LookAtPlayer();
		}
		if(waitTime>0){
			waitTime--;
			return;
		}
		GetNewAction();
	}
	/// <summary>
	/// Finds the platform under the player by exact ground Y and X within 24 pixels of its bounds;
	/// the last match wins. It tries a direct jump, then a turn or run on the same platform, a
	/// stage-3 long jump, a jump to the new platform, and finally a route through the other pair of
	/// platforms. Returns false only when no platform matches.
	/// </summary>
	private bool GoToPlayer(){
		int newPlatformNr=-1;
		for(int i=0; i<platformYArray.Length; i++){
			if(platformYArray[i]==playerGroundY && player.locX>=leftXArray[i]-24 && player.locX<=rightXArray[i]+24){
				newPlatformNr=i;
			}
		}
		// On a different platform, first tries a short jump to the player's spot projected half
		// the lookahead ahead. StartJump rejects it if it is too far.
		if(newPlatformNr!=platformNr){
			landX=player.locX+player.speedX*preMoveX/2;
			landY=playerGroundY;
			if(StartJump()){
				return true;
			}
		} else if(newPlatformNr==platformNr){
			if((x>player.locX?-1:1)!=dir){
				if(stage==3 || playStatus=="run"){
					StartTurn();
					return true;
				}
				LookAtPlayer();
			}
			StartRun();
			return true;
		}
		if(newPlatformNr==-1){
			return false;
		}

		//from here on we are definitly changing platforms
		if(stage==3 && StarLongJump()){
			return true;
		}

		if(newPlatformNr!=platformNr && StartJumpToPlatform(newPlatformNr)){
			return true;
		}

		// Platforms 1 and 3 each connect to 0 and 2. If the player is on 0 or 2 but out of reach,
		// the boss runs along; if the player is on the other of 1/3, it hops via 0 or 2, or runs
		// toward the far half.
		if(platformNr==1 || platformNr==3){
			if(newPlatformNr==0 || newPlatformNr==2){
				if(distY<80){
					LookAtPlayer();
				}
			} else {
				if(StartJumpToPlatform(0)){
					return true;
				}
				if(StartJumpToPlatform(2)){
					return true;
				}
				if(x>(leftXArray[1]+rightXArray[1])/2f){
					SetDir(-1, false);
				} else{
					SetDir(1, false);
				}
			}
			StartRun();
			return true;
		} else {
			// From platform 0 or 2, tries the upper platform 1 first when the player is above,
			// else the lower platform 3 first.
			if(player.locY<y){
				if(StartJumpToPlatform(1)){
					return true;
				}
				if(StartJumpToPlatform(3)){
					return true;
				}
			} else{
				if(StartJumpToPlatform(3)){
					return true;
				}
				if(StartJumpToPlatform(1)){
					return true;
				}
			}
			LookAtPlayer();
			StartRun();
			return true;
		}
	}
	/// <summary>
	/// Aims jumpLength ahead in the facing direction, kept 8 pixels inside the target. For example,
	/// x 7600 facing right toward platform 2 gives 7648, raised to 7800.
	/// </summary>
	private bool StartJumpToPlatform(int inPlatformNr){
		landY=platformYArray[inPlatformNr];
		landX=Mathf.Clamp(x + dir*jumpLength, leftXArray[inPlatformNr]+8, rightXArray[inPlatformNr]-8);
		return StartJump();
	}
	/// <summary>
	/// Caches the bounds used by clamping in DoRun, DoTurn and DoMoveAttack.
	/// </summary>
	private void SetPlatformNr(int inNr){
		platformNr=inNr;
		leftX=leftXArray[platformNr];
		rightX=rightXArray[platformNr];
	}
	/// <summary>
	/// Rejects jumps over 100 pixels across or 70 up or down, and landings not on a platform. On
	/// success, the new platform becomes current before takeoff.
	/// </summary>
	private bool StartJump(){
		if(Mathf.Abs(landX-x)>100 || Mathf.Abs(landY-y)> 70){
			return false;
		}
		bool landOnPlatform=false;
		for(int i=0; i<platformYArray.Length; i++){
			if(platformYArray[i]==landY && landX>=leftXArray[i] && landX<=rightXArray[i]){
				landOnPlatform=true;
				SetPlatformNr(i);
				break;
			}
		}
		if(!landOnPlatform){
			return false;
		}
		if(x>landX){
			SetDir(-1, false);
		} else {
			SetDir(1, false);
		}
		playStatus="jump";
		SetAnim("jump", true);
		// Eight frames of wind-up before DoJump moves anything.
		time=-8;
		// Per-frame speeds over jumpSpeed frames. From (7600, 352) to (7648, 288): 1.2 across and
		// -1.6 vertically.
		speedX=(landX-x)/jumpSpeed;
		speedY=(landY-y)/jumpSpeed;
		// The boss lands with a hit when dropping near the player, on the third repeat landing
		// near the same spot, or always in stage 3.
		hitLand=(speedY>0 && Mathf.Abs(player.locX-landX)<55) || jumpCount>2 || stage==3;
		startY=y;
		easing.Start(0,jumpHeight,jumpSpeed/2,false,false,true);
		// Landings within jumpLength of the stored spot count as repeats; a farther landing resets
		// the count and the spot.
		if(Mathf.Abs(landX-jumpStackX)<jumpLength){
			jumpCount++;
		} else{
			jumpCount=0;
			jumpStackX=landX;
			jumpStackY=landY;
		}
		return true;
	}
	/// <summary>
	/// Moves along the jump set up by StartJump: linear travel plus a jumpHeight arc split into
	/// rising and falling halves. On the last frame it snaps to the target and either lands plainly
	/// or lands with an attack.
	/// </summary>
	private void DoJump(){
		if(time<0){
			return;
		}
		if(time==0 && stage==3){
			snd.PlayLevelGameSound("Jump"+enemyVersion, x-os.GetPlayerCenterX());
		}
		if(time==jumpSpeed/2){
			easing.Start(jumpHeight, 0, jumpSpeed/2, false, true, false);
		}
		x+=speedX;
		y=startY+speedY*time-easing.FrameEvent();
		// Stage-2 landing attacks play their shout at frame 10 and switch to the landing pose at
		// 25 so the swing connects as the boss touches down.
		if(stage==2 && hitLand){
			if(time==10 && !voice.IsPlaying()){
				snd.PlayLevelGameSound("Attack3"+enemyVersion, x-os.GetPlayerCenterX());
			}
			if(time==25){
				SetAnim("landattack", false);
			}
		}
		if(time==jumpSpeed){
			x=landX;
			y=landY;
			if(hitLand){
				// Stage 3 hands over to the melt landing attack and keeps sliding forward at 3 px
				// per frame.
				if(stage==3){
					StartMeltLandAttack();
					speedX=3*dir;
					snd.PlayLevelGameSound("Land"+enemyVersion, x-os.GetPlayerCenterX());
					return;
				}
				SetHurtCollider();
				if(os.CheckRectHurtPlayers(hurtCollider, dir, 2, -3, 20, 2, false, false, false, Hurt.Source.hostile, false)){
					snd.PlayLevelGameSound("StratocasterHit", x-os.GetPlayerCenterX());
				} else{
					snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
				}
				os.effects.AddEffect("smoke1", 4, x+8+dir*35, y, -0.3f, 0, 1, null, "Effects", 0, 0, null, 0);
				os.AddLandEffect((int)x-8, (int)y);
				os.AddLandEffect((int)x+8, (int)y);
				snd.PlayLevelGameSound("BountyLanding", x-os.GetPlayerCenterX());
				os.BounceCam(3, 10f);
				swing.SetSprite(frames[23]);
				swing.SetScaleX(1);
				SetAnimAndStatus("landafterattack", "land");
			} else{
				SetAnimAndStatus("land");
			}
		}
	}
	/// <summary>
	/// Starts meltAttack2 at time 28, so its hit frame of 29 comes on the very next frame.
	/// </summary>
	private void StartMeltLandAttack(){
		playStatus="meltAttack2";
		SetAnim("meltLandAttack", false);
		time=28;
	}
	/// <summary>
	/// Stage-3 jump of longJumpSpeed frames with a 20-frame wind-up and no range check. It always
	/// ends in the melt landing attack. The longJump animation is only registered in DoDive, before
	/// stage 3.
	/// </summary>
	private bool StarLongJump(){
		bool landOnPlatform=false;
		for(int i=0; i<platformYArray.Length; i++){
			if(platformYArray[i]==landY && landX>=leftXArray[i] && landX<=rightXArray[i]){
				landOnPlatform=true;
				SetPlatformNr(i);
				break;
			}
		}
		if(!landOnPlatform){
			return false;
		}
		if(x>landX){
			SetDir(-1, false);
		} else {
			SetDir(1, false);
		}
		playStatus="longJump";
		SetAnim("longJump", true);
		time=-20;
		speedX=(landX-x)/longJumpSpeed;
		speedY=(landY-y)/longJumpSpeed;
		hitLand=true;
		startY=y;
		easing.Start(0,jumpHeight,preMoveX,false,false,true);
		if(Mathf.Abs(landX-jumpStackX)<jumpLength){
			jumpCount++;
		} else{
			jumpCount=0;
			jumpStackX=landX;
			jumpStackY=landY;
		}
		return true;
	}
	/// <summary>
	/// Same arc scheme as DoJump: easing rises 0 to 40 over 30 frames, then falls back over the
	/// remaining 30.
	/// </summary>
	private void DoLongJump(){
		if(time<0){
			return;
		}
		if(time==0){
			snd.PlayLevelGameSound("Jump"+enemyVersion, x-os.GetPlayerCenterX());
		}

		if(time==30){
			easing.Start(40, 0, 30, false, true, false);
		}
		x+=speedX;
		y=startY+speedY*time-easing.FrameEvent();
		if(time==longJumpSpeed){
			x=landX;
			y=landY;
			StartMeltLandAttack();
			speedX=3*dir;
			snd.PlayLevelGameSound("Land"+enemyVersion, x-os.GetPlayerCenterX());
		}
	}
	protected void SetHurtCollider() {
		SetHurtCollider(playStatus);
	}
	/// <summary>
	/// Sets a box per attack name with its bottom tied to the feet y. size scales width and height
	/// but not the offsets. Example: attack1 facing right at (7600, 352) gives width 75, x = 7600 -
	/// 37.5 + 20 = 7582.5, y = 352 - 55 - 5 = 292.
	/// </summary>
	protected void SetHurtCollider(string status, float size = 1f){
		switch(status){
		case "jump":
			hurtCollider.width=50*size;
			hurtCollider.height=40*size;
			hurtCollider.x=x-hurtCollider.width*0.5f+dir*25;
			hurtCollider.y=y-hurtCollider.height+5;
			break;
		case "attack1":
			hurtCollider.width=75*size;
			hurtCollider.height=55*size;
			hurtCollider.x=x-hurtCollider.width*0.5f+dir*20;
			hurtCollider.y=y-hurtCollider.height-5;
			break;
		case "attack2":
			hurtCollider.width=100*size;
			hurtCollider.height=35*size;
			hurtCollider.x=x-hurtCollider.width*0.5f;
			hurtCollider.y=y-hurtCollider.height-10;
			break;
		case "meltAttack1":
			hurtCollider.width=120*size;
			hurtCollider.height=25*size;
			hurtCollider.x=x-hurtCollider.width*0.5f;
			hurtCollider.y=y-hurtCollider.height-5;
			break;
		case "meltAttack2":
			hurtCollider.width=65*size;
			hurtCollider.height=55*size;
			hurtCollider.x=x-hurtCollider.width*0.5f+dir*10;
			hurtCollider.y=y-hurtCollider.height-5;
			break;
		case "meltTurnAttack":
			hurtCollider.width=100*size;
			hurtCollider.height=35*size;
			hurtCollider.x=x-hurtCollider.width*0.5f;
			hurtCollider.y=y-hurtCollider.height-5;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// A plain landing can chain into an attack at once. It hands off after 10 frames, or after 60
	/// when the landing carried a hit, so the landafterattack pose can play.
	/// </summary>
	protected void DoLand(){
		if(time==6){
			swing.SetSprite(null);
		}
		if(StartAttack(1)){
			swing.SetSprite(null);
			return;
		}
		if((!hitLand && time>10) || (time>=longJumpSpeed)){
			swing.SetSprite(null);
			GetNewAction();
		}
	}
	/// <summary>
	/// Tests the other swing first, then the current one, so attacks alternate when both reach. The
	/// parameter only scales the boxes, less 0.1, so the default tests at 0.9 size. In stage 3, a
	/// player reachable only behind triggers the turn attack.
	/// </summary>
	private bool StartAttack(float probability=1f){
		probability-=0.1f;
		if(stage==2){
			SetHurtCollider("attack"+((hitVer%2)+1), probability);
			if(os.CheckRectCollidePlayers(hurtCollider)){
				hitVer=(hitVer%2)+1;
				playStatus="attack"+hitVer;
			} else{
				SetHurtCollider("attack"+hitVer, probability);
				if(os.CheckRectCollidePlayers(hurtCollider)){
					playStatus="attack"+hitVer;
				} else{
					return false;
				}
			}
		} else{
			SetHurtCollider("meltAttack"+((hitVer%2)+1), probability);
			if(os.CheckRectCollidePlayers(hurtCollider)){
				hitVer=(hitVer%2)+1;
				playStatus="meltAttack"+hitVer;
			} else{
				SetHurtCollider("meltAttack"+hitVer, probability);
				if(os.CheckRectCollidePlayers(hurtCollider)){
					playStatus="meltAttack"+hitVer;
				} else{
					SetHurtCollider("meltTurnAttack", probability);
					if(os.CheckRectCollidePlayers(hurtCollider)){
						StartTurn();
						return true;
					}
					return false;
				}
			}
		}
		LookAtPlayer();
		SetAnim(playStatus, true);
		// Every attack starts a 3 px per frame lunge, which DoMoveAttack applies inside each
		// attack's window.
		speedX= 3 * dir;
		time=0;
		return true;
	}
	/// <summary>
	/// Stage-2 overhead swing: lunge on frames 40 to 49, hit at 41, slash overlay until 47,
	/// finished at 80.
	/// </summary>
	protected void DoAttack1(){
		if(time==1 && !voice.IsPlaying()){
			snd.PlayLevelGameSound("Attack1"+enemyVersion, x-os.GetPlayerCenterX());
		}
		if(time>39 && time<50){
			DoMoveAttack();
		}
		if(time==41){
			SetHurtCollider();
			if(os.CheckRectHurtPlayers(hurtCollider, dir, 2, -6, 20, 2, false, false, false, Hurt.Source.hostile, false)){
				snd.PlayLevelGameSound("StratocasterHit", x-os.GetPlayerCenterX());
			} else{
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			}
			swing.SetScaleX(1);
			swing.SetSprite(frames[22]);
		}
		if(time==47){
			swing.SetSprite(null);
		}
		if(time>=80){
			GetNewAction();
		}
	}
	/// <summary>
	/// Stage-2 wide swing: lunge on frames 30 to 43, hit at 31, overlay until 37, finished at 53.
	/// </summary>
	protected void DoAttack2() {
		if(time==1 && !voice.IsPlaying()){
			snd.PlayLevelGameSound("Attack2"+enemyVersion, x-os.GetPlayerCenterX());
		}
		if(time>29 && time<44) {
			DoMoveAttack();
		}
		if(time==31) {
			SetHurtCollider();
			if(os.CheckRectHurtPlayers(hurtCollider, dir, 2, -3, 20, 2, false, false, false, Hurt.Source.hostile, false)) {
				snd.PlayLevelGameSound("StratocasterHit", x-os.GetPlayerCenterX());
			} else{
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			}
			swing.SetScaleX(1);
			swing.SetSprite(frames[21]);
		}
		if(time==37) {
			swing.SetSprite(null);
		}
		if(time>=53) {
			GetNewAction();
		}
	}
	/// <summary>
	/// The lunge stops for good once the boss passes the player's x, and it never leaves the
	/// current platform's bounds.
	/// </summary>
	protected void DoMoveAttack(){
		if(speedX==0){
			return;
		}
		if((dir==1 && x>player.locX) || (dir==-1 && x<player.locX)){
			speedX=0;
			return;
		}
		x=Mathf.Clamp(x+speedX, leftX, rightX);
	}
	/// <summary>
	/// Starts the meltdown cutscene. Stage 3 is set at once so the stage-2 trigger in DoPlay cannot
	/// repeat, and the game is paused with movement disabled.
	/// </summary>
	protected void StartDive(){
		SetAnimAndStatus("dive");
		speedY=0;
		swing.SetSprite(null);
		stage=3;
		doCam=false;

		main.GetBlackbars().FadeIn(null, preMoveX);
		os.SetMoveOK(false, true);
		os.PauseGame(this, true);
		os.hud.skipButton.Enable();

		camEaseX.Start((int)os.camX, (int)x*myRes-gfx.screenWidth/2, 60);
		// The camera starts from a view limited to 45 pixels past the bottom edge and eases to
		// centre the boss over 60 frames.
		camEaseY.Start(Mathf.Min((int)os.camY, gfx.levelHeight-os.camHeight+45), (int)(y-os.camHeight/2), 60);

		PlayVoice("LavaFall", false);
	}
	protected void DoDive(){
		// Shake amplitude rises from 0 to 1 over the 130 frames after frame 78, then falls back.
		// At time 143: 65/130 = 0.5.
		float loopTime=Mathf.PingPong(Mathf.Clamp((time-78)/130f, 0, 2), 1);
		os.camX=camEaseX.FrameEvent()+os.camBoingX.FrameEvent()+Mathf.Cos(time/1.3f)*loopTime*0.8f;
		os.camY=camEaseY.FrameEvent()+os.camBoingY.FrameEvent()+Mathf.Cos(time)*loopTime*0.8f;

		if(time<longJumpSpeed){
			// Music fades linearly over the first 60 frames; at time 30 the volume is 0.5.
			snd.SetMusicVolume((longJumpSpeed-time)/60f);
		}
		// At 78 the boss is drawn behind the walls so it sinks into the lava, and the camera pans
		// down.
		if(time==78){
			enemy.SetLayer("Walls");
			enemy.SetSortingOrder(-20);
			camEaseY.Start((int)os.camY, gfx.levelHeight-os.camHeight+45, longJumpSpeed);
		}
		if(time==78+90){
			snd.PlayLevelGameSound("LavaMother4", 0, 1);
			motherFinishTalkTime=Time.time+snd.levelClips["LavaMother4"].length;
		}
		// After about 258 frames and once the pan finishes, the boss switches to the melted
		// portrait, emoticon offsets, frames, animations and a higher run speed, then starts
		// ascending.
		if(time>78+180 && camEaseX.IsDone()){
			voice.SetPortrait("SonnyMelted", 2);
			emoPos.Clear();
			emoPos[ 6] = new Vector2(14,-13);
			emoPos[ 7] = new Vector2(13,-13);
			emoPos[ 8] = new Vector2(13,-16);
			emoPos[ 9] = new Vector2(15,-18);
			emoPos[10] = new Vector2(15,-23);
			emoPos[11] = new Vector2(13,-29);
			emoPos[12] = new Vector2(10,-31);
			emoPos[13] = new Vector2( 7,-38);
			emoPos[14] = new Vector2( 4,-40);
			emoPos[15] = new Vector2( 3,-45);
			emoPos[16] = new Vector2( 4,-45);
			emoPos[17] = new Vector2( 4,-46);
			emoPos[18] = new Vector2( 2,-46);
			emoPos[19] = new Vector2( 2,-46);
			emoPos[20] = new Vector2( 2,-46);
			emoPos[21] = new Vector2( 2,-46);
			emoPos[22] = new Vector2( 2,-46);
			emoPos[23] = new Vector2( 2,-46);
			emoPos[24] = new Vector2( 1,-46);
			emoPos[25] = new Vector2(-3,-46);
			emoPos[26] = new Vector2( 3,-49);
			emoPos[27] = new Vector2( 1,-50);
			emoPos[28] = new Vector2(-1,-50);
			emoPos[29] = new Vector2(-3,-50);
			emoPos[30] = new Vector2(-1,-49);
			emoPos[31] = new Vector2( 1,-49);
			emoPos[32] = new Vector2( 3,-49);
			emoPos[33] = new Vector2( 4,-49);
			emoPos[34] = new Vector2(-3,-45);
			emoPos[35] = new Vector2(11,-51);
			emoPos[36] = new Vector2(13,-51);
			emoPos[37] = new Vector2( 9,-49);
			emoPos[38] = new Vector2(-5,-43);
			emoPos[39] = new Vector2(-9,-42);
			emoPos[40] = new Vector2(-8,-42);
			emoPos[41] = new Vector2( 8,-36);
			emoPos[42] = new Vector2( 6,-47);
			emoPos[43] = new Vector2(-1,-51);

			emoPos[44] = new Vector2( 2,-40);
			frames=meltedFrames;
			SetAnimAndStatus("ascend");
			anims["idle"]=new int[]{20,10, 21,10, 22,10, 23,10, 22,10,21,10};
			anims["run"]=new int[]{26,4, 27,4, 28,3, 29,5, 30,5, 31,4, 32,3, 33,5};
			anims["jump"]=new int[]{34, 8, 35, 19, 36, 10, 37, 1000};
			anims["land"]=new int[]{34, 1000};
			anims["land"]=new int[]{34, 1000};
			anims["longJump"]=new int[]{38, 10, 39, 5, 34, 5, 35, 24, 36, 20, 37, 1000};
			maxSpeed=1.8f;
		} else if(time>=78){
			//to molten
			speedY+=0.1f;
			// Fires only on the frame the feet line (y + 21) crosses the lava surface at 458:
			// splash, meltdown sound and a camera recentre on the anchor.
			if(y+speedY+21>=458 && y+21<458){
				
				os.effects.AddEffect(splashFrames, 6, x, 458, 0, 0, 1, null, "Walls", -9, 0);
				PlayVoice("LavaMeltdown", false);
				talkTime = Time.time;
				camEaseX.Start((int)os.camX, ClampedCameraX(anchorX*myRes-gfx.screenWidth/2), 180);
				os.SetBountyHurt("bounty", 0.1f);
			}
			y+=speedY;
		}
	}
	/// <summary>
	/// Rises from 492 to platform 3's height over 50 frames while drifting from 10 left to 10 right
	/// of the anchor. Control returns at 150, and the first action is chosen at 303 on platform 3.
	/// </summary>
	protected void DoAscend(){
		switch(time){
		case 1:
			flameLength=200;
			SetDir(1, false);
			easing.Start(492, platformYArray[3], 50, false, false, true);
			os.effects.AddEffect(splashFrames, 6, anchorX-10, 458, 0, 0, 1, null, "Walls", -9, 0);
			break;
		case 50:
			enemy.SetLayer("Enemies1");
			enemy.SetSortingOrder(0);
			SetAnim("stand", false);
			break;
		case 150:
			doCam=true;
			camEaseX.Start((int)os.camX, (int)camPos.x, longJumpSpeed);
			camEaseY.Start((int)os.camY, (int)camPos.y, longJumpSpeed);
			os.SetMoveOK(true, true);
			main.GetBlackbars().FadeOut(null, preMoveX);
			snd.SetMusicVolume(1);
			snd.StartEpicMusic(true);
			// Frame 150 undoes the cutscene: camera back to the live position, movement on, bars
			// out, music restored, game unpaused.
			os.UnPauseGame();
			break;
		case 200:
			PlayVoice("CommentMelt1");
			// The scripted first comment is clip 1. If the cycle's current slot is also 1, it is
			// skipped so the line does not repeat.
			if(moltenTalk[moltenTalkIndex]==1){
				moltenTalkIndex++;
			}
			talkTime=Time.time;
			break;
		case 238:
			snd.PlayLevelGameSound("Sticky", x-os.GetPlayerCenterX());
			break;
		case 303:
			SetPlatformNr(3);
			GetNewAction();
			return;
		}
		y=easing.FrameEvent();
		// Lerp clamps its factor, so after 50 frames x stays at anchorX + 10.
		x=Mathf.Lerp(anchorX-10, anchorX+10, time/50f);
	}
	/// <summary>
	/// Melted wide slap: lunge on frames 29 to 39, hit at 29 with a stronger push, overlay until
	/// 35, finished at 70.
	/// </summary>
	protected void DoMeltAttack1() {
		if(time>=29 && time<40) {
			DoMoveAttack();
		}
		if(time==29) {
			SetHurtCollider();
			if(os.CheckRectHurtPlayers(hurtCollider, dir, 4, -1, 20, 2, false, false, false, Hurt.Source.hostile, false)) {
				snd.PlayLevelGameSound("Slap"+Random.Range(1,4)+enemyVersion, x-os.GetPlayerCenterX());
			} else{
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			}
			swing.SetScaleX(1);
			swing.SetSprite(frames[50]);
		}
		if(time==35) {
			swing.SetSprite(null);
		}
		if(time>=70) {
			GetNewAction();
		}
	}
	/// <summary>
	/// Melted forward slap, also used for landings: lunge on frames 20 to 29, hit at 29, sticky
	/// sound at 60, finished at 70.
	/// </summary>
	protected void DoMeltAttack2() {
		if(time>=20 && time<preMoveX){
			DoMoveAttack();
		}
		if(time==29) {
			SetHurtCollider();
			if(os.CheckRectHurtPlayers(hurtCollider, dir, 2, -3, 20, 2, false, false, false, Hurt.Source.hostile, false)) {
				snd.PlayLevelGameSound("Slap"+Random.Range(1,4)+enemyVersion, x-os.GetPlayerCenterX());
			} else{
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			}
			swing.SetScaleX(1);
			swing.SetSprite(frames[49]);
		}
		if(time==35) {
			swing.SetSprite(null);
		}
		if(time==longJumpSpeed){
			snd.PlayLevelGameSound("Sticky", x-os.GetPlayerCenterX());
		}
		if(time>=70) {
			GetNewAction();
		}
	}
	/// <summary>
	/// Hits toward the back (-dir) at frame 9 with a mirrored overlay, flips facing at 14, finishes
	/// at 60.
	/// </summary>
	protected void DoMeltedTurnAttack() {
		if(time==1 && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
			PlayVoice("Turn"+Random.Range(1,5)+enemyVersion);
		}
		if(time==9) {
			SetHurtCollider();
			if(os.CheckRectHurtPlayers(hurtCollider, -dir, 4, -1, 20, 2, false, false, false, Hurt.Source.hostile, false)) {
				snd.PlayLevelGameSound("Slap"+Random.Range(1,4)+enemyVersion, x-os.GetPlayerCenterX());
			} else{
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			}
			swing.SetSprite(frames[50]);
			swing.SetPos(13, -12);
			swing.SetScaleX(-1);
		}
		if(time==14) {
			swing.SetPos(0, 0);
			swing.SetScaleX(1);
			SetDir(-dir, false);
			swing.SetSprite(null);
		}
		if(time>=longJumpSpeed){
			GetNewAction();
		}
	}
	/// <summary>
	/// Runs when the cauldron reaches an end of its arc. It flips rightSide so the next swing goes
	/// back, then shakes the camera, explodes and launches six stage-1 fireballs from the cauldron.
	/// </summary>
	protected void StartCauldronIdle(){
		StopCauldronAttack();
		rightSide=!rightSide;
		SetAnimAndStatus(rightSide ? "stopRight" : "stopLeft", "cauldronIdle");
		time=0;
		if(rightSide==false){
			cauldron.SetSprite(frames[53]);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, 3,0,1,null,"Effects", 0, 0, null, 0);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, 2,-2,1,null,"Effects", 0, 0, null, 0);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, 0,-3,1,null,"Effects", 0, 0, null, 0);
			os.BounceCam(15, 4);
			cauldron.SetSprite(frames[53]);
			os.StartBigExplosion(cauldronTop.x+20, cauldronTop.y+60, 2, 0, 0);
			for(int i=0; i<6; i++ ){
				StartFireBall((int)cauldronTop.x+20, (int)cauldronTop.y+60);
			}
			
		} else{
			cauldron.SetSprite(frames[56]);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, -3,0,1,null,"Effects", 0, 0, null, 0);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, -2,-2,1,null,"Effects", 0, 0, null, 0);
			os.effects.AddEffect("smoke1", 4, cauldron.x, cauldron.y-40, 0,-3,1,null,"Effects", 0, 0, null, 0);
			os.BounceCam(15, 4);
			os.StartBigExplosion(cauldronTop.x-20, cauldronTop.y+60, 2, 0, 0);
			cauldron.SetSprite(frames[56]);
			for(int i=0; i<6; i++ ){
				StartFireBall((int)cauldronTop.x+20, (int)cauldronTop.y+60);
			}
		}
	}
	/// <summary>
	/// The pause at each end is longer at higher health: 200 frames at full health, 140 at half.
	/// </summary>
	private void DoCauldronIdle(){
		if(time>=80+Difficulty()*120f){
			StartCauldronMoving();
		}
	}
	/// <summary>
	/// Swing length is 140 + 70 * health fraction frames (210 at full). The swoosh is due at half
	/// minus 90 frames; if that is before frame 1, it plays now. At 175 frames it comes out to -3.
	/// </summary>
	private void StartCauldronMoving(){
		if(Time.time>talkTime+3){
			talkTime=Time.time;
			if(!voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
				talkNr=(talkNr%6)+1;
				PlayVoice("Comment"+talkNr+enemyVersion);
			}
		}
		SetAnimAndStatus(rightSide ? "startLeft" : "startRight");
		playStatus="cauldron";
		time=0;
		cauldronSwingTime=140+(int)(Difficulty()*70);
		snd.PlayLevelGameSound("MeltPotStart", x-os.GetPlayerCenterX());
		if((cauldronSwingTime/2)-90<1){
			snd.PlayLevelGameSound("MeltPotSwoosh", anchorX-os.GetPlayerCenterX());
		}
	}
	private float Difficulty(){
		return Mathf.Clamp(((float)health/(float)startHealth), 0, 1);
	}
	/// <summary>
	/// rightSide maps the swing to 0..1 and the return swing to 1..2 for UpdateCauldron. The boss
	/// is re-seated on the cauldron every frame.
	/// </summary>
	private void DoCauldronMoving(){
		if(rightSide){
			UpdateCauldron((float)time/(float)cauldronSwingTime);
		} else {
			UpdateCauldron(1f+((float)time/(float)cauldronSwingTime));
		}
		// A mid-swing slash starts when the projected player is within 75 by 45 pixels. Its
		// 44-frame cycle hits at 8 and hides the overlay at 13.
		if(distX<75 && distY<45 && cauldronAttackTime==0){
			SetAnim(rightSide ? "attackLeft" : "attackRight", false);
			cauldronAttackTime++;
		}
		if(cauldronAttackTime>0){
			if(cauldronAttackTime==8){
				int attackDir=(rightSide ? -1 : 1);
				swing.SetScaleX(attackDir);
				swing.SetPos(rightSide ? -2 : -9, -2);
				swing.SetSprite(frames[22]);
				hurtCollider.width=85;
				hurtCollider.height=65;
				hurtCollider.x=x-hurtCollider.width*0.5f+attackDir*20;
				hurtCollider.y=y-hurtCollider.height+3;
				if(os.CheckRectHurtPlayers(hurtCollider, attackDir, 2, -6, 20, 2, false, false, false, Hurt.Source.hostile, false)){
					snd.PlayLevelGameSound("StratocasterHit", x-os.GetPlayerCenterX());
				} else{
					snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
				}
			}
			if(cauldronAttackTime==13){
				swing.SetSprite(null);
			}
			cauldronAttackTime++;
			if(cauldronAttackTime>43){
				cauldronAttackTime=0;
			}
		}
		SetPos(cauldronTop.x+7, cauldronTop.y+35);
		if(time==cauldronSwingTime/2-10 && cauldronAttackTime==0){
			SetAnim(rightSide ? "goLeft" : "goRight", false);
		}
		if(time==cauldronSwingTime/2-90){
			snd.PlayLevelGameSound("MeltPotSwoosh", anchorX-os.GetPlayerCenterX());
		}
		if(time>=cauldronSwingTime){
			StartCauldronIdle();
		}
	}
	private void StopCauldronAttack(){
		swing.SetPos(0, 0);
		swing.SetSprite(null);
		swing.SetScaleX(1);
		cauldronAttackTime=0;
	}
	/// <summary>
	/// Moves the cauldron along its arc for a phase of 0..2, with 1 the far end. The chain and
	/// bucket sprites follow its position, and players in the cauldron box are hurt.
	/// </summary>
	private void UpdateCauldron(float inTime){
		float loopTime=0;
		// Easing with exponent 1.6 makes the cauldron start slowly and arrive fast. The return
		// swing mirrors it, so 1.5 maps back to about 0.67.
		if(inTime<=1){
			loopTime=Mathf.Pow(inTime, 1.6f);
		} else {
			loopTime=1-Mathf.Pow((inTime-1), 1.6f);
		}
		// The previous position is kept so DoGetHurt can turn the last frame's movement into a
		// fling speed.
		previousCauldronPos=new Vector2(cauldronTop.x, cauldronTop.y);
		// x = 7390 + (cos(pi*L) + 1) * 304, so L 0 gives 7998, L 0.5 gives 7694 and L 1 gives
		// 7390. y dips 100 pixels at mid-arc, to 316.
		cauldronTop.SetPos(7390+(int)((Mathf.Cos(loopTime*Mathf.PI)+1)*608/2), 216+(int)(Mathf.Abs(Mathf.Sin(loopTime*Mathf.PI))*100));
		int barSide=(cauldronTop.x-anchorX)>=0 ? 1 : -1;
		// Distance from the anchor in 120-pixel bands, capped at 2, picks the tilted link frames:
		// each band adds 2 to the frame index.
		int cauldronOffsetType=Mathf.Min((int)(Mathf.Abs(cauldronTop.x-anchorX)/120), 2);
		for(int i=0; i<chainLenght; i++){
			// Links sit from about 0.54 to 1.0 of the way from anchor to cauldron. Link 51 gives
			// 0.53 + 0.47 = 1.0.
			float chainPos=((0.53f)+(((i+1)/52f)*0.47f));
			chain[i].SetPos((int)(Mathf.Lerp(anchorX, cauldronTop.x, chainPos)), (int)Mathf.Lerp(anchorY, cauldronTop.y, chainPos));
			chain[i].SetDir(barSide, false);
			chain[i].SetSprite(frames[50+(i%2==0?9:8)+cauldronOffsetType*2]);
		}

		// Signed offset from the anchor picks one of five bucket frames, 120 pixels per band on
		// each side.
		float cauldronOffsetPos=cauldronTop.x-anchorX;
		if(cauldronOffsetPos<=-120*2){
			cauldron.SetSprite(frames[52]);
		} else if(cauldronOffsetPos<=-120){
			cauldron.SetSprite(frames[51]);
		} else if(cauldronOffsetPos<=120){
			cauldron.SetSprite(frames[50]);
		} else if(cauldronOffsetPos<=120*2){
			cauldron.SetSprite(frames[54]);
		} else{
			cauldron.SetSprite(frames[55]);
		}

		// Knockback points backward on the first half and forward on the return.
		os.CheckRectHurtPlayers(cauldronCollider, inTime>=1 ? 1 : -1, 4, -3, 20, 2, false, false, false, Hurt.Source.hostile, false);
	}
	/// <summary>
	/// Launches the next pooled fireball. Its target rotates over platforms 0 to 2 in stage 1 and 0
	/// to 3 later, at a random tile-snapped x, rerolled while it matches any of the last six
	/// targets. Stage 1 throws from the given point; later stages bubble up from the lava.
	/// </summary>
	private void StartFireBall(int startX=0, int startY=0){
		fireBall[fireBallIndex].sprite.SetActive(true);
		fireBall[fireBallIndex].sprite.SetSprite(null);
		fireBall[fireBallIndex].sprite.time=0;
		int platormTargetNr=fireBallPlatformIndex % (stage==1 ? 3 : 4);
		fireBallPlatformIndex++;
		do{
			// Platforms 1 and 2 are inset 16 pixels on the left, and 0 and 1 on the right. The
			// result is snapped to the tile grid and centred with +8.
			targetX=(int)(Mathf.Lerp(leftXArray[platormTargetNr]+(platormTargetNr==1 || platormTargetNr==2 ? 16 : 0), rightXArray[platormTargetNr]-(platormTargetNr==0 || platormTargetNr==1 ? 16 : 0), os.GetRandomNumber())/main.game.tileSize)*main.game.tileSize+8;
			targetY=platformYArray[platormTargetNr];
		} while(!TargetLocationOk());
		previousTargets.Add(new Vector2Int(targetX, targetY));
		if(previousTargets.Count>6){
			previousTargets.RemoveAt(0);
		}
		fireBall[fireBallIndex].targetX=targetX;
		fireBall[fireBallIndex].targetY=targetY;
		if(stage>1){
			fireBall[fireBallIndex].sprite.status="bubble";
			// The bubble starts at the lava surface, pushed outward from the anchor by the square
			// root of the distance. A target at 7600 starts at 7590.
			fireBall[fireBallIndex].startX=fireBall[fireBallIndex].targetX+(int)(Mathf.Sqrt(Mathf.Abs(fireBall[fireBallIndex].targetX-anchorX))*Mathf.Sign(fireBall[fireBallIndex].targetX-anchorX));
			fireBall[fireBallIndex].startY=458;
			fireBall[fireBallIndex].lifeTime=90;
		} else{
			fireBall[fireBallIndex].sprite.status="fly";
			fireBall[fireBallIndex].startX=startX;
			fireBall[fireBallIndex].startY=startY;
			// The flight lasts 60 frames plus a quarter of the horizontal distance. From 7410 to
			// 7600: 60 + 190/4 = 107.
			fireBall[fireBallIndex].lifeTime=longJumpSpeed+Mathf.Abs(startX-fireBall[fireBallIndex].targetX)/4;
		}
		fireBall[fireBallIndex].sprite.SetPos(fireBall[fireBallIndex].startX, fireBall[fireBallIndex].startY);
		fireBallIndex=(fireBallIndex+1)%fireBall.Length;
	}
	private bool TargetLocationOk(){
		for(int i=0; i<previousTargets.Count; i++){
			if(previousTargets[i].x==targetX && previousTargets[i].y==targetY){
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Advances each active fireball through its states: bubble (60 frames of rising flame, then a
	/// splash), flying (an arc to the target), then drip (a burning patch that expires at frame
	/// 244).
	/// </summary>
	private void DoFireBalls(){
		for(int i=0; i<fireBall.Length; i++){
			if(fireBall[i].sprite.isActive){
				switch(fireBall[i].sprite.status){
				case "bubble":
					fireBall[i].sprite.time++;
					switch(fireBall[i].sprite.time){
					case 1:
						snd.PlayLevelGameSound("LavaErupt", fireBall[i].startX-os.GetPlayerCenterX());
						fireBall[i].sprite.SetSprite(flameFrames[0]);
						break;
					case 5:
						fireBall[i].sprite.SetSprite(flameFrames[1]);
						break;
					case 9:
						fireBall[i].sprite.SetSprite(flameFrames[2]);
						break;
					case 13:
						fireBall[i].sprite.SetSprite(flameFrames[3]);
						break;
					case 17:
						fireBall[i].sprite.SetSprite(flameFrames[4]);
						break;
					case 21:
						fireBall[i].sprite.SetSprite(flameFrames[5]);
						break;
					case 25:
						fireBall[i].sprite.SetSprite(flameFrames[6]);
						break;
					case 29:
						fireBall[i].sprite.SetSprite(flameFrames[0]);
						break;
					case 33:
						fireBall[i].sprite.SetSprite(flameFrames[1]);
						break;
					case 37:
						fireBall[i].sprite.SetSprite(flameFrames[2]);
						break;
					case 41:
						fireBall[i].sprite.SetSprite(flameFrames[3]);
						break;
					case 46:
						fireBall[i].sprite.SetSprite(flameFrames[4]);
						break;
					case 51:
						fireBall[i].sprite.SetSprite(flameFrames[5]);
						break;
					case 56:
						fireBall[i].sprite.SetSprite(flameFrames[6]);
						break;
					case 60:
						os.effects.AddEffect(splashFrames, 6, fireBall[i].startX, fireBall[i].startY, 0, 0, 1, null, "Walls", -9, 0);
						fireBall[i].sprite.SetSprite(null);
						fireBall[i].sprite.status="fly";
						fireBall[i].sprite.time=0;
						break;
					}
					break;
				case "drip":
					fireBall[i].sprite.time++;
					switch(fireBall[i].sprite.time){
					case 1:
						fireBall[i].sprite.SetSprite(flameFrames[7]);
						// The landing spawns a fire hurt area at the target height, then the
						// frames below play the burn-in.
						main.game.effects.GetFire(fireBall[i].sprite.x, fireBall[i].targetY, Hurt.Source.hostile, 0, 0, true, 207);
						break;
					case 6:
						fireBall[i].sprite.SetSprite(flameFrames[8]);
						break;
					case 11:
						fireBall[i].sprite.SetSprite(flameFrames[9]);
						break;
					case 227:
						fireBall[i].sprite.SetSprite(flameFrames[9]);
						break;
					case 233:
						fireBall[i].sprite.SetSprite(flameFrames[8]);
						break;
					case 238:
						fireBall[i].sprite.SetSprite(flameFrames[7]);
						break;
					case 244:
						fireBall[i].sprite.SetActive(false);
						break;
					}
					if(fireBall[i].sprite.time>=17 && fireBall[i].sprite.time<227){
						// Between frames 17 and 226 the patch loops flame frames 10 to 16, six
						// frames each, which makes one 42-frame cycle. Droplets fall at offsets 30
						// and 36 of each cycle.
						int spriteOffset=(fireBall[i].sprite.time-17)%42;
						fireBall[i].sprite.SetSprite( flameFrames[10+((fireBall[i].sprite.time-17)/6)%7]);
						if(spriteOffset==30){
							os.flyingObjects.StartLargeDebris(new Sprite[]{flameFrames[17]}, fireBall[i].sprite.x-3, fireBall[i].sprite.y+11, 0, 1, 1, 0, 8, 0);
						}
						if(spriteOffset==36){
							os.flyingObjects.StartLargeDebris(new Sprite[]{flameFrames[18]}, fireBall[i].sprite.x+4, fireBall[i].sprite.y+9, 0, 1, 1, 0, 8, 0);
						}
					}
					break;
				default:
					// Horizontal and vertical positions are linear in progress, minus a sine arc
					// of height 80 + lifeTime/2. A lifeTime of 90 peaks 125 pixels up at the
					// midpoint.
					float progress=(float)fireBall[i].sprite.time/(float)fireBall[i].lifeTime;
					fireBall[i].sprite.SetPos((int)(Mathf.Lerp(fireBall[i].startX, fireBall[i].targetX, progress)),
						(int)(Mathf.Lerp(fireBall[i].startY, fireBall[i].targetY, progress))-(Mathf.Sin(progress*Mathf.PI))*(80+fireBall[i].lifeTime*0.5f));
					// A fireball can only hit on its descending half. Each player is checked
					// separately and skipped while dashing, invulnerable or dead; a hit also sets
					// them burning.
					if(fireBall[i].sprite.time>fireBall[i].lifeTime/2
						&& os.playerOnA && !os.player.IsDashing(false) && os.player.noHurt==0 && os.player.health>0 && !player.dontRevive && os.CheckPointCollidePlayer(os.player, fireBall[i].sprite.x, fireBall[i].sprite.y, false, false)){
						os.player.SetHit((fireBall[i].startX-fireBall[i].targetX)>0?-1:1, 2, -4, 20, false, Hurt.Source.hostile, false);
						os.player.ApplyEffectFlame(60);
					}
					if(fireBall[i].sprite.time>fireBall[i].lifeTime/2
						&& os.playerOnB && !os.playerB.IsDashing(false) && os.playerB.noHurt==0 && os.playerB.health>0 && !player.dontRevive
						&& os.CheckPointCollidePlayer(os.playerB, fireBall[i].sprite.x, fireBall[i].sprite.y, false, false)){
						os.playerB.SetHit((fireBall[i].startX-fireBall[i].targetX)<=0?1:-1, 1, -2, 20, false, Hurt.Source.hostile, false);
						os.playerB.ApplyEffectFlame(60);
					}
					fireBall[i].sprite.time++;
					// Frames 21 and 22 alternate every 3 frames while rising, and 19 and 20 while
					// falling.
					fireBall[i].sprite.SetSprite(flameFrames[(fireBall[i].sprite.time>fireBall[i].lifeTime/2 ? 19 : 21)+(fireBall[i].sprite.time/3)%2]);
					// Once past lifeTime, it impacts with sound and three debris pieces, then
					// switches to the drip state.
					if(fireBall[i].sprite.time>fireBall[i].lifeTime){
						snd.PlayLevelGameSound("LavaImpact", fireBall[i].sprite.x-os.GetPlayerCenterX());
						for(int j=0; j<3; j++){
							os.flyingObjects.StartDebris(1, fireBall[i].sprite.x, fireBall[i].sprite.y, Random.Range(-4, 4), Random.Range(-4, 0), 0, 0, 480);
						}
						fireBall[i].sprite.status="drip";
						fireBall[i].sprite.time=0;
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// After the cauldron breaks, the top, the bucket and the remaining links fall with 0.1 gravity
	/// and 1% horizontal drag. Each splashes as it crosses the lava at 458 and is removed. Only
	/// every fifth link splashes.
	/// </summary>
	private void DoDebris(){
		if(stage<=1){
			return;
		}
		if(cauldronTop!=null){
			cauldronTop.SetPos(cauldronTop.x+cauldronTop.speedX, cauldronTop.y+cauldronTop.speedY);
			cauldronTop.speedY+=0.1f;
			cauldronTop.speedX*=0.99f;
			if(cauldronTop.y+cauldronTop.speedY>=458 && cauldronTop.y<458){
				os.effects.AddEffect(splashFrames, 6, cauldronTop.x+cauldronTop.speedX*6, cauldronTop.y+5, 0, 0, Random.value<0.5f ? -1 : 1, null, "Walls", -9, 0);
				snd.PlayLevelGameSound("LavaImpact", cauldronTop.x-os.GetPlayerCenterX());
			}
			if(cauldronTop.y>500){
				cauldronTop.Kill();
				cauldronTop=null;
			}
		}
		if(cauldron!=null){
			cauldron.SetPos(cauldron.x+cauldron.speedX, cauldron.y+cauldron.speedY);
			cauldron.speedY+=0.1f;
			cauldron.speedX*=0.99f;
			if(cauldron.y+cauldron.speedY>=458 && cauldron.y<458){
				os.effects.AddEffect(splashFrames, 6, cauldron.x+cauldron.speedX*6, cauldron.y+5, 0, 0, Random.value<0.5f ? -1 : 1, null, "Walls", -9, 0);
				snd.PlayLevelGameSound("LavaImpact", cauldron.x-os.GetPlayerCenterX());
			}
			if(cauldron.y+cauldron.speedY>500){
				cauldron.Kill();
				cauldron=null;
			}
		}
		for(int i=0; i<chainLenght; i++){
			if(chain[i]!=null){
				chain[i].SetPos(chain[i].x+chain[i].speedX, chain[i].y+chain[i].speedY);
				chain[i].speedY+=0.1f;
				chain[i].speedX*=0.99f;
				if(chain[i].y>458){
					if(i%5==0){
						// Splash heights are staggered 0 to 14 pixels below the surface, with
						// sorting order adjusted to match.
						int transY=458+((i/3)*6%15);
						os.effects.AddEffect(splashFrames, 6, chain[i].x+chain[i].speedX*6, transY, 0, 0, Random.value<0.5f ? -1 : 1, null, "Walls", transY-468, 0);
						snd.PlayLevelGameSound("LavaImpact", chain[i].x-os.GetPlayerCenterX());
					}
					chain[i].Kill();
					chain[i]=null;
				}
			}
		}
	}
	/// <summary>
	/// Faces the boss toward the cauldron's current x.
	/// </summary>
	private void LookAtCauldron(){
		if(x>cauldronTop.x){
			SetDir(-1, false);
		} else{
			SetDir(1, false);
		}
	}
	protected override void DoDying() {
		if(time == 1){
			// The alarm loop started in stage 3 is returned on the first dying frame.
			if(alertSource != null){
				snd.ReturnEnemyLoop(alertSource, true);
				alertSource = null;
			}
			//if swing is active, then it will do bad stuff when returning to object pool later. it will reference a attached transform
			swing.SetActive(false);
		}
		base.DoDying();
	}
	protected override void ReactToShot(int[] inHurtArray) {
		// While the cauldron top still exists, hits whose element 3 is at or below y - 3 ricochet
		// off metal instead of reaching the base reaction.
		if((cauldronTop!=null && inHurtArray[3]>=y-3)){
			snd.PlayHitMetal(cauldronTop.x-os.GetPlayerCenterX());
			os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
		} else{
			base.ReactToShot(inHurtArray);
		}
	}
	/// <summary>
	/// Fire never damages the boss. The first hit after the armor drops in stage 1 breaks the
	/// cauldron: it flings the bucket, top and outer links with the swing's last-frame velocity,
	/// removes the 17 inner links, and sends the boss jumping to the platform below.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal=0, int tDir=0) {
		if(inVer=="fire"){
			return false;
		}
		bool isHurt=base.DoGetHurt(inVer, inVal);
		if(stage==1 && enemyHealthbar.armorOn==false){
			stage++;
			talkNr=0;
			// Velocity is the position change since the last UpdateCauldron call. The bucket takes
			// half the horizontal and 1.2 times the vertical part.
			float cauldronSpeedX=cauldronTop.x-previousCauldronPos.x;
			float cauldronSpeedY=cauldronTop.y-previousCauldronPos.y;
			os.SetBountyHurt("bounty", 0.7f);
			motherFinishTalkTime=Time.time;
			
			os.StartBigExplosion(x, y, 1, 0, 0);
			cauldron.SetParent(main.gfx.levelSprite.transform, false);
			cauldron.SetPos(x-10, y+20);
			cauldron.SetSprite(frames[82]);
			cauldron.speedX=cauldronSpeedX/2f;
			cauldron.speedY=cauldronSpeedY*1.2f;
			
			cauldronTop.SetPosY(cauldronTop.y+60);
			cauldronTop.SetSprite(frames[83]);
			cauldronTop.speedX=cauldronSpeedX;
			cauldronTop.speedY=cauldronSpeedY;

			cauldron.SetLayer("Enemies1");
			gfx.SetNormalColor(cauldron.renderer);
			gfx.SetNormalColor(cauldronTop.renderer);
			for(int i=0; i<17; i++){
				chain[i].Kill();
				chain[i]=null;
			}
			// Each remaining link inherits the swing velocity scaled by its place along the chain,
			// so outer links fly faster.
			for(int i=17; i<chainLenght; i++){
				float chainPos=((0.53f)+(((i+1)/52f)*0.47f));
				chain[i].speedX=cauldronSpeedX*chainPos;
				chain[i].speedY=cauldronSpeedY*chainPos;
				chain[i].SetLayer("Enemies1");
			}

			SetHitSize(10, 10, 45, 0, true);
			playStatus="jump";
			SetAnim("landFromCauldron", false);
			enemy.SetLayer("Enemies1");
			time=0;
			// Left of platform 0's right edge the boss drops to 0, right of platform 2's left edge
			// to 2, otherwise to the raised middle platform 1, each clamped inside the bounds.
			if(x<rightXArray[0]){
				landX=Mathf.Clamp(x, leftXArray[0], rightXArray[0]);
				landY=platformYArray[0];
				SetPlatformNr(0);
			} else if(x>leftXArray[2]) {
				landX=Mathf.Clamp(x, leftXArray[2], rightXArray[2]);
				landY=platformYArray[2];
				SetPlatformNr(2);
			} else{
				landX=Mathf.Clamp(x, leftXArray[1], rightXArray[1]);
				landY=platformYArray[1];
				SetPlatformNr(1);
			}
			speedX=(landX-x)/jumpSpeed*dir;
			speedY=(landY-y)/jumpSpeed;
			// A plain landing with no hit. DoJump then ends it in the land state.
			hitLand=false;
			startY=y;
			easing.Start(0, jumpHeight, jumpSpeed/2, false, false, true);
			if(!voice.IsPlaying()){
				CommentHurt(inVer, inVal);
			}
		}
		return isHurt;
	}
	/// <summary>
	/// While the ease is running, its end value is retargeted every frame to the live camera target
	/// so it lands on a moving goal. After that, the camera follows directly. Both paths clamp the
	/// view and add the camera bounce.
	/// </summary>
	private void DoMoveCam(){
		if(!camEaseX.IsDone()){
			camPos=GetCamPos(true);
			camEaseX.UpdateEndValue(ClampedCameraX(camPos.x));
			camEaseY.UpdateEndValue(Mathf.Min(camPos.y, gfx.levelHeight-os.camHeight));
			os.camX=camEaseX.FrameEvent()+os.camBoingX.FrameEvent();
			os.camY=camEaseY.FrameEvent()+os.camBoingY.FrameEvent();
		} else{
			camPos=GetCamPos();
			os.camX=ClampedCameraX(camPos.x)+os.camBoingX.FrameEvent();
			os.camY=Mathf.Min(camPos.y, gfx.levelHeight-os.camHeight)+os.camBoingY.FrameEvent();
		}
		
	}
	/// <summary>
	/// Keeps the view's left edge at or right of 7344 level pixels and its right edge inside the
	/// level.
	/// </summary>
	private int ClampedCameraX(float inX){
		return (int)(Mathf.Clamp(inX, 7344*myRes, (gfx.levelWidth*myRes-gfx.screenWidth)));
	}
	protected override Vector2 GetCamPos(bool inInstant=false) {
		// lastX follows x through LimitSmoothTo (3*myRes, 20) unless inInstant snaps it, and both
		// camera axes are smoothed again by a factor of 8.
		lastX=inInstant ? x : os.LimitSmoothTo(3*myRes, lastX, x, 20);
		camPos=os.GetCamValues(0, lastX, 500, false, 0.8f, 0f);
		smoothCamX=os.SmoothTo(smoothCamX, camPos.x, 8);
		smoothCamY=os.SmoothTo(smoothCamY, camPos.y, 8);
		smoothCamPos.x=smoothCamX;
		smoothCamPos.y=smoothCamY;
		// An instant request also resets the smoothing state, so later frames smooth from the
		// snapped position.
		if(inInstant){
			smoothCamX=camPos.x;
			smoothCamY=camPos.y;
			smoothCamPos=camPos;
		}
		return smoothCamPos;
	}
	/// <summary>
	/// Kills every sprite and trap this class created, stops the alarm and releases camera control.
	/// The lava was handed to the level and is only dereferenced.
	/// </summary>
	public override void Kill() {
		base.Kill();
		flameFrames=null;
		holdingChainFrames=null;
		splashFrames=null;
		meltedFrames=null;
		if(holdingChain!=null){
			holdingChain.Kill();
			holdingChain=null;
		}
		if(swing!=null){
			swing.Kill();
			swing=null;
		}
		if(cauldronTop!=null){
			cauldronTop.Kill();
			cauldronTop=null;
		}
		if(cauldron!=null){
			cauldron.Kill();
			cauldron=null;
		}
		if(chain!=null){
			for(int i=0; i<chain.Length; i++){
				if(chain[i]!=null){
					chain[i].Kill();
				}
			}
			chain=null;
		}
		if(fireBall!=null){
			for(int i=0; i<fireBall.Length; i++){
				fireBall[i].sprite.Kill();
			}
			fireBall=null;
		}
		if(traps!=null) {
			for(int i=0; i<traps.Length; i++){
				if(traps[i]!=null){
					traps[i].Kill();
				}
			}
			traps=null;
		}
		os.objectMoveCam=false;
		if(alertSource!=null){
			snd.ReturnEnemyLoop(alertSource, true);
			alertSource = null;
		}
		lava = null;
	}
	/// <summary>
	/// Per-shot data for the pooled fireballs. As a struct it is changed through fireBall[i]
	/// directly, since a local copy would not write back to the array.
	/// </summary>
	private struct FireBall{
		public SpriteObject sprite;
		public int targetX;
		public int targetY;
		public int startX;
		public int startY;
		public int lifeTime;
	}
}
