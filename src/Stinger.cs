/*
 * Drives a homing rocket that turns toward the closest player and steers with capped speed. It
 * explodes on contact, when shot, on a wall or a moving object, or when its countdown ends. Start
 * arms it and starts a looping engine sound once. DoPlay, called once per frame, beeps near the
 * end, steers, moves the sprite and its flame, drops smoke, checks for hits and updates the loop's
 * volume and pan. A TargetMarker follows the player from frame 60, and Kill releases everything.
 */
using UnityEngine;

class Stinger {
    private Main main;
    private Game game;
    private Gfx gfx;
    private TargetMarker marker;
    public bool active;
    private float angle;
    private float x, y;
    private float speedX, speedY;
    private int timer;
    /// <summary>
    /// Shifts the countdown: with addedTime 100 the beeps start at timer 362 and the rocket
    /// detonates at 400.
    /// </summary>
    public int addedTime = 0;
    private Boing boingX = new Boing(0.8f, 1);
    private Boing boingY = new Boing(0.9f, 1);
    private SpriteObject stinger;
    private SpriteObject stingerFire;
    private Sprite[] sprites;
    private Sprite[] effectArray;
    private Player player;
    private int smokeTime;
    private const int detonationTime = 500;
    private AudioSource loopSource;
    public bool lockedVol;
    public bool paused;
    string smokeLayer = "Effects";
    
    /// <summary>
    /// inSprite needs four entries, one for each tilt within a quarter turn.
    /// </summary>
    public Stinger(Main inMain, params Sprite[] inSprite) {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        sprites = inSprite;
        marker = new TargetMarker(main);
        stinger = new SpriteObject(main, "EnemyStinger");
        stinger.Start(x, y, 0, 0, inSorting:"Enemies1", inLiveTime:480);
        stinger.SetSortingOrder(-2);
        stinger.SetSprite(sprites[0]);
        stinger.SetActive(false);
        stingerFire = new SpriteObject(main, "StingerFire");
        stingerFire.Start(x, y, 0, 0, inSorting:"Enemies1", inLiveTime:480);
        stingerFire.SetSortingOrder(-1);
        stingerFire.SetActive(false);
        effectArray = gfx.GetEffectFrames(new []{ 254, 255, 256 });
        boingX.Start(-3);
        boingY.Start(-2);
    }

    public void Start(float inX, float inY, float inSpeedX, float inSpeedY, float inAngle, bool inPaused = false) {
        active = true;
        paused = inPaused;
        
        // Parked far off-screen until the first DoPlay places it.
        stinger.SetPos(-1000, -1000);
        stingerFire.SetPos(-1000, -1000);
        stinger.SetActive(true);
        stingerFire.SetActive(true);
        stinger.SetLayer("Enemies1");
        stingerFire.SetLayer("Enemies1");
        smokeLayer = "Effects";
        angle = inAngle;
        x = inX;
        y = inY;
        speedX = inSpeedX;
        speedY = inSpeedY;
        timer = 0;
        gfx.SetNormalColor(stinger.renderer);
        
        // The engine loop is kept across restarts and is only started when none is running.
        if (loopSource == null) loopSource = main.snd.StartEnemyLoop("StingerLoop", x - game.GetPlayerCenterX(), "level");
    }

    public void SetLayers(string inLayer, string inSmokeLayer) {
        stinger.SetLayer(inLayer);
        stingerFire.SetLayer(inLayer);
        smokeLayer = inSmokeLayer;
    }

