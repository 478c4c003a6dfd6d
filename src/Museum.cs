/*
 * Runs the museum set piece as two string state machines, both advanced once per frame by
 * DoFrameEvent: status drives the encounter and doorStatus drives the two security doors. A bomb
 * hit or a player walking up to the vase knocks it over. Once it lands, a left hidden area goes
 * up, music fades, the doors close and a looping alarm starts. Five enemy rounds follow, each
 * waiting until no hostiles remain in enemiesRect. The doors then reopen, tiles and hidden areas
 * are cleared, and status ends at "done". Kill, ActivateObject and InactivateObject keep the hurt
 * registration and hidden areas paired with the flags hiddenLeftOn and hiddenRightOn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Museum:GeneralObject{

	private Sprite[] frames;
	private SpriteObject doorLeft;
	private SpriteObject doorRight;
	private SpriteObject vase;

	private string status;
	private int time;

	private string doorStatus;
	private int doorTime;

	/// <summary>
	/// Indices into frames for the vase wobble. DoVase shows entry time/5 every fifth frame, and
	/// StartVaseCrash sets entry 0.
	/// </summary>
	private int[] vaseAnim = new int[] {37,36,38,36,37,38,39,40};

	private Rect hiddenRectRight;
	private Rect hiddenRectLeft;
	/// <summary>
	/// These flags record whether each rect is registered with os, so RemoveHidden removes only
	/// areas that were added.
	/// </summary>
	private bool hiddenRightOn;
	private bool hiddenLeftOn;
	/// <summary>
	/// Counts from 1. DoEnemies raises it after each cleared round and stops at 6, so rounds 1 to 5
	/// are fought.
	/// </summary>
	private int enemyRound = 1;
	/// <summary>
	/// Minimum frames an enemy round lasts before an empty enemiesRect can end it.
	/// </summary>
	private int enemyWaitTime = 300;

	private FlyingObjects flyingObjects;
	private AudioSource alarmSource;

	private bool alarmOn;
	private int alarmTime;

	private Rect enemiesRect;


	//START FUNCTIONS**********************************************************

	public Museum(Main inMain){

		// Arcade mode shortens the minimum round length to 180 frames.
		SetGeneralVars(inMain,3775,304);
		flyingObjects = os.flyingObjects;

		//Set enemy wait time based on game mode
		if(main.gameData.gameMode == GameMode.Arcade){
			enemyWaitTime = 180;
		}

		//Load art
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_4-3");

		//Set defaults
		hiddenRectLeft = new Rect(3440,0,12,512);
		hiddenRectRight = new Rect(4032,0,16,512);

		//Load sounds
		snd.AddLevelClip("MingVase","Audio/Effects/Environment/MingVase");
		snd.AddLevelClip("AlarmMuseum","Audio/Effects/Environment/AlarmMuseum");
		snd.AddLevelClip("SecurityDoor","Audio/Effects/Environment/SecurityDoor");
		snd.AddLevelClip("SecurityDoorOpen","Audio/Effects/Environment/SecurityDoorOpen");
		snd.AddLevelClip("SuspectsMuseum","Audio/Effects/Comments/Area4/SuspectsMuseum");

		//Set vase
		vase = new SpriteObject(main,"vase",frames[36],3775,282,null,"Level",100);

		status = "waitplayer";
		doorStatus = "waitclose";

		// Both door columns start with tile material 0 on the left and 2 on the right. The vase
		// landing later sets the left column to 2, and DoDoorOpen sets both back to 0.
		SetDoor(218,10,0);
		SetDoor(250,10,2);

		enemiesRect = new Rect(3470,0,560,512);

		//Start door
		doorLeft = new SpriteObject(main,"doorleft",frames[41],3467,162,null,"Walls",0);	
		doorRight = new SpriteObject(main,"doorright",frames[41],3990,162);

	}
	/// <summary>
	/// Writes inVal into a block of tiles two wide and five tall, whose top-left tile is (inX,inY).
	/// </summary>
	private void SetDoor(int inX,int inY,int inVal){

		for(int a = 0; a < 5; a++){
			os.SetTileMaterialFromXY(inX,inY+a,inVal);
			os.SetTileMaterialFromXY(inX+1,inY+a,inVal);
		}

	}	
	public override void Kill(){

		//Unregister
		os.RemoveCanBeHurt(this);

		//Kill variables
		frames = null;
		flyingObjects = null;
		// StopAlarm checks alarmOn itself, so it can be called here even if the alarm never
		// started.
		StopAlarm();

		//Kill vase
		if(vase != null){
			vase.Kill();
			vase = null;
		}
		//Kill door
		if(doorLeft != null){
			doorLeft.Kill();
			doorLeft = null;
		}
		//Kill door
		if(doorRight != null){
			doorRight.Kill();
			doorRight = null;
		}

		//Remove hidden areas
		RemoveHidden();

	}
	private void RemoveHidden(){
		if(hiddenLeftOn){
			os.RemoveHiddenAreaX(hiddenRectLeft);
			hiddenLeftOn = false;
		}
		if(hiddenRightOn){
			os.RemoveHiddenAreaX(hiddenRectRight);
			hiddenRightOn = false;
		}
	}
	public override void ActivateObject(){

		vase.SetActive(true);
		// The right hidden area and the hurt registration are re-added on every activation until
		// the encounter is done. The left area is added only when the vase lands.
		if(!hiddenRightOn && status != "done"){
			hiddenRightOn = true;
			os.AddHiddenAreaX(hiddenRectRight);
			os.AddCanBeHurt(this);
		}

	}
	public override void InactivateObject(){

		vase.SetActive(false);
		RemoveHidden();

	}



	//FRAME FUNCTIONS******************************************************

	public override void DoFrameEvent(){

		// time is increased before dispatch, so a state that resets time to 0 first sees 1 on the
		// next frame.
		time++;

		//Update enemies
		if(status == "enemies"){
			DoEnemies();
		}
		//Player too close
		else if(status == "waitplayer"){
			DoWaitPlayer();
		}
		//Crash vase
		else if(status == "vase"){
			DoVase();
		}
		//Start alarm
		else if(status == "startalarm"){
			DoStartAlarm();
		}
		//Wait for next round
		else if(status == "waitround"){
			DoWaitRound();
		}
		//Wait for door open
		else if(status == "waitopen"){
			DoWaitOpen();
		}

		//Update door
		if(doorStatus == "waitclose"){
			DoWaitClose();
		}
		if(doorStatus == "close"){
			DoDoorClose();
		}
		if(doorStatus == "open"){
			DoDoorOpen();
		}

	}


	private void DoWaitClose(){

		//Don't close door until wait
		if(status == "waitplayer"){
			return;
		}
		doorTime++;

		//Close door if player is near it
		if(Mathf.Abs(os.GetClosestPlayer(doorLeft.x,doorLeft.y,true).locX - doorLeft.x) < 70){
			StartDoorClose();
		}
		else if(Mathf.Abs(os.GetClosestPlayer(doorRight.x,doorRight.y,true).locX - doorRight.x) < 60){
			StartDoorClose();
		}
		else if(doorTime > 600){
			StartDoorClose();
		}

	}
	private void StartDoorClose(){

		// This guard makes repeat calls do nothing, for example from both DoWaitClose and
		// DoStartAlarm.
		if(doorStatus != "waitclose"){
			return;
		}

		doorStatus = "close";
		doorTime = 0;
		doorLeft.SetActive(true);
		doorRight.SetActive(true);

	}
	private void DoDoorClose(){

		doorTime++;

		//Frame 1
		if(doorTime == 5){
			doorLeft.SetSprite(frames[42]);
			doorRight.SetSprite(frames[42]);
			snd.PlayLevelGameSound("SecurityDoor",0,1);
		}
		//Frame 2
		else if(doorTime == 20){
			doorLeft.SetSprite(frames[43]);
			doorRight.SetSprite(frames[43]);
		}
		//Frame 3
		else if(doorTime == 30){
			doorLeft.SetSprite(frames[44]);
			doorRight.SetSprite(frames[44]);
			doorStatus = "closed";
		}

	}
	private void DoDoorOpen(){

		doorTime++;

		//Frame2
		if(doorTime == 10){
			doorLeft.SetSprite(frames[44]);
			doorRight.SetSprite(frames[44]);
		}
		//Frame 3
		else if(doorTime == 20){
			doorLeft.SetSprite(frames[43]);
			doorRight.SetSprite(frames[43]);
		}
		//Frame 4
		else if(doorTime == 30){
			doorLeft.SetSprite(frames[42]);
			doorRight.SetSprite(frames[42]);
			// The passage is cleared at the last open frame, and the door sprites hide 10 frames
			// later when doorStatus becomes "done".
			SetDoor(218,10,0);
			SetDoor(250,10,0);
			RemoveHidden();
		}
		else if(doorTime == 40){
			doorLeft.SetActive(false);
			doorRight.SetActive(false);
			doorStatus = "done";
		}

	}



	public override bool CheckBeHurt(Hurt.Standard inHurt){

		//Be hurt by bounty hunter bomb
		if(status == "waitplayer"){

			if(inHurt.type == "bomb"){

				//Make sure closest players is close to pull trigger
				if(os.GetClosestPlayer(x,y,true).locX > 3532){
					StartVaseCrash();
					return true;
				}
			}
		}

		return false;

	}

	private void StartVaseCrash(){

		//Turn off hurt
		os.RemoveCanBeHurt(this);

		//Set status
		snd.PlayLevelGameSound("MingVase",(x-os.GetPlayerCenterX()),1);
		status = "vase";
		time = 0;
		vase.SetSprite(frames[vaseAnim[0]]);

	}
	private void DoWaitPlayer(){

		//Check if player gets close to vase
		Player player = os.GetClosestPlayer(vase.x,vase.y,true);
	  // locY must equal 304 exactly, the vase's floor, and locX must be past vase.x - 32, which is
	  // 3743.
	  if(player.locY == 304 && player.locX > (vase.x - 32)){
			StartVaseCrash();
		}

	}
	private void DoVase(){

		//Frame updates
		if(time < 40 && (time%5) == 0){
			vase.SetSprite(frames[vaseAnim[(time/5)]]);
		}
		//Fall
		if(time >= 40){
			// The fall speeds up by one pixel per frame. From y 282 the total drop reaches 1, 3, 6
			// … 28, so by time 47 y passes 304 and is snapped back to 304.
			vase.SetPosY(vase.y+(time-40));

			//Hit ground
			if(vase.y >= 304){

				//Create broken debris
				for(int a = 0; a < 6; a++){

					// Six passes launch 12 pieces: debris 7 drifts left of the vase and debris 8
					// drifts right.
					flyingObjects.StartDebris(7,vase.x-UnityEngine.Random.Range(1,5),vase.y-UnityEngine.Random.Range(1f,6f),-UnityEngine.Random.Range(0.2f,2),-UnityEngine.Random.Range(1f,3f),0,0,480);
					flyingObjects.StartDebris(8,vase.x+UnityEngine.Random.Range(1,5),vase.y-UnityEngine.Random.Range(1f,6f),UnityEngine.Random.Range(0.2f,2),-UnityEngine.Random.Range(1f,3f),0,0,480);

				}

				//Turn off vase
				vase.SetSprite(frames[52]);
				vase.SetPosY(304);

				status = "startalarm";
				time = 0;
				os.BounceCam(0,3);

				//Put hidden area up
				hiddenLeftOn = true;
				os.AddHiddenAreaX(hiddenRectLeft);

				//Play Message
				if(!os.levelPersistentFlags.Contains("VaseBreak")){
					Player player = os.GetClosestPlayer(vase.x,vase.y,true);
					if(player.InPlay()){
						snd.PlayPlayerLevelClip(player,"special",false,true,true,"MuseumTrigger");
						os.levelPersistentFlags.Add("VaseBreak");
					}
				}

				//Set door
				SetDoor(218,10,2);

				//Move player so they can't get locked out
				if(os.playerOnA && os.player.locX < 3540){
					os.player.SetPlayerPos(3540,240,1);
				}
				if(os.playerOnB && os.playerB.locX < 3540){
					os.playerB.SetPlayerPos(3540,240,1);
				}

			}

		}


	}
	private void DoStartAlarm(){

		//Fade music
	 	if(time < 120){
			// Music fades linearly over 120 frames. For example, at time 60 the volume is 0.5.
			snd.SetGameMusicVolume(1-(time/120f));
		}

		//Close door
		if(time == 60){
			StartDoorClose();
		}

		//Play alarm
		if(time >= 120){
			alarmOn = true;
			alarmSource = snd.StartEnemyLoop("AlarmMuseum",0,"level");
			StartWaitNextRound();
			main.snd.StartEpicMusic(true);
    	    os.SetBountyHurt("museum0",0.5f);
		}

	}
	private void DoAlarm(){

		alarmTime++;

		//Start fade
		if(alarmTime > 480){
			// The volume falls from 1 at alarmTime 480 to 0 at 840. For example, at 660 it is 1 -
			// 180/360 = 0.5.
			alarmSource.volume = 1-(alarmTime-480)/360f;

			//End alarm
			if(alarmTime >= 840){
				StopAlarm();
			}

		}

	}
	private void StopAlarm(){

		if(alarmOn){
			snd.ReturnEnemyLoop(alarmSource);
			alarmSource = null;
			alarmOn = false;
		}

	}
	private void DoEnemies(){

		//Check for next round
		if(time > enemyWaitTime && os.GetActiveHostilesinRect(enemiesRect) == 0){

			enemyRound++;
			if(enemyRound < 6){
				StartWaitNextRound();
			}
			else{
				status = "waitopen";
				time = 0;
			}
		}

	}
	private void StartWaitNextRound(){

		status = "waitround";
		time = 0;

	}
	private void DoWaitRound(){

		//Play museum comment
		if(time == 180 && enemyRound == 1){			
			snd.PlayLevelGameSound("SuspectsMuseum",0,1);
		}
		if(time == 240 && enemyRound == 1){
	  	os.SetBountyHurt("museumdoor",0.5f);
		}
		//Next round
		if(time >= 300){

	  	os.SetBountyHurt("museum" + enemyRound,0.5f);

			status = "enemies";
			time = 0;

		}

	}


	private void DoWaitOpen(){

		//Come on message
		if(time == 80){
			Player player = os.GetRandomPlayer();
			if(player.InPlay()){
				snd.PlayPlayerLevelClip(player,"special",false,true,true,"AfterShootOut3");
			}
		}

		//Fade
		if(time <= 120){
			snd.SetGameMusicVolume(1-(time/120f));
		}
		//Start opening
		if(time == 120){
			snd.PlayLevelGameSound("SecurityDoorOpen",0,1);
			snd.GotoLevelMusic();
			snd.SetGameMusicVolume(1);
			StopAlarm();
			doorStatus = "open";
			doorTime = 0;
			// Sends both alarm events to every object in os.objectArray.
			KillAlarmAnimations();
		}

		// The encounter ends only when DoDoorOpen finishes, 40 frames after opening starts.
		if(doorStatus == "done"){
			status = "done";
		}

	}

	private void KillAlarmAnimations(){

		//Convert enemies back to normal
		List<GeneralObject> objects = os.objectArray;
		int max = objects.Count;
		for(int a = 0; a < max; a++){
			objects[a].EventCall("museumalarm1");
			objects[a].EventCall("museumalarm2");
		}

	}

}
