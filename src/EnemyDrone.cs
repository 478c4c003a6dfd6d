/*
 * Runs a single homing drone. Start launches it, each frame steers it toward the closest player,
 * and it ends either by exploding (shot, touched or hurt) or by breaking into debris (melee hit,
 * too much wall contact, or hunt mode ending). The sprite's isActive flag is the drone's live
 * state, and SetActive keeps hostility, the keep flags and hurtability in step with it. A looping
 * sound is fetched on start or reactivation and returned when the drone goes inactive.
 */
using UnityEngine;

public class EnemyDrone : Hurtable{

  private SpriteObject drone;
  private Sprite[] frames;

  private AudioSource droneSource;
  private bool attackLoopOn;
  private bool droneLight;
  
  private Player player;

  private int bombTime;
  /// <summary>
  /// Counts frames spent pushing into walls. Above 420 frames the drone breaks apart.
  /// </summary>
  private int collisionTime;
  
  public EnemyDrone(Main inMain, Sprite[] inFrames){
    this.SetGeneralVars(inMain, 0, 0);

    frames=inFrames;

    drone=new SpriteObject(main, "MechDrone", frames[33], 0, 0, null, "Enemies2", 0);

    SetActive(false);
    
  }

  public void Start(float inX, float inY, int inDir){
    // A drone that is already flying is not restarted.
    if(drone.isActive) return;
    os.ActivateObject(this);
    SetActive(true);
    x=inX;
    y=inY;
    drone.SetPos(x, y);
    bombTime=0;
    collisionTime=0;
    drone.time=0;
    drone.SetDir(inDir);
    drone.speedX=0;
    // Launches upward at 5. For the first 25 frames this speed decays by 0.9 per frame with no
    // steering.
    drone.speedY=-5;
    SetHitSize(12, 12, 12, 12, true);
    health=10;
    if(droneSource==null) droneSource=snd.StartEnemyLoop("DroneLoop", 0, "level", 0f);
    droneLight=false;
  }

  public override void StopHuntMode(){
    if(IsActive()) DisableDrone();
  }
  public override void ActivateObject(){
    if(drone.isActive){
      if(droneSource==null) droneSource=snd.StartEnemyLoop("DroneLoop", 0, "level", 0f);
    }
  }

  public override void InactivateObject(){
    snd.ReturnEnemyLoop(droneSource);
    droneSource=null;
  }

  public bool IsActive(){
    return drone.isActive;
  }

  public int GetTime(){
    return drone.time;
  }  
  public void SetTime(int inVal){
    drone.time=inVal;
  }

  public override bool FrameEvent(){

    if(!drone.isActive) return false;

    drone.time++;
    player=os.GetClosestPlayer(x, y, true);

    float speed;
    
    if(drone.time>25){
      // Horizontal speed decays slightly and gains 0.085 per frame toward the player. Vertical
      // speed gains at most 0.02 down or 0.03 up per frame toward 16 above the player's locY.
      drone.speedX=drone.speedX*0.995f+Mathf.Sign(player.locX-drone.x)*0.085f;
      drone.speedY=drone.speedY*0.993f+Mathf.Clamp(player.locY-16-drone.y, -0.03f, 0.02f);
      // Probes 15 units ahead on each axis. On a wall, speed is damped and pushed back by 0.3, so
      // the drone bounces off.
      if(os.IsLocWall(drone.x, drone.y+Mathf.Sign(drone.speedY)*15, false, false, false)){
	drone.speedY*=0.95f;
	drone.speedY-=0.3f*Mathf.Sign(drone.speedY);
	collisionTime++;
      }
      if(os.IsLocWall(drone.x+Mathf.Sign(drone.speedX)*15, drone.y, false, false, false)){
	drone.speedX*=0.95f;
	drone.speedX-=0.3f*Mathf.Sign(drone.speedX);
	collisionTime++;
      }
      bombTime++;
      if(bombTime==3){
	droneLight=false;
      }
      if(bombTime>6){
	float distance=Mathf.Abs(drone.x-player.locX)+Mathf.Abs(drone.y-(player.locY-16));
	int bTime=30-(int)os.LimitVal(distance/4, 0, 30);
	bombTime+=bTime;
	// Same distance-based blink timer as the dragon's, but it fires at 20. A distant drone blinks
	// about every 20 frames.
	if(bombTime>=20){
	  bombTime=0;
	  if(distance<250){
	    droneLight=true;
	    float vol=1-distance/150f;
	    if(droneSource){
	      int nr;
	      if(distance<90) nr=3;
	      else if(distance<120) nr=2;
	      else nr=1;
	      snd.PlayLevelGameSound("DroneBomb"+nr, droneSource.panStereo*250, vol);
	    }
	  }
	}
      }
      if(drone.speedX<0) drone.SetDir(-1);
      else drone.SetDir(1);
    }
    else if(drone.time==25){
      // At frame 25 the drone moves to the Enemies1 layer at order 132.
      drone.SetLayer("Enemies1");
      drone.SetSortingOrder(132);
    }
    else{
      drone.speedY*=0.9f;
    }

    speed=Mathf.Sqrt(drone.speedX*drone.speedX+drone.speedY*drone.speedY);
    // Caps speed at 5 while keeping direction; for example (8,6), with length 10, becomes (4,3).
    if(speed>5){
      drone.speedX=drone.speedX/speed*5;
      drone.speedY=drone.speedY/speed*5;
    }

    x=drone.x+drone.speedX;
    y=drone.y+drone.speedY;    
    drone.SetPos(x, y);

    droneSource.panStereo=(drone.x-os.GetPlayerCenterX())/150f;
    droneSource.volume=snd.GetDistanceVolume(drone.x-os.GetPlayerCenterX(), 250, 1, 0);
    
    // Frame 35 shows the bomb light. Otherwise frames 34 and 33 alternate every 5 frames.
    drone.SetSprite(frames[droneLight ? 35 : ((drone.time/5%2==0) ? 34 : 33)]);

    // A shot inside the 16×24 box or contact with a player explodes it.
    if(os.CheckGotShot(1, drone.x-8, drone.x+8, drone.y-12, drone.y+12, true) != null ||
       os.CheckPointCollidePlayers(drone.x, drone.y)){
      ExplodeDrone();
      return false;
    }
    else if(collisionTime>7*60){
      DisableDrone();
      return false;
    }
    
    return true;
    
  }


