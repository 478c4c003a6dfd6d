/*
 * Drives one segmented flying enemy made of a head sprite, a twelve-sprite tail and a bomb glow,
 * all created once in the constructor and reused by each Start call. Each frame, FrameEvent
 * animates the head and runs the behaviour named by status: enter, snake, follow or flyby.
 * UpdateTail then records the head position in a ring buffer, and the tail segments read it back
 * with growing delays. Damage or touching the player leads to StartBurn, after which DoBurn
 * removes the segments one by one before SetInactive hides everything. Until Start sets isActive,
 * FrameEvent does nothing.
 */
using UnityEngine;

public class EnemyDragon : Hurtable{

  private SpriteObject sprite;
  private string status="enter";
  private int time;  
  private float maxSpeed=2.0f;
  private Sprite[] frames;
  private Sprite[] burnFrames;
  private SpriteObject bomb;
  private int bombTime;
  
  private EnemyYuudai yuudai;
  private bool isActive;

  //snake
  private Boing boingY;
  private float newBoingY;
  private Easing easeY;
  private Easing easeX;
  private float speedX;
  private float speedY;
  private float lastX;
  private int dir;
  private int snakeTime=180;
  private int snakePart=45;
  private float boingPart;
  private int headAnimNr;
  
  private int nr;
  private float toY;

  private int tailSpeed;
  private int tail2Speed;
  private SpriteObject[] tail;
  /// <summary>
  /// Ring buffer of past head positions. UpdateTail writes it backwards, so higher indices (after
  /// wrapping) hold older frames.
  /// </summary>
  private DragonPosition[] dragonPositions;
  private int dragonPosLength;
  private int dragonPosNr;
  private int tailLength;

  private bool burn;
  private int burnTime;
  
  private int ver;
  private int hitVal;

  private AudioSource attackLoop;
  private bool attackLoopOn;
  
  public EnemyDragon(Main inMain, EnemyYuudai inYuudai, int inNr, int inVer=0){
    tailLength=12;
    // Six entries per segment covers the longest delay UpdateTail reads, which is at most 55
    // entries behind the newest one.
    dragonPosLength=tailLength*6;
    dragonPosNr=dragonPosLength;
    nr=inNr;
    ver=inVer;
    this.SetGeneralVars(inMain, 0,0);
    yuudai=inYuudai;
    frames=yuudai.frames;

    burnFrames=gfx.GetEffectFrames(93,94,95,96,97,98,99,100);

    snd.AddLevelClip("DragonAttack", yuudai.voiceAddress+"DragonAttack");
    for(int a=1; a<4; a++){
      snd.AddLevelClip("DragonBomb"+a, yuudai.voiceAddress+"DragonBomb"+a);
    }
    
    // Each ver selects its own block of 11 frames: head 54–57, body 58, near-end 59, tail end
    // 60–63, all plus 11*ver. The nr*200 sorting offset keeps each dragon in its own band, with
    // the head drawn above its tail.
    sprite=new SpriteObject(main, "dragon", frames[54+11*ver], 0, 0, null, "Enemies1", 100+nr*200);
    easeY=new Easing(0);
    easeX=new Easing(0);
    dragonPositions=new DragonPosition[dragonPosLength];
    for(int a=0; a<dragonPosLength; a++){
      DragonPosition dPos=new DragonPosition();
      dPos.x=0;
      dPos.y=0;
      dPos.boingY=0;
      dragonPositions[a]=dPos;
    }
    boingY=new Boing(0.01f, 1);
    boingY.Start(10);
    tail=new SpriteObject[tailLength];
    // The first nine segments use the body frame and the next two the near-end frame. The last
    // segment uses the tail-end frame, which FrameEvent animates together with the head.
    for(int a=0; a<tailLength-3; a++){
      tail[a]=new SpriteObject(main, "tail", frames[58+11*ver], 0, 0, null, "Enemies1", 90-a+nr*200);
    }
    for(int a=tailLength-3; a<tailLength-1; a++){
      tail[a]=new SpriteObject(main, "tail", frames[59+11*ver], 0, 0, null, "Enemies1", 90-a+nr*200);
    }
    tail[tailLength-1]=new SpriteObject(main, "tail", frames[60+11*ver], 0, 0, null, "Enemies1", 80+nr*200);

    // The bomb glow is parented to the head, so it follows it, and is drawn one order above it.
    bomb=new SpriteObject(main, "dragonbomb", frames[64], -20, 1, sprite.GetTransform(), sprite.renderer.sortingLayerName, sprite.renderer.sortingOrder+1);

  }

