/*
 * Spawns, moves and recycles the falling scenery sprites of the shogun end fight. The constructor
 * builds every sprite up front: eight intro blocks, three six-slot pools (fast, medium, slow) and
 * a sixteen-slot background pool, all placed at -1000,-1000. The owner calls StartIntro and then
 * FrameEvent once per frame. FrameEvent always runs DoFastBlocks, which counts down one timer per
 * pool, reuses the next slot of that pool's ring, and moves every active block down by its speedY
 * until it drops below endBlocksY. StopBlocks ends spawning and lowers that cutoff, and the outro
 * clears startSlowBlocks to halt the slow and background pools earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShogunEndFightBlocks {
    public ShogunEndFightBlocks(Main inMain, ShogunEndFight inShogun) {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        myRes = gfx.myRes;
        shogun = inShogun;
        sprites = shogun.sprites;

        // blockSort has eight entries, so eight intro blocks are built; StartIntro and DoIntro
        // loop over exactly 8 and read introPos in x,y pairs, so all three must stay the same
        // length.
        blockLength = blockSort.Length;
        blocks = new SpriteObject[blockLength];
        for (int i = 0; i < blockLength; i++){
            StartBlock(i);
        }
        blocks[0].SetLayer("Walls");

        // Spawning is on from construction, so pooled blocks start falling on the first
        // FrameEvent, even during the intro. With the initial timers, the first background block
        // comes on frame 1, the first slow block on frame 20, the first medium one on frame 40 and
        // the first fast one on frame 60.
        startNewBlocks = true;

        // The fast, medium and slow pools all share this length of 6, and the ring counters for
        // those pools wrap at this value.
        fastBlockLength = 6;
        fastBlocks = new SpriteObject[fastBlockLength];
        medBlocks = new SpriteObject[fastBlockLength];
        slowBlocks = new SpriteObject[fastBlockLength];
        fastBlockSortLength = fastBlockSort.Length;
        for (int i = 0; i < fastBlockLength; i++){
            fastBlocks[i] = new SpriteObject(main, "fastblock", null, -1000, -1000, gfx.levelSprite.transform, "Walls", 1000, 1, 1, false);
            medBlocks[i] = new SpriteObject(main, "medblock", null, -1000, -1000, gfx.levelSprite.transform, "MidGround", 1000, 1, 1, false);
            slowBlocks[i] = new SpriteObject(main, "slowBlock", null, -1000, -1000, gfx.levelSprite.transform, "MidGround", 500, 1, 1, false);
        }

        // The background and slow orders are shuffled once per fight and then walked in order, so
        // each fight shows a different sequence without repeats until a list wraps.
        bgBlockSort = game.ShuffleIntArray(bgBlockSort);
        bgBlockSortLength = bgBlockSort.Length;
        bgBlockLength = 16;
        bgBlocks = new SpriteObject[bgBlockLength];
        for (int i = 0; i < bgBlockLength; i++){
            // All 16 background sprites are created up front, and StartBgBlock wraps its index at
            // bgBlockLength, so all of them are reused during play.
            bgBlocks[i] = new SpriteObject(main, "bgBlock", sprites[bgBlockSort[i]], -1000, -1000, gfx.levelSprite.transform, "MidGround", -100, 1, 1, false);
        }
        slowBlockSort = game.ShuffleIntArray(slowBlockSort);
        slowBlockSortLength = slowBlockSort.Length;
    }

    /// <summary>
    /// Intro block i uses sprite 5 + i, and blockSort[i] sets both its sort order and its fall
    /// speed. For example, i = 1 gives blockSort 6, so order -1006 and speedY -7.
    /// </summary>
    private void StartBlock(int i){
        SpriteObject block = new SpriteObject(main, "block", sprites[5 + i], -1000, -1000, gfx.levelSprite.transform, "MidGround", -(1000 + blockSort[i]), 1, 1, false);
        block.speedY = -(blockSort[i] + 1);
        blocks[i] = block;
    }

    /// <summary>
    /// Places all eight intro blocks at their fixed introPos coordinates and restarts the intro
    /// clock that DoIntro reads.
    /// </summary>
    public void StartIntro(){
        status = "intro";
        time = 0;
        for (int i = 0; i < 8; i++){
            SpriteObject sprObj = blocks[i];
            sprObj.SetPos(introPos[i * 2], introPos[i * 2 + 1]);
            sprObj.SetActive(true);
        }
    }

    public void StartPlay(){
        // The last intro block is reused as the play block rather than a new sprite being created.
        playBlock = blocks[7];
        playBlock.SetActive(true);
        SetNextBlock();
        status = PLAY;
    }

    private void SetNextBlock(){
        // The int overload of Random.Range excludes its upper bound, so the sprite index is 6..12
        // and the x offset is -200..199. The float overload gives a fall speed between -1 and -5.
        playBlock.SetSprite(sprites[UnityEngine.Random.Range(6, 13)]);
        playBlock.x = game.GetPlayerCenterX() + UnityEngine.Random.Range(-200, 200);
        playBlock.y = UnityEngine.Random.Range(900, 1200);
        playBlock.speedY = -UnityEngine.Random.Range(1, 5f);
    }

    /// <summary>
    /// Pooled blocks are updated before the status branch on every call, including before
    /// StartIntro, when status is still null and neither branch runs.
    /// </summary>
    public void FrameEvent(){
        DoFastBlocks();
        if (status == PLAY){
            DoPlay();
        }else if (status == "intro"){
            DoIntro();
        }
    }

    private void DoIntro(){
        time++;
        // The blocks hold still for 180 frames, then fall with a quadratic ramp.
        if (time < 180){return;}
        // Worked example: at time 280 the factor is 100*100/10000 = 1, so a block with speedY -8
        // moves 8 units that frame. At time 400 the factor is 4.84.
        float diffF = (time - 180)*(time - 180) / 10000f;
        for (int i = 0; i < 8; i++){
            SpriteObject sprObj = blocks[i];
            sprObj.SetPosY(sprObj.y + sprObj.speedY * diffF);
        }
        // StartPlay runs after blocks[i] is hidden, so when i reaches 7 the block just hidden is
        // made active again as the play block.
        if (time == 400){
            for (int i = 0; i < 8; i++){
                blocks[i].SetActive(false);
                StartPlay();
            }
        }
    }

    private void DoPlay(){

    }

    private void DoFastBlocks(){
        if (startNewBlocks){
            fastBlockTime--;
            if (fastBlockTime <= 0){
                // Fast blocks come every 40..99 frames and medium blocks every 30..49, while the
                // main spawn flag is set.
                fastBlockTime = UnityEngine.Random.Range(40, 100);
                StartFastBlock();
            }

            medBlockTime--;
            if (medBlockTime <= 0){
                medBlockTime = UnityEngine.Random.Range(30, 50);
                StartMedBlock();
            }
            // Slow and background blocks also need startSlowBlocks. bgBlockTime starts at 0, so a
            // background block appears on the first frame this branch runs.
            if (startSlowBlocks){
                slowBlockTime--;
                if (slowBlockTime <= 0){
                    slowBlockTime = UnityEngine.Random.Range(30, 50);
                    StartslowBlock();
                }
                bgBlockTime--;
                if (bgBlockTime <= 0){
                    bgBlockTime = UnityEngine.Random.Range(100, 120);
                    StartBgBlock();
                }
            }
        }
            
        SpriteObject fBlock;
        // Fast, medium and slow blocks are moved and deactivated in this loop.
        for (int i = 0; i < fastBlockLength; i++){
            fBlock = fastBlocks[i];
            if (fBlock.isActive){
                fBlock.SetPosY(fBlock.y + fBlock.speedY);
                fBlock.time++;
                // version marks a swoosh sprite (set in StartFastBlock). The camera bounce and
                // sound fire once, on the sixth frame of the block's fall. At -40 per frame from y
                // 700, that is y 460.
                if (fBlock.time == 6 && fBlock.version == 1){
                    shogun.BounceCam(2, 6);
                    // The second argument is the block's x relative to the player center;
                    // Random.Range(1,4) picks clip 1..3.
                    snd.PlayLevelGameSound("Swoosh" + UnityEngine.Random.Range(1,4) + "EnemyShogunEndFight", fBlock.x - game.GetPlayerCenterX(), 1);
                }
                // With the default cutoff of -100, a fast block lives about 21 frames (700 - 40*21
                // = -140). That is well under the 40-frame minimum gap, so its slot is free again
                // before reuse.
                if (fBlock.y < endBlocksY){
                    fBlock.SetActive(false);
                }
            }

            fBlock = medBlocks[i];
            if (fBlock.isActive){
                fBlock.SetPosY(fBlock.y + fBlock.speedY);
                // A medium block at -6 per frame needs 134 frames to pass -100. With gaps of 30
                // frames or more, at most five are alive at once, which fits the six slots.
                if (fBlock.y < endBlocksY){
                    fBlock.SetActive(false);
                }
            }

            fBlock = slowBlocks[i];
            if (fBlock.isActive){
                fBlock.SetPosY(fBlock.y + fBlock.speedY);
                // A slow block at -3 per frame needs 267 frames to pass -100. Spawns 30..49 frames
                // apart can return to a slot whose previous block is still falling, and that block
                // is then moved back to y 700.
                if (fBlock.y < endBlocksY){
                    fBlock.SetActive(false);
                }
            }
        }

        for (int i = 0; i < bgBlockLength; i++){
            fBlock = bgBlocks[i];
            if (fBlock.isActive){
                fBlock.SetPosY(fBlock.y + fBlock.speedY);
                if (fBlock.y < endBlocksY){
                    fBlock.SetActive(false);
                }
            }
        }
    }

    private void StartFastBlock(){
        // The ring counter starts at -1, so the first spawn uses slot 0. It wraps at the shared
        // pool length of 6.
        fastBlockNr ++;
        if (fastBlockNr >= fastBlockLength){
            fastBlockNr = 0;
        }
        SpriteObject fBlock = fastBlocks[fastBlockNr];
        // Each fast block takes a random entry from fastBlockSort and a random scale of 2.5..4.
        int spr = fastBlockSort[UnityEngine.Random.Range(0, fastBlockSortLength)];
        float scale = UnityEngine.Random.Range(2.5f, 4f);
        fBlock.SetSprite(sprites[spr]);
        fBlock.SetPos(shogun.GetRandomX(), 700);
        fBlock.SetScale(scale);
        fBlock.speedY = -40;
        fBlock.time = 0;
        // Only sprites listed in swooshBlocks get version 1, which enables the sixth-frame bounce
        // and sound in DoFastBlocks.
        fBlock.version = swooshBlocks.Contains(spr) ? 1 : 0;
        fBlock.SetActive(true);
    }

    private void StartMedBlock(){
        medBlockNr ++;
        if (medBlockNr >= fastBlockLength){
            medBlockNr = 0;
        }
        SpriteObject mBlock = medBlocks[medBlockNr];
        // Medium sprites are drawn straight from indices 22..42 (upper bound excluded), not from a
        // sort list.
        mBlock.SetSprite(sprites[UnityEngine.Random.Range(22, 43)]);
        mBlock.SetPos(shogun.GetRandomX(), 700);
        mBlock.speedY = -6;
        mBlock.SetActive(true);
    }

    private void StartslowBlock(){
        slowBlockNr ++;
        if (slowBlockNr >= fastBlockLength){
            slowBlockNr = 0;
        }
        SpriteObject sBlock = slowBlocks[slowBlockNr];
        // The slow sprite list is walked in its shuffled order and wraps to the start after the
        // last entry.
        slowBlockSortNr ++;
        if (slowBlockSortNr >= slowBlockSortLength){
            slowBlockSortNr = 0;
        }
        sBlock.SetSprite(sprites[slowBlockSort[slowBlockSortNr]]);
        // Without a player, x centres on 400. Either way, an offset of -250..249 is added.
        sBlock.SetPos((shogun.player == null ? 400 : shogun.player.locX) + UnityEngine.Random.Range(-250, 250), 700);
        sBlock.speedY = -3;
        sBlock.SetActive(true);
    }

    private void StartBgBlock(){
        // bgBlockNr starts at 0, not -1, so the first background spawn uses slot 1 and slot 0
        // first comes up after the wrap.
        bgBlockNr ++;
        if (bgBlockNr >= bgBlockLength){
            bgBlockNr = 0;
        }
        bgBlockSortNr ++;
        if (bgBlockSortNr >= bgBlockSortLength){
            bgBlockSortNr = 0;
        }
        SpriteObject bgBlock = bgBlocks[bgBlockNr];
        // This overwrites the sprite given in the constructor, so only the spawn-time choice from
        // bgBlockSort is ever shown moving.
        bgBlock.SetSprite(sprites[bgBlockSort[bgBlockSortNr]]);
        bgBlock.SetPos((shogun.player == null ? 400 : shogun.player.locX) + UnityEngine.Random.Range(-250, 250), 700);
        // Background blocks fall at 0.8..2 units per frame. At the slowest, one takes 1000 frames
        // to pass -100, which is why this pool has 16 slots.
        bgBlock.speedY = UnityEngine.Random.Range(-2f, -0.8f);
        bgBlock.SetActive(true);
    }

    /// <summary>
    /// Spawning stops, and blocks already falling keep moving until they pass y -600 instead of
    /// -100.
    /// </summary>
    public void StopBlocks(){
        startNewBlocks = false;
        endBlocksY = -600;
    }

    /// <summary>
    /// Releases every pooled sprite. The null checks let the sprite arrays be skipped if they were
    /// never built or were already released.
    /// </summary>
    public void Kill(){
        main = null;
        game = null;
        gfx = null;
        snd = null;
        shogun = null;
        sprites = null;
        if (blocks != null){
            for (int i = 0; i < blockLength; i++){
                blocks[i].Kill();
            }
            blocks = null;
            playBlock = null;
        }
        if (fastBlocks != null){
            for (int i = 0; i < fastBlockLength; i++){
                fastBlocks[i].Kill();
                medBlocks[i].Kill();
                slowBlocks[i].Kill();
            }
            fastBlocks = null;
            medBlocks = null;
            slowBlocks = null;
        }
        if (bgBlocks != null){
            for (int i = 0; i < bgBlockLength; i++){
                bgBlocks[i].Kill();
            }
            bgBlocks = null;
        }
        if (swooshBlocks != null){
            swooshBlocks.Clear();
            swooshBlocks = null;
        }
    }

    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;
    private int myRes;
    private ShogunEndFight shogun;
    private string status;
    private int time;
    private SpriteObject[] blocks;
    private int blockLength;
    private Sprite[] sprites;
    /// <summary>
    /// blockSort is both the per-block sort offset and the fall speed (value + 1) of the eight
    /// intro blocks.
    /// </summary>
    private int[] blockSort = new int[]{0, 6, 7, 3, 5, 1, 2, 4};
    private int[] introPos = new int[]{422, 288, 172, 248, 350, 242, 150, 187, 226, 273, 295, 284, 544, 160, 478, 238};
    private static string PLAY = "play";
    private SpriteObject playBlock;
    private bool startNewBlocks;
    /// <summary>
    /// endBlocksY is the y below which any pooled block is deactivated. StopBlocks changes it.
    /// </summary>
    private int endBlocksY = -100;
    private SpriteObject[] fastBlocks;
    private int fastBlockLength;
    /// <summary>
    /// The pool ring counters start at -1 so that the pre-increment in each Start method lands on
    /// slot 0 first.
    /// </summary>
    private int fastBlockNr = -1;
    private int fastBlockTime = 60;
    private int medBlockTime = 40;
    private int medBlockNr = -1;
    private int slowBlockTime = 20;
    private int slowBlockNr = -1;
    private SpriteObject[] medBlocks;
    private SpriteObject[] slowBlocks;
    private SpriteObject[] bgBlocks;
    private int bgBlockLength;
    private int bgBlockNr;
    private int bgBlockTime;
    private int[] bgBlockSort = new int[]{6, 7, 8, 9, 10, 11, 12, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 36, 39};
    private int bgBlockSortNr = -1;
    private int bgBlockSortLength;
    
    private int[] fastBlockSort = new int[]{22, 23, 26, 27, 29, 30, 31, 33, 34, 43, 44};
    private int fastBlockSortLength;
    public bool startSlowBlocks = true;
    /// <summary>
    /// swooshBlocks lists the sprite indices that trigger the camera bounce and swoosh sound when
    /// spawned as fast blocks.
    /// </summary>
    private List<int> swooshBlocks = new List<int>(){
        44,
        43,
        22,
        29, 30, 31
    };

    private int[] slowBlockSort = new int[]{6, 7, 8, 9, 10, 11, 12, 22, 23, 24, 25, 26, 27, 28, 30, 32, 33, 34, 36, 39};
    private int slowBlockSortLength;
    private int slowBlockSortNr = -1;
}
