/*
 * Plays a one-off scene in which a glider lands and its pilot throws out a "mac" pickup. All
 * coordinates are shifted by diffX and diffY. FrameEvent passes status through waitSecret,
 * waitPlayer, moveIn, getout and idle, and idle loops for good. Finding the secret shows a
 * message, and a player then climbing high enough brings the plane in. In DoGetOut the window and
 * avatar, both children of the plane's transform, play a keyframed exit, and the avatar then loops
 * an idle animation.
 */
using UnityEngine;
using System;

public class Plane1_4:GeneralObject{
	
	private Sprite[] frames;
	private SpriteObject plane;
	private SpriteObject window;
	private SpriteObject avatar;

	private string status;
	private int time;
	private Player player;

	/// <summary>
	/// Offsets added to every level coordinate below. For example, 1730+diffX gives the landing
	/// target x of 1395.
	/// </summary>
	private int diffX = -335;
	private int diffY = 176;
	
	
	//START FUNCTIONS**********************************************************

	public Plane1_4(Main inMain){

		SetGeneralVars(inMain,1680+diffX,144+diffY);

		//Load scene sound
		snd.AddLevelClip("SecretFound","Audio/Messages/SecretFound");
		snd.AddLevelClip("GliderPlane","Audio/Effects/Environment/GliderPlane");
		snd.AddLevelClip("SnakePlissken","Audio/Effects/Environment/SnakePlissken");
		snd.AddLevelClip("DoorSlideOpen","Audio/Effects/Environment/DoorSlideOpen");

		//Load sounds
		main.snd.AddLevelClipsFromId("mac");

		//Add art
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_1-3");

		//Add sprites
		plane = new SpriteObject(main,"plane",frames[19],(int) x,(int) y,null,"Enemies3");
		// These offsets are local to the plane's transform, so the window and avatar move with it.
		window = new SpriteObject(main,"window",frames[51],-75,-22,plane.GetTransform(),"Enemies3",10);
	 	avatar = new SpriteObject(main,"avatar",frames[56],-58,-24,plane.GetTransform(),"Enemies3",20);

		//Set defaults
		status = "waitSecret";
		time = 0;
		// This places the plane at (1065, 211), its starting point before it slides in.
		plane.SetPos(1400+diffX,35+diffY);

	}
	public override void Kill(){

		frames = null;

		//Kill plane
		if(plane != null){
			plane.Kill();
			plane = null;
		}
		//Kill window
		if(window != null){
			window.Kill();
			window = null;
		}
		//Kill avatar
		if(avatar != null){
			avatar.Kill();
			avatar = null;
		}

	}


	//FRAME FUNCTIONS*****************
	
	public override bool FrameEvent(){

		time++;

		if(status == "idle"){
			DoIdle();
		}
		else if(status == "moveIn"){
			DoMoveIn();
		}
		else if(status == "getout"){
			DoGetOut();
		}
		else if(status == "waitPlayer"){
			DoWaitPlayer();
		}
		else if(status == "waitSecret"){
			DoWaitSecret();
		}

		return isOK;
	}