  /// <summary>
  /// Lays the history out as a straight line, one unit apart, trailing the given point. It steps by
  /// the dir field, so Start sets dir before calling it.
  /// </summary>
  public void ClearPositions(float inX=0, float inY=0, int inDir=1){
    for(int a=0; a<dragonPosLength; a++){
      dragonPositions[a].x=inX-a*dir;
      dragonPositions[a].y=inY;
      dragonPositions[a].boingY=0;
    }    
  }


  public void Start(float inX, float inY, float inToY, int inDir, string inVer="enter", float inSpeed=2){
    isHostile=true;
    this.x=inX;
    this.y=inY;
    toY=inToY;
    dir=inDir;
    if(inDir==1) SetHitSize(40, 0, 20, 20, true);
    else SetHitSize(0, 40, 20, 20, true);
    SetBulletHitSize(20*dir+12, -20*dir+12, 25, 25);
    health=os.gameValues.GetEnemyHP("Dragon");
    hitVal=0;
    sprite.SetActive(true);
    sprite.SetPos(x, y);
    sprite.SetDir(dir);
    bomb.SetActive(true);
    bomb.SetAlpha(0);
    status=inVer;
    time=0;
    maxSpeed=inSpeed;
    // Faster dragons snake for less time: speed 2 gives snakeTime 180 and snakePart 45, speed 4
    // gives 140 and 35.
    snakeTime=(int)(180-(maxSpeed-2)*20);
    snakePart=snakeTime/4;
    // Delay in frames between tail segments. Speed 2 gives tailSpeed 5 and tail2Speed ceil(3.0)=3;
    // speed 4 gives 4 and ceil(2.4)=3.
    tailSpeed=(int)os.LimitVal(6-inSpeed*0.5f, 1, 5);
    tail2Speed=Mathf.CeilToInt(tailSpeed*0.6f);
    speedX=maxSpeed*0.8f;
    boingY=new Boing(0.01f*(inSpeed/2.0f), 1);
    boingY.Start(10);
    ClearPositions(inX, inY, inDir);
    for(int a=0; a<tailLength; a++){
      tail[a].SetActive(true);
      tail[a].SetDir(dir);
      tail[a].SetPos(inX, inY);
      tail[a].status="run";
    }
    gfx.SetNormalColor(sprite.renderer);
    burn=false;
    // UpdateTail decrements before writing, so the first entry lands at tailLength-1.
    dragonPosNr=tailLength;
    isActive=true;
    
    SetCanBeHurt(true);

  }

  
  public override bool FrameEvent(){

    if(!isActive) return false;
    time++;

    // A hit tints the head for 5 frames, and the normal colour comes back when the count reaches
    // zero.
    if(hitVal>0){
      hitVal--;
      if(hitVal==0){
	gfx.SetNormalColor(sprite.renderer);
      }
    }
    
    if(!burn){
      // Cycles 0..23 and changes frame every 6 frames, so the head and tail end each loop through
      // four frames.
      headAnimNr++;
      if(headAnimNr>=24) headAnimNr=0;
      if(headAnimNr%6==0){
	sprite.SetSprite(frames[54+11*ver+headAnimNr/6]);
	tail[tailLength-1].SetSprite(frames[60+11*ver+headAnimNr/6]);
      }
    }

    if(attackLoopOn){
      // The attack sound is panned by horizontal distance from the player centre, 200 units per
      // full step, limited to ±0.8.
      attackLoop.panStereo=os.LimitVal((x-os.GetPlayerCenterX())/200.0f, -0.8f, 0.8f);
    }
    
    if(status=="enter"){
      DoEnter();
      if(canBeHurt) CheckShot();
    }
    else if(status=="snake"){
      DoSnake();
      if(canBeHurt) CheckShot();
    }
    else if(status=="follow"){
      DoFollow();
      if(canBeHurt) CheckShot();
    }
    else if(status=="flyby"){
      DoFlyBy();
      if(canBeHurt) CheckShot();
    }

    // The tail is updated after movement so the newest history entry is this frame's position. The
    // head gets only half the bob that is stored for the tail.
    UpdateTail();
    sprite.SetPos((int)x, (int)(y+newBoingY*0.5f));

    if(burn){
      DoBurn();
    }
    else if(time>60){
      if(dir==-1 && tail[tailLength-1].x<os.GetPlayerCenterX()-500){
	SetInactive();
	return false;
      }
      else if(dir==1 && tail[tailLength-1].x>os.GetPlayerCenterX()+500){
	SetInactive();
	return false;
      }
      else{
	CheckCloseExplode();
      }
    }

    // Returns false while burning, and also after a despawn or when inactive.
    return !burn;
    
  }