    public bool DoPlay() {
        if (!active) return false;
        // A paused stinger stays active but neither moves nor counts down.
        if (paused) return true;

        timer++;
        player = game.GetClosestPlayer(x, y, true);

        // Red tint with a beep at 462, 478 and 492 and the normal colour again at 472, 484 and
        // 500, counted with addedTime included.
        switch (timer + addedTime) {
            case 462: 
            case 478: 
            case 492: 
                main.snd.PlayGameSound("Grenade_Beep", x - game.GetPlayerCenterX());
                gfx.SetRedColor(stinger.renderer);
                break;
            case 472:
            case 484: 
            case 500:
                gfx.SetNormalColor(stinger.renderer);
                break;
        }
        
        // The marker appears at frame 60 and then tracks a point 20 units above the player.
        if (timer > 60) marker.SetPos(player.locX, player.locY - 20);
        else if (timer == 60) {
            marker.Start(player.locX, player.locY - 20);
            timer = 60;
        }
        marker.DoPlay();
        
        // Bearing to that point in degrees 0–360, with y negated so that it grows counterclockwise
        // on screen, like angle.
        float stingerAngle = (360 - (Mathf.Atan2(player.locY - 20 - y, player.locX - x) * Mathf.Rad2Deg)) % 360;
        // This equals sin(stingerAngle − angle); its sign gives the turn direction.
        float angleSign = Mathf.Cos(Mathf.Deg2Rad * angle) * Mathf.Sin(Mathf.Deg2Rad * stingerAngle) - Mathf.Cos(Mathf.Deg2Rad * stingerAngle) * Mathf.Sin(Mathf.Deg2Rad * angle);
        // The plain difference of the two values caps the turn so it does not overshoot.
        float angleDif = Mathf.Abs(stingerAngle - angle);
        
        float distTowardsPlayer = Mathf.Sqrt(Mathf.Pow(x - player.locX, 2) + Mathf.Pow(y - (player.locY - 20), 2));

        // About a 0.4% chance per frame, while the rocket is more than 110 away and heading within
        // 60° of the player, for the furthest player to call out Incoming1 to Incoming3.
        if (distTowardsPlayer > 110 && angleDif < 60 && Random.value < 0.004f && main.snd.CheckGenericCommentTime(10)) {
            Player otherPlayer = game.GetFurthestPlayer(x, y);
            if (otherPlayer.InPlay(false, true)) {
                main.snd.PlayPlayerLevelClip(otherPlayer, "special", false, true, true, "Incoming" + Random.Range(1, 4));
                main.snd.SetGenericCommentTime(0);
            }
        }
        
        float speedAngle = Mathf.Sqrt(Mathf.Pow(speedX, 2) + Mathf.Pow(speedY, 2));
        // For the first 60 frames the rocket only drifts 0.5° per frame: up when angle is above 90
        // and down otherwise.
        if (timer < 60) {
            if (angle > 90) angle = (360 + angle + 0.5f) % 360;
            else angle = (360 + angle - 0.5f) % 360;
        }
        else if (stingerAngle > 360 - speedAngle * 6 || stingerAngle < 0 + speedAngle * 12 || (stingerAngle > 180 - speedAngle * 12 && stingerAngle < 180 + speedAngle * 6)) {
            // After that it turns by distance / 150 degrees per frame, and five times faster when
            // the bearing lies in a speed-scaled window around 0° or 180°; e.g. distance 300 gives
            // 2°, or 10° in the window, never more than angleDif.
            angle = (360 + angle + Mathf.Sign(angleSign) * Mathf.Min(distTowardsPlayer/150 * 5, angleDif)) % 360;
        }
        else {
            angle = (360 + angle + Mathf.Sign(angleSign) * Mathf.Min(distTowardsPlayer/150, angleDif)) % 360;
        }
        
        // Thrust of 0.5 along the heading; y is subtracted because game y grows downward.
        speedX += Mathf.Cos(Mathf.Deg2Rad * angle) * 0.5f;
        speedY -= Mathf.Sin(Mathf.Deg2Rad * angle) * 0.5f;

        
        speedAngle = Mathf.Sqrt(Mathf.Pow(speedX, 2) + Mathf.Pow(speedY, 2));
        // Caps the speed at 4.5 and keeps the direction, e.g. (4, 3) of length 5 becomes (3.6,
        // 2.7).
        if (speedAngle > 4.5f) {
            speedX *= 4.5f / speedAngle;
            speedY *= 4.5f / speedAngle;
        }

        // Rotation snaps to quarter turns and the sprite picks one of four tilts inside each,
        // giving 16 headings of 22.5°; e.g. angle 120 rotates 90° and offset 41.25 picks
        // sprites[1].
        stinger.sprite.transform.eulerAngles = new Vector3(0, 0, (int)((angle + 11.25f + 360) % 360) / 90 * 90);

        float offsetAngle = (angle + 90 + 11.25f) % 90;
        if (offsetAngle < 22.5) stinger.SetSprite(sprites[0]);
        else if (offsetAngle < 45) stinger.SetSprite(sprites[1]);
        else if (offsetAngle < 67.5) stinger.SetSprite(sprites[2]);
        else stinger.SetSprite(sprites[3]);

        stingerFire.SetSprite(effectArray[timer / 2 % 3]);
        x += speedX;
        y += speedY;

        stinger.SetPos(x, y);
        // The flame sits 10 units behind the rocket along the heading rounded to 22.5°.
        stingerFire.SetPos(x - (int)(Mathf.Cos(Mathf.Deg2Rad * ((int)(Mathf.FloorToInt((angle + 11.25f) / 22.5f) * 22.5f))) * 10F), y + (int)(Mathf.Sin(Mathf.Deg2Rad * ((int)(Mathf.FloorToInt((angle + 11.25f) / 22.5f) * 22.5f))) * 10F));

        smokeTime++;
        // Smoke goes out every second frame, jittered by the two Boing offsets.
        if (smokeTime == 2) {
            game.effects.AddEffect("smoke4", 6, stingerFire.x + boingX.FrameEvent(), stingerFire.y + boingY.FrameEvent(), 0, 0, inLayer:smokeLayer); 
            smokeTime = 0;
        }

        var hit = game.CheckGotShot(1, x - 12, x + 12, y - 12, y + 12, true);
        var moveObjectType = game.GetMoveObjectType(x, y);
        bool hitMovingObject = (moveObjectType != "PlatformBounce" && moveObjectType != null);
        // Any of these ends the flight with a damaging explosion and returns false. Moving objects
        // other than PlatformBounce count as hits, and the hurt check only runs after frame 60.
        if (hit != null || (timer > 60 && game.CheckIfDoBeHurt(x, y, "checkhit")) || game.CheckPointCollidePlayers(x, y, false, true) || hitMovingObject || game.IsLocWall(x, y) || timer + addedTime >= detonationTime) {
            ExplodeStinger(true);
            return false;
        }

        if(loopSource != null) {
            // The distance weights y by 1.5 and uses range 500, and the pan reaches ±1 at 250
            // units. While SetVolume's lock is set, the distance volume is skipped.
            if (!lockedVol) loopSource.volume = main.snd.GetDistanceVolume(Mathf.Sqrt(Mathf.Pow(x - game.GetPlayerCenterX(), 2) + Mathf.Pow((y - game.GetPlayerCenterY()) * 1.5f, 2)), 500);
            loopSource.panStereo = (x - game.GetPlayerCenterX()) / 250;
        }
        
        return true;
    }