	private void DoMoveIn(){

		// The plane eases toward x 1395. The move ends once it is within one pixel of the target,
		// as checked below.
		plane.SetPosX(os.LimitSmoothTo(4,plane.x,1730+diffX,20,0.2f));

		//Land effects
		if(plane.x < 1720 && time%5 == 0){

			os.AddLandEffect2((int) plane.x-75,30,1,false,true);

			//Play smoke
			if(time%10 == 0){ 
				os.flyingObjects.PlayEffectFromAnim(10001,plane.x-75,30+diffY-10,true,false);
			}
			else{
				os.flyingObjects.PlayEffectFromAnim(10001,plane.x-185,30+diffY-10,true,false);
			}
		}

		//Create debris
		if(time >= 100 && time%5 == 0){
			for(int a = 0; a < 2; a++){
				// From frame 100, two debris pieces spawn every fifth frame. The spawn x starts at
				// 1315 and moves one pixel per frame.
				os.flyingObjects.StartDebris(6,1650+diffX+(time-100)+UnityEngine.Random.Range(0f,5f),30+diffY,UnityEngine.Random.Range(0.5f,1f),UnityEngine.Random.Range(0f,0.3f));
			}
		}

		if(plane.x >= 1729+diffX){
			status = "getout";
			time = 0;
		}


	}
	private void DoGetOut(){

		// Keyframes run every 10 frames from time 1. Window sprites 52 to 55 open the door, and
		// the avatar appears at 31 and climbs out using sprites 57 to 64, adjusting its local
		// position as it goes.
		if(time == 1){
			window.SetSprite(frames[52]);
			snd.PlayLevelGameSound("DoorSlideOpen",0,1);
		}
		else if(time == 11){
			window.SetSprite(frames[53]);
		}
		else if(time == 21){
			window.SetSprite(frames[54]);
		}
		else if(time == 31){
			window.SetSprite(frames[55]);
			avatar.SetActive(true);
		}
		else if(time == 61){
			avatar.SetSprite(frames[57]);
		}
		else if(time == 71){
			avatar.SetSprite(frames[58]);
			avatar.SetPos(-52,-24);
		}
		else if(time == 81){
			avatar.SetSprite(frames[59]);
			avatar.SetPos(-49,-23);
		}
		else if(time == 91){
			avatar.SetSprite(frames[60]);
			avatar.SetPos(-51,-18);
		}
		else if(time == 101){
			avatar.SetSprite(frames[61]);
			avatar.SetPos(-54,-12);
		}
		else if(time == 111){
			avatar.SetSprite(frames[62]);
			avatar.SetPos(-53,-4);
		}
		else if(time == 121){
			avatar.SetSprite(frames[63]);
		}
		else if(time == 131){
			avatar.SetSprite(frames[64]);
		}
		else if(time == 171){
			avatar.SetSprite(frames[65]);
			snd.PlayLevelGameSound("SnakePlissken",0,1);
		}
		else if(time == 231){
			// The pickup is thrown from (1342, 210) as the avatar's throw sprites play.
			gfx.GetPickup("mac",1677+diffX,34+diffY,ScoreType.None,"throw",201,-1,0.3f);
			avatar.SetSprite(frames[66]);
		}
		else if(time == 241){
			avatar.SetSprite(frames[67]);
		}
		else if(time == 251){
			avatar.SetSprite(frames[68]);
		}
		else if(time == 280){
			status = "idle";
			time = 0;
		}

	}
	private void DoIdle(){

		// This is a 540-frame idle loop. Resetting time to 0 makes the next frame's time 1, which
		// restores sprite 70.
		if(time == 1){
			avatar.SetSprite(frames[70]);
		}
		else if(time == 120){
			avatar.SetSprite(frames[71]);
		}
		else if(time == 130){
			avatar.SetSprite(frames[72]);
		}
		else if(time == 215){
			avatar.SetSprite(frames[71]);
		}
		else if(time == 225){
			avatar.SetSprite(frames[70]);
		}		
		else if(time == 330){
			avatar.SetSprite(frames[69]);
		}
		else if(time == 420){
			avatar.SetSprite(frames[70]);
		}
		else if(time == 430){
			avatar.SetSprite(frames[71]);
		}
		else if(time == 440){
			avatar.SetSprite(frames[72]);
		}
		else if(time == 530){
			avatar.SetSprite(frames[71]);
		}
		else if(time == 540){
			time = 0;
		}

	}
	private void DoWaitPlayer(){

		player = os.GetClosestPlayer(1500+diffX,50+diffY,true);
		// Entry is triggered when the closest player to (1165, 226) rises above y 326.
		if(player.locY < (150+diffY)){
			status = "moveIn";
			time = 0;
			plane.SetActive(true);
			window.SetActive(true);
			snd.PlayLevelGameSound("GliderPlane",0,1);
		}

	}
	private void DoWaitSecret(){

		player = os.GetClosestPlayer(1500+diffX,50+diffY,true);
		// The secret counts once a player is at or above y 384 and left of x 1500. Only then does
		// waitPlayer begin.
		if(player.locY <= 384 && player.locX < 1500){
			os.showMessage.Show("SecretFound");
			status = "waitPlayer";
			time = 0;
		}

	}

}