  protected override void DoHurtShot(int[] inHurtArray){
    if(status=="kill") return;
    base.DoHurtShot(inHurtArray);
  }

  private void CheckStartBurn(){
    // At zero health the hit tint is cleared and burning starts. Otherwise the head flashes for 5
    // frames.
    if(health<=0){
      health=0;
      gfx.SetNormalColor(sprite.renderer);
      StartBurn();
      hitVal=0;
    }
    else{
      hitVal=5;
      gfx.SetHitColor(sprite.renderer);
    }
  }

  private void StartAttackLoop(){
    // The guard keeps at most one attack source; StopAttackLoop hands it back to snd and clears
    // the flag.
    if(!attackLoopOn){
      attackLoop=snd.StartEnemyLoop("DragonAttack", 0, "level", 1f);
      attackLoop.loop=false;
      attackLoopOn=true;
    }
  }
  private void StopAttackLoop(){
    if(attackLoopOn){
      snd.ReturnEnemyLoop(attackLoop);
      attackLoop=null;
      attackLoopOn=false;
    }
  }

  
  private void SetInactive(){
    for(int a=0; a<tailLength; a++){
      tail[a].SetActive(false);
    }
    bomb.SetActive(false);
    sprite.SetActive(false);
    isActive=false;
    status="killed";
    time=0;
    StopAttackLoop();
  }

  private void UpdateTail(){
    dragonPosNr--;
    if(dragonPosNr<0) dragonPosNr=dragonPosLength-1;
    // The bob scales with current speed relative to maxSpeed, but never below half, which also
    // covers the negative speeds that occur while snaking.
    boingPart=speedX/maxSpeed;
    if(boingPart<0.5f) boingPart=0.5f;
    newBoingY=boingY.FrameEvent()*boingPart;
    dragonPositions[dragonPosNr].x=(int)x-26*dir;
    dragonPositions[dragonPosNr].y=(int)y;
    dragonPositions[dragonPosNr].boingY=newBoingY;
    // Segment a reads the entry tailSpeed*(a+1) frames old. With tailSpeed 5, segment 0 lags 5
    // frames and segment 8 lags 45.
    for(int a=0; a<tailLength-3; a++){
      UpdateTailPart(a, dragonPosNr+tailSpeed+tailSpeed*a);      
    }
    for(int a=0; a<3; a++){
      // The last three segments continue from the ninth delay with tail2Speed spacing. With 5 and
      // 3 the lags are 49, 52 and 55, so the tail end packs tighter.
      UpdateTailPart(tailLength-3+a, dragonPosNr+(tailLength-3)*tailSpeed+(tailSpeed-1)+tail2Speed*a);
    }
  }
  private void UpdateTailPart(int inTailNr, int inTailPos){
    // One subtraction is enough because the index is at most 71+55=126, which is less than twice
    // 72.
    if(inTailPos>=dragonPosLength) inTailPos-=dragonPosLength;
    DragonPosition dPos=dragonPositions[inTailPos];
    tail[inTailNr].SetPos(dPos.x, dPos.y+dPos.boingY);
  }

