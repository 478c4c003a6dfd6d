/*
 * A boss-type enemy run by a string state machine. Each frame, FrameEvent updates hurt control and
 * hit flash and picks the closest player. It then dispatches on status to the entrance, intro,
 * start-play, play or dying step, and checks for shots only while canBeHurt is set. Once play
 * starts, it stays in the idle play state, keeping its sprite placed and updating the boss health
 * bar.
 */
using UnityEngine;

public class EnemyBountyEmpty:Enemy2{
	public EnemyBountyEmpty(Main inMain, int inX, int inY):base(){
		SetEnemyVars(inMain, inX, inY, "", null, false, 2, 60, 0);

		SetEmoticonVars(0f,-54f, 200);
		SetHurtControl(110f);
		SetPlayerStartPos(7592f, 352f, 1);
		SetHiddenRect(new Rect(7488f, 128f, 64f, 256f));
		SetEntranceRect(new Rect(7520f, 0f, 1000f, 400f));
		status = "waitEntrance";
		anims.Add("intro", new int[]{0, 1000});
		anims.Add("idle", new int[]{0, 1000});
		SetDir(-1, false);
		// The sprite is drawn yOffset above the logical y position.
		enemy.SetPos(x, y-yOffset);
		SetHitSize(10, 10, 50, 0, true);
		
	}
	
	public override bool FrameEvent(){
		DoHurtControlFrameEvent();
		time ++;
		CheckHitFlash();
		PanVoice();

		player = os.GetClosestPlayer(x, y, true);
		if(status == Enemy2.PLAY){
			DoPlay();
		}else if(status == "startPlay"){
			DoStartPlay();		
		}else if(status == "waitEntrance"){
			DoWaitEntrance();
		}else if(status == "intro"){
			DoIntro();
		}else if(status == "dying"){
			DoDying();
		}
		if(canBeHurt){
			CheckShot();
		}
		return base.FrameEvent();
	}
	private void DoStartPlay(){
		// The state switches to play only on the frame where time has just reached 1; StartIdle
		// then resets time to 0.
		if(time == 1){
			status = Enemy2.PLAY;
			StartIdle();
		}
		UpdateAnim();
	}
	private void DoPlay(){
		if(playStatus == "idle"){
			DoIdle();
		}
		UpdateAnim();
		enemy.SetPos(x, y-yOffset);
		enemyHealthbar.BossFrameEvent();
	}
	private void StartIdle(){
		time = 0;
		SetAnim("idle", false);
		playStatus = "idle";
	}
	private void DoIdle(){
	}
}