    public void StopStinger() {
        StopSoundLoopInstant();
        active = false;
        stinger.SetActive(false);
        stingerFire.SetActive(false);
        marker.Stop();
    }

    private void ExplodeStinger(bool inDoDamage) {
        // Stops the loop, sprites and marker before the explosion starts.
        StopStinger();
        if (inDoDamage) {
            game.StartBigExplosion(new Hurt.Bomb(x, y, 100, Hurt.Source.hostile, Hurt.Target.everyone), 1, 0, 0, "Effects", true);
            return;
        }
        game.StartBigExplosion(x, y, 1, 0, 0, "Effects", true);
    }
    
    public void SetVolume(float inVolume) {
        lockedVol = true;
        if (loopSource != null) loopSource.volume = inVolume;
    }
    
    public void SetRegularVolume() {
        lockedVol = false;
    }

    /// <summary>
    /// The loop is stopped before main is cleared, since StopSoundLoopInstant needs main.snd.
    /// </summary>
    public void Kill() {
        marker.Kill();
        marker = null;
        StopSoundLoopInstant();
        effectArray = null;
        stinger.Kill();
        stinger = null;
        stingerFire.Kill();
        stingerFire = null;
        sprites = null;
        effectArray = null;
        main = null;
        gfx = null;
        game = null;
    }

    public void StopSoundLoopInstant() {
        if (loopSource == null) return;
        main.snd.StopEnemyLoopInstant(loopSource, "");
        loopSource = null;
    }
}