  private void DoEnter(){
    x+=speedX*dir;
    // Snaking begins once the dragon is within 160 units of the player horizontally and past x
    // 6746.
    if(Mathf.Abs(x-yuudai.player.locX)<160 && x>6746){
      // It does not switch while yuudai is in a tornado and the player's locY is within 8 of
      // toY-24.
      if(!yuudai.DoingTornado() || !(Mathf.Abs((yuudai.player.locY-toY+24))<8)){
	SetStatus("snake");
	easeY.Start(y, (int)toY, snakeTime);
	easeX.Start(x, (int)x+60*dir, snakePart);
	easeX.FrameEvent();
      }
    }
  }

  private void DoSnake(){
    // With maxSpeed 2 and snakePart 45, speedX drops by 2/54 per frame for 76 frames, from 1.6 to
    // about -1.2. The dragon briefly drifts backwards, then regains speed by 2/63 per frame up to
    // maxSpeed.
    if(time<snakePart*1.7f) speedX-=maxSpeed/(snakePart*1.2f);
    else if(speedX<maxSpeed) speedX+=maxSpeed/(snakePart*1.4f);
    // The attack sound starts at frame snakePart*2, which is frame 90 at speed 2.
    if(time==snakePart*2) StartAttackLoop();
    x+=speedX*dir;
    y=easeY.FrameEvent();
  }

  private void DoFollow(){
    x+=speedX*dir;
    // On the first frame of a cycle, the dragon eases 48 units toward the player over 60 frames if
    // the player is more than 20 units above or below.
    if(time==1){
      int playY=(int)yuudai.player.locY-20;
      if(playY<y-20) easeY.Start(y, (int)y-48, 60);
      else if(playY>y+20) easeY.Start(y, (int)y+48, 60);
    }
    y=easeY.FrameEvent();
    // At frames 39, 129 and so on, while the player is still ahead, time is reset so the next
    // frame picks a new height.
    if(time%90==39){
      if((dir==1 && yuudai.player.locX>x-20) || (dir==-1 && yuudai.player.locX<x+20)){
	time=0;
      }
    }
  }

  
  private void DoFlyBy(){
    x+=speedX*dir;
  }

  private void SetStatus(string inStatus){
    status=inStatus;
    time=0;
  }

  public void StartBurn(){
    burn=true;
    burnTime=0;
    isHostile=false;
    os.StartBigExplosion(new Hurt.Bomb(sprite.x-12*dir, sprite.y+10, 120, Hurt.Source.hostile, Hurt.Target.everyone, 40), 1, 0, 0, "Level", true, 0, 0, 1, true);
    os.BounceCam(5, 10);
    for(int a=0; a<tailLength; a++){
      // Staggers the segments 3 frames apart, so DoBurn removes segment 0 first and the tail end
      // 33 frames later.
      tail[a].animTime=-a*3;
    }
    SetCanBeHurt(false);
    StopAttackLoop();
  }

  /// <summary>
  /// Only produces the blast and smoke. It leaves health, burn and the active state as they are.
  /// </summary>
  public void InstantExplode(){
    if(isHostile && health>0){
      os.StartBigExplosion(new Hurt.Bomb(sprite.x-12*dir, sprite.y+10, 120, Hurt.Source.hostile, Hurt.Target.everyone, 40), 1, 0, 0, "Level", true, 0, 0, 1, true);
      for(int a=0; a<tailLength; a++){
	os.effects.AddEffect("smoke2", 4, tail[a].x-8, tail[a].y-10);
      }
    }
  }

