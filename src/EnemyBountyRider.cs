/*
 * A boss-type enemy using the resource name "EnemyAngel". It runs the same frame loop as the other
 * bounty enemy: hurt control, closest-player lookup, a dispatch on status, and shot checks while
 * canBeHurt is set. It also registers a "dying" animation, and its default spawn point sits near
 * the player start position it sets.
 */
using UnityEngine;

public class EnemyBountyRider:Enemy2{
	/// <summary>
	/// The default coordinates are used when the caller passes only Main.
	/// </summary>
	public EnemyBountyRider(Main inMain, int inX = 2640, int inY = 256):base(){
		SetEnemyVars(inMain, inX, inY, "EnemyAngel", null, false, 2, 60, 0);

		SetEmoticonVars(0f,-54f, 200);
		SetHurtControl(110f);
		SetPlayerStartPos(2512f, 256f, 1);
		SetHiddenRect(new Rect(7488f, 128f, 64f, 256f));
		SetEntranceRect(new Rect(256f, 0f, 1000f, 400f));
		status = "waitEntrance";
		anims.Add("intro", new int[]{0, 1000});
		anims.Add("idle", new int[]{0, 1000});
		anims.Add("dying", new int[]{0, 1000});
		SetDir(-1, false);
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
		// time was incremented earlier in FrameEvent, so this switch fires once, and StartIdle
		// sets time back to 0.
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
		// The sprite is drawn yOffset above the logical position.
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