  public void ExplodeDrone(){
    SetActive(false);
    os.StartBigExplosion(new Hurt.Bomb(drone.x, drone.y+8, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1), 1, 0, 0, "Effects", true, 0, 0, 1, true);
    snd.ReturnEnemyLoop(droneSource);
    droneSource=null;
  }

  public void DisableDrone(){
    for(int a=0; a<20; a++){
      os.flyingObjects.StartDebris(12, drone.x, drone.y+Random.Range(-2f, 2f), Random.Range(-3f, 2f), Random.Range(-3f, 3f), 10, a/3, 120);
    }
    os.effects.AddEffect("smoke2", 4, drone.x-8, drone.y-8, 0, 0, 1, null, "Enemies1", 133);
    os.flyingObjects.StartLargeDebris(new Sprite[]{frames[33]}, drone.x, drone.y, drone.speedX, drone.speedY, drone.direction, 1, 5, 4, 0.6f).SetLayer("Enemies1", 132);
    SetActive(false);
    drone.time=0;
    snd.ReturnEnemyLoop(droneSource);
    droneSource=null;
  }
  

  protected void SetActive(bool inActive){
    // Does nothing when the state is unchanged. Going inactive also returns the sound loop through
    // InactivateObject.
    if(drone==null || drone.isActive==inActive) return;
    drone.SetActive(inActive);
    isHostile=inActive;
    keepActive=inActive;
    keepInactive=!inActive;
    if(inActive==true){
      SetCanBeHurt(true);
    }
    else{
      InactivateObject();
      SetCanBeHurt(false);
    }
  }
  
  public override int GetAim(int inDir, float inX, float inY, bool inNotClose=false){
    if(inDir==1 && inX>drone.x+20) return 0;
    if(inDir==-1 && inX<drone.x-20) return 0;
    if(Mathf.Abs(inY-drone.y)>25) return 0;
    if(Mathf.Abs(inY-drone.y)<-25) return 0;
    return 1;
  }

  protected override bool DoGetHurt(string inVer, int inVal=0, int inDir=0){
    // Any hurt explodes the drone at once, whatever inVal is; health is not consulted.
    ExplodeDrone();
    return true;
  }

  public override bool CheckIfHurtable(){
    if(!drone.isActive){
      return false;
    }
    return true;
  }
  
  public override void Kill(){
    if(drone==null){
      return;
    }
    SetCanBeHurt(false);
    if(droneSource!=null){
      snd.ReturnEnemyLoop(droneSource);
      droneSource=null;
    }
    frames=null;
    drone.Kill();
    drone=null;
  }

  protected override bool DoHurtMelee(Hurt.Melee inHurt, int inDir){
    // A melee hit knocks the drone away from the attacker at speed 6; the debris then inherits
    // that speed.
    drone.speedX=inHurt.x<drone.x ? 6 : -6;
    snd.PlayHitMetal(drone.x-os.GetPlayerCenterX());
    DisableDrone();
    return true;
  }
  
}