  private void DoBurn(){
    burnTime++;
    if(burnTime==8){
      sprite.SetSprite(null);
      bomb.SetActive(false);
    }
    int animT;
    for(int a=0; a<tailLength; a++){
      tail[a].animTime++;
      animT=tail[a].animTime;
      // Each segment passes animTime 1 once; it is hidden there with smoke, and the tail end also
      // gets extra smoke and flames.
      if(animT==1){
	os.effects.AddEffect("smoke2", 4, tail[a].x-8, tail[a].y-10);
	tail[a].SetActive(false);
	if(a==tailLength-1){
	  os.effects.AddEffect("smoke2", 5, tail[a].x-8-15*dir, tail[a].y-10);
	  os.effects.AddEffect("flame", 3, tail[a].x+Random.Range(-5,5)-20*dir, tail[a].y+Random.Range(-10,10));
	  os.effects.AddEffect("flame", 4, tail[a].x+Random.Range(-5,5)-20*dir, tail[a].y+Random.Range(-10,10));
	}
      }
      if(animT>=-12 && animT<=30 && animT%6==0){
	os.effects.AddEffect("flame", 3, tail[a].x+Random.Range(-10,10), tail[a].y+Random.Range(-10,10));
      }
    }
    // The tail end starts at -33, so burning ends after 64 frames.
    if(tail[tailLength-1].animTime>30){
      SetInactive();
    }
  }

  private void CheckCloseExplode(){
    Player closePlayer=yuudai.player;
    float distance;
    // Touch zone: within 20 units horizontally of a point 20 behind the head, and from 10 above to
    // 50 below its sprite y.
    if(Mathf.Abs(x-20*dir-closePlayer.locX)<20 && closePlayer.locY>sprite.y-10 && closePlayer.locY<sprite.y+50 ){
      StartBurn();
    }
    else{
      bombTime++;
      if(bombTime==3){
	bomb.SetAlpha(0);
      }
      if(bombTime>6){
	distance=Mathf.Abs(x-20*dir-closePlayer.locX)+Mathf.Abs(y-closePlayer.locY);
	// Closer players make the glow blink faster. At distance 40, bTime is 20 and the cycle resets
	// after about 9 frames. At 120 or more, bTime is 0 and the count climbs one per frame to 30.
	int bTime=30-(int)os.LimitVal(distance/4, 0, 30);
	bombTime+=bTime;
	if(bombTime>=30){
	  bombTime=0;
	  if(distance<250){
	    bomb.SetAlpha(1);
	    float vol=1-distance/150f;
	    if(attackLoopOn){
	      int nr;
	      // The bomb sound tier rises as the player gets closer, and it only plays while the
	      // attack loop exists.
	      if(distance<90) nr=3;
	      else if(distance<120) nr=2;
	      else nr=1;
	      snd.PlayLevelGameSound("DragonBomb"+nr, attackLoop.panStereo*250, vol);
	    }
	  }
	}
      }
    }
  }

  public override int GetAim(int inDir, float inX, float inY, bool inNotClose=false){
    // Returns 1 when inX is no more than 20 units past the head in the facing direction and inY is
    // within 25 of it.
    if(inDir==1 && inX>sprite.x+20) return 0;
    if(inDir==-1 && inX<sprite.x-20) return 0;
    if(Mathf.Abs(inY-sprite.y)>25) return 0;
    if(Mathf.Abs(inY-sprite.y)<-25) return 0;
    return 1;
  }

  protected override bool DoGetHurt(string inVer, int inVal=0, int inDir=0){
    health-=inVal;
    CheckStartBurn();
    return true;
  }

  public override bool CheckIfHurtable(){
    if(burn){
      return false;
    }
    if(status=="killed" || status=="dying" || status=="dead"){
      return false;
    }
    return true;
  }

  public override void Kill(){
    StopAttackLoop();
    // Destroys all sprites and releases the sound; after this the dragon cannot be started again.
    frames=null;
    if(sprite!=null){
      sprite.Kill();
      sprite=null;
    }
    if(bomb!=null){
      bomb.Kill();
      bomb=null;
    }
    if(tail!=null){
      for(int a=0; a<tailLength; a++){
	tail[a].Kill();
      }
      tail=null;
    }
    burnFrames=null;
    isActive=false;
    SetCanBeHurt(false);
  }

  private struct DragonPosition{
    public float x;
    public float y;
    public float boingY;
  }

}
