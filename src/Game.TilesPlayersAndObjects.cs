/*
 * Answers tile and actor queries for a level stored as flat row-major arrays of tile material and
 * tint codes. Each array is indexed by row times tileLengthX plus column, and pixel positions
 * become tiles by integer division by tileSize. The IsGround, IsWall, IsHitWall and related
 * predicates group the material codes, and the Loc wrappers, the molotov fire spread and the
 * platform search all build on them. Bullets sit in bulletArray beside a separate bulletLength
 * counter, and play, active, idle and can-be-hurt objects likewise sit in lists paired with their
 * own length fields, so every add or remove must change the list and its counter together. Player
 * helpers choose between player and playerB from the playerOnA and playerOnB flags.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class Game : MonoBehaviour {

	public void StartMolotovFire(float inX, float inY, Hurt.Source inSource, int inDir=0, int inLength=380, bool inSound=true, bool inLong=false){
		// The cast binds to inX before the division, so x 100.7 becomes 100 and is then divided by
		// tileSize as an integer.
		int tileX = (int)inX/tileSize;
		int tileY = (int)inY/tileSize;

		// This one flag, taken from the centre tile, is passed to every GetFire call below, so all
		// flames share the centre's wall state.
		bool isWall = false;
		if(IsWall(GetTileMaterial(tileX,tileY),true)){
			isWall = true;
		}

		if(inSound){
			snd.PlayLevelGameSound("MolotovBurn",
				inX-GetPlayerCenterX(),1);
		}

		// Slot i covers the tile at column offset 5 minus i: slots 0 to 4 lie right (+5 to +1) and
		// 6 to 10 lie left (-1 to -5). Slot 5 is the burning tile itself and is never read.
		int[] checkTiles = new int[11]{0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 
			0};

		// A neighbour burns only when its tile is ground and the tile above it is not a wall. Each
		// slot is tested on its own, so an outer tile can light even when a nearer one does not.
		// With inDir 0 the spread covers -2 to +2, with 1 it covers -1 to +3, with -1 it covers -3
		// to +1, and inLong stretches a directed throw to +5 or -5.
		if(inLong && inDir>0 && IsGround(GetTileMaterial(tileX + 5,
			tileY),false) && !IsWall(GetTileMaterial(tileX+5,tileY-1),
			true)) {
			checkTiles[0] = 1;
		}

		if(inLong && inDir>0 && IsGround(GetTileMaterial(tileX + 4,
			tileY),false) && !IsWall(GetTileMaterial(tileX+4,tileY-1),
			true)) {
			checkTiles[1] = 1;
		}

		if(inDir>0 && IsGround(GetTileMaterial(tileX + 3,tileY),
			false) && !IsWall(GetTileMaterial(tileX+3,tileY-1),true)) {
			checkTiles[2] = 1;
		}

		if(inDir>-1 && IsGround(GetTileMaterial(tileX + 2,tileY),
			false) && !IsWall(GetTileMaterial(tileX+2,tileY-1),true)) {
			checkTiles[3] = 1;
		}
		if(IsGround(GetTileMaterial(tileX + 1,tileY),false) &&
			 !IsWall(GetTileMaterial(tileX+1,tileY-1),true)) {
			checkTiles[4] = 1;
		}
		if(IsGround(GetTileMaterial(tileX - 1,tileY),false) && 
			!IsWall(GetTileMaterial(tileX-1,tileY-1),true)) {
			checkTiles[6] = 1;
		}
		if(inDir<1 && IsGround(GetTileMaterial(tileX - 2,tileY),false)
		 && !IsWall(GetTileMaterial(tileX-2,tileY-1),true)) {
			checkTiles[7] = 1;
		}
		if(inDir<0 && IsGround(GetTileMaterial(tileX - 3,tileY),false) 
		&& !IsWall(GetTileMaterial(tileX-3,tileY-1),true)) {
			checkTiles[8] = 1;
		}
		if(inLong && inDir<0 && IsGround(GetTileMaterial(tileX - 4,
		tileY),false) && !IsWall(GetTileMaterial(tileX-4,tileY-1),
			true)) {
			checkTiles[9] = 1;
		}
		if(inLong && inDir<0 && IsGround(GetTileMaterial(tileX - 5,
		tileY),false) && !IsWall(GetTileMaterial(tileX-5,tileY-1),
			true)) {
			checkTiles[10] = 1;
		}
		// Seed for the centre flame: 0 when both direct neighbours burn, 1 when the left one does
		// not, and 2 when the right one does not; 2 wins when both are missing.
		int seed = 0;
		if(checkTiles[6]==0) {
			seed = 1;
		}
		if(checkTiles[4]==0) {
			seed = 2;
		}
		// The centre flame sits 8 px into its tile and passes zeros for the two arguments that the
		// outer flames fill with spacing values.
		effects.GetFire(tileX*tileSize+8,tileY*tileSize,inSource,0,0,
			isWall,inLength,seed);
		// Each outer flame gets a fourth argument that grows by 4 per tile (4 to 20) and a length
		// cut by 10 per tile, so with inLength 380 the tile at +3 gets 350. The last argument is 2
		// on the right and 1 on the left when the next outer slot is empty, which marks the end of
		// each chain; the outermost tiles always get it.
		if(checkTiles[0]==1) {
			effects.GetFire((tileX+5)*tileSize-16, tileY*tileSize,
				inSource, 20,(tileX+5)*tileSize, isWall,inLength-50,
				 2);
		}
		if(checkTiles[1]==1) {
			effects.GetFire((tileX+4)*tileSize-16, tileY*tileSize, 
				inSource, 16,(tileX+4)*tileSize, isWall,inLength-40,  
				checkTiles[0]==0?2:0);
		}
		if(checkTiles[2]==1) {
			effects.GetFire((tileX+3)*tileSize-16, tileY*tileSize, 
				inSource, 12,(tileX+3)*tileSize+2, isWall,   
				inLength-30, checkTiles[1]==0?2:0);
		}
		if(checkTiles[3]==1) {
			effects.GetFire((tileX+2)*tileSize-16, tileY*tileSize, 
				inSource, 8, (tileX+2)*tileSize+4, isWall, 
				inLength-20, checkTiles[2]==0?2:0);
		}
		if(checkTiles[4]==1) {
			effects.GetFire((tileX+1)*tileSize-8, tileY*tileSize, 
				inSource, 4, (tileX+1)*tileSize+6, isWall,
				inLength-10, checkTiles[3]==0?2:0);
		}
		if(checkTiles[6]==1) {
			effects.GetFire((tileX-1)*tileSize+16,tileY*tileSize, 
				inSource, 4, (tileX-1)*tileSize+10, isWall, inLength-10,
				 checkTiles[7]==0?1:0);
		}
		if(checkTiles[7]==1) {
			effects.GetFire((tileX-2)*tileSize+24, tileY*tileSize,
				inSource, 8, (tileX-2)*tileSize+12, isWall,  
				inLength-20,checkTiles[8]==0?1:0);
		}
		if(checkTiles[8]==1) {
			effects.GetFire((tileX-3)*tileSize+24, tileY*tileSize, 
				inSource,12, (tileX-3)*tileSize+14, isWall,  
				inLength-30, checkTiles[9]==0?1:0);
		}
		if(checkTiles[9]==1) {
			effects.GetFire((tileX - 4)*tileSize+24, tileY*tileSize,
				inSource, 16, (tileX-4)*tileSize+16, isWall, 
				inLength-40, checkTiles[10]==0?1:0);
		}
		if(checkTiles[10]==1) {
			effects.GetFire((tileX - 5)*tileSize+24, tileY*tileSize, 
				inSource, 20,(tileX-5)*tileSize+16, isWall,
				inLength-50, 1);
		}
	}


	/// <summary>
	/// Scans live bullets for the first one inside the box inX1..inX2, inY1..inY2. It returns 11
	/// values: damage, direction, x, y, list index (or -1 once consumed), age, weapon id, bullet
	/// type, owner number (3 when ownerless), knockback and an over-crate flag. Null means no hit.
	/// A bullet whose computed damage is 0 never produces a result.
	/// </summary>
	public int[] CheckGotShot(int inVer, float inX1, float inX2, 
		float inY1, float inY2, bool inKill, int inMinDist=0, 
		bool inCrate=false){
		if(bulletLength>0) {
			for(int a=0; a<bulletLength; a++) {
				Bullet b = bulletArray[a];
				// Ownerless bullets match inVer 3 and owned ones match 1; -1 accepts both.
				if((b.owner!=null?1:3)==inVer || inVer==-1) {
					// With inCrate the top edge is not enforced here, because the crate branch
					// below handles bullets above inY1 itself.
					if(!(b.y < inY1) || inCrate) {
						if(!(b.y > inY2)) {
							// The box accepts a bullet that crossed its far edge during its last
							// step. Moving right, x may reach inX2 plus speedX; moving left, x may
							// drop to inX1 plus speedX.
							if(b.speedX>=0) {
								if(b.x < inX1) {
									// A rightward bullet still short of the box but within 30 px
									// of it is flagged skipWall. The flag is not set for type 3,
									// weapon 1013, non-kill checks, or crate checks where the
									// bullet is above the crate top. In every case the bullet is
									// not yet a hit.
									if(!(b.x > inX1-30) || b.bulletVer==3 
									|| b.weaponId==1013 || !inKill || 
									(inCrate && !(b.y>=inY1))) {
										continue;
									} else{
										b.skipWall = true;
										continue;
									}
								} else if(b.x > inX2+b.speedX) {
									continue;
								}
							} else{	
								if(b.x < inX1+b.speedX || b.x > inX2) {
									continue;
								}
							}
							// In crate mode, a bullet older than 2 whose y is below inY1 minus 20
							// gets overCrate set to its time plus 10. This happens even when the
							// bullet is then skipped for being above the top.
							if(inCrate) {
								if(b.time>2 && b.y>inY1-20) {
									b.overCrate = b.time+10;
								}
								if(b.y<inY1) {
									continue;
								}
							}
							// Bullets whose time is below inMinDist are ignored unless duckShoot
							// is set.
							if(inMinDist>0 && !b.duckShoot) {
								if(b.time<inMinDist) {
									continue;
								}
							}
							
							int damage, direction = b.direction;
							int time2 = b.time;
							int weaponId = b.weaponId;

							// Damage and knockback come from the owner's player number (3 when
							// ownerless), the bullet's damage, the weapon id and the bullet's
							// time.
							damage = shoot.GetWeaponHurtPower(b.owner!=null?  
								b.owner.playerNr : 3, b.damage,weaponId,time2);
							int knockBack = shoot.GetWeaponKnockBack(
								b.owner!=null? b.owner.playerNr : 3,
								weaponId,
								time2);
							// The flag reads 1 while the stored mark is set and not below the
							// bullet's time. A bullet marked at time 5 (mark 15) reads 1 through
							// time 15 and 0 from 16.
							int overCrate = b.overCrate==0 || 
								(b.overCrate < b.time  )? 0 :1;
							// Kill mode consumes the bullet at once. It explodes if its type does,
							// and it is removed unless it is type 19, which stays in the list. The
							// returned index is -1 because the slot is no longer valid.
							if(inKill) {
								CheckBulletExplosion(b);
								if(b.bulletVer!=19) {
									b.End();
									bulletArray.RemoveAt(a);
									bulletLength--;
								}
								if(damage!=0) {
									return new int[]{damage, direction, 
									(int)b.x, (int)b.y, -1,  time2, 
									weaponId, b.bulletVer, 
									b.owner!=null ? b.owner.playerNr : 3,
									knockBack,overCrate};
								}
								// The list was shortened, so the index steps back to reach the
								// element that moved into this slot. Type 19 was not removed, so
								// the index stays and the loop moves on to the next bullet.
								if(b.bulletVer!=19) {
									a--;
								}
							}
							else{
								// Without inKill the bullet stays in place, and its index is
								// returned so the caller can pass it to KillBullet later.
								if(damage!=0) {
									return new int[]{damage, direction, 
										(int)b.x, (int)b.y,a,  time2, 
										weaponId, b.bulletVer, 
										b.owner!=null ? b.owner.playerNr : 3,
										knockBack,overCrate};
								}
							}
						}
					}
				}
			}
		}
		return null;
	}
	

	// check explosion and put to BigExplosion
	public void CheckBulletExplosion(Bullet inBullet){
		// Only types 13, 2 and 3 explode; any other type makes this a no-op. Player-owned bullets
		// pass a larger final Bomb value than ownerless ones: 65 against 50, or 50 against 40 for
		// type 3.
		int bulletVer = inBullet.bulletVer;
		float dirX = 0;
		string cam = "GUI";
		// dirX is the reverse of the bullet's direction only when it hit a wall, and 0 otherwise;
		// cam is GUI on both paths.
		if(inBullet.hitWall) {
			cam = "GUI";
			dirX = (0-(inBullet.direction));
		}
		if(bulletVer==13) {
			// Types 13 and 2 differ only in the third Bomb value, 200 against 180. The angle is 90
			// when dirX is positive and -90 otherwise, including when dirX is 0.
			StartBigExplosion(new Hurt.Bomb(inBullet.x, inBullet.y-10, 200, 
				inBullet.owner!=null? (Hurt.Source)inBullet.owner.playerNr: 
				Hurt.Source.enemy2, Hurt.Target.everyone, 
				inBullet.owner!=null?65:50), 1, 0, 0, cam, true, 
				dirX>0?90:-90, 0,1,true);

		} 
		else if(bulletVer==2) {
			StartBigExplosion(new Hurt.Bomb(inBullet.x, inBullet.y-10,180, 
				inBullet.owner!=null? (Hurt.Source)inBullet.owner.playerNr: 
				Hurt.Source.enemy2 ,Hurt.Target.everyone, 
				inBullet.owner!=null? 65:50), 1, 0,0, cam, true, 
				dirX>0?90:-90,0,1,true);
		} else if(bulletVer==3) {
			// If stepping back vertically leaves the hit-wall tile but stepping back horizontally
			// does not, the bullet entered through a floor or ceiling, so the sideways direction
			// is dropped.
			if(!IsLocHitWall(inBullet.x, inBullet.y-inBullet.speedY) && 
				IsLocHitWall(inBullet.x-inBullet.speedX, inBullet.y)) {
				dirX = 0;
			}
			// thumpRot is -90 for positive dirX, 90 for negative dirX and 0 for floor or ceiling
			// hits. Floor and ceiling hits also get -0.2 as the vertical argument instead of the
			// sideways dirX times 0.4.
			int thumpRot = 0;
			if(dirX>0) {
				thumpRot = 90*(-1);
			} 
			else if(dirX<0) {
				thumpRot = 90;
			}
			StartBigExplosion(new Hurt.Bomb(inBullet.x, inBullet.y-10,120, 
				inBullet.owner!=null? (Hurt.Source)inBullet.owner.playerNr: 
				Hurt.Source.enemy2, Hurt.Target.everyone, 
				inBullet.owner!=null?50:40), 2, dirX*0.4f,
				 dirX==0 ? -0.2f:0,cam, false, thumpRot,0,1,true);
			// The sound is panned by half the bullet's offset from the player centre.
			snd.PlayGameSound("Thumper_explosion",
			 (inBullet.x-GetPlayerCenterX())/2	);
		}
	}

	public void KillBullet(int inNr) {
		// -1 is the index CheckGotShot reports for a bullet it already removed, so passing its
		// result straight here returns without effect.
		if(inNr==-1) {
			return;
		}
		Bullet b = bulletArray[inNr];
		CheckBulletExplosion(b);
		b.End();
		bulletArray.RemoveAt(inNr);
		bulletLength--;
	}

	// for hitting camera
	public void BounceCam(float inX, float inY) {
		// Each axis is scaled by gfx.cameraShake and started only when non-zero. Vibration follows
		// inY alone: |inY|/60 goes through LimitVal with bounds 0.01..0.2 and 0.01..0.4, and fires
		// only above 0.01. An inY of 30 gives 0.2 and 0.4, while a purely sideways bump gives no
		// vibration.
		if(inX!=0) {
			camBoingX.Start(inX*gfx.cameraShake);
		}
		if(inY!=0) {
			camBoingY.Start(inY*gfx.cameraShake);
		}
		float power = LimitVal(Mathf.Abs(inY)/60, 0.01f, 0.2f);
		if(power>0.01f) {
			main.gamepad.Vibrate(0,power,LimitVal(Mathf.Abs(inY)/60,0.01f,
			 0.4f)); 
		}
	}

	public int GetTint(float inX, float inY) {
		// This is a row-major lookup with the row bounded by LimitInt to 0..maxY and the column to
		// 0..maxX. Mathf.Max keeps the final index from going negative.
		return levelTint[Mathf.Max(0,LimitInt((int)inY/tileSize,0,maxY)*
			tileLengthX+LimitInt((int)inX/this.tileSize,0,maxX))];
	
	}

	public void SetTint(SpriteRenderer r, int t) {
		Color newColor = r.color;
		// A value of 0 gives mid grey. Any other value is packed 0xRRGGBB, so 0xFF8000 gives red
		// 1, green about 0.5 and blue 0. Alpha is kept from the renderer's current colour.
		if(t==0) {
			newColor.r = 0.5f;
			newColor.g = 0.5f;
			newColor.b = 0.5f;
		}
		else{
			byte R = (byte)((t >> 16) & 0xFF);
			byte G=   (byte)((t >> 8) & 0xFF);
			byte B = (byte)(t & 0xFF);
			newColor.r = (float)R/255.0f;
			newColor.g = (float)G/255.0f;
			newColor.b = (float)B/255.0f;
		}
		r.color = newColor;
	}
	public int GetTileMaterial(int inX, int inY) {
		// Uses the same index as GetTint but in tile units. The setters below apply no row or
		// column bounds and floor only the whole index at 0.
		return levelMaterial[Mathf.Max(0, LimitInt(inY, 0, this.maxY)
			*tileLengthX+LimitInt(inX,0,maxX))];
	}

	public void SetTileMaterialFromLoc(int inX, int inY, int inMaterial) {
		// Takes pixel coordinates and divides each by tileSize before indexing.
		levelMaterial[Mathf.Max(0,((inY/tileSize)*
			tileLengthX+(inX/tileSize)))] = inMaterial;
	}

	public void SetTileMaterialFromXY(int inX, int inY, int inMaterial) {
		// Takes tile coordinates directly.
		this.levelMaterial[(Mathf.Max(0,
			inY*tileLengthX+inX) )] = inMaterial;
	}
		
	public void SetLevelmaterial(int inNr, int inMaterial) {
		this.levelMaterial[(Mathf.Max(0,inNr) )] = inMaterial;
	}

	// if falling down to death (99)
	public bool IsFallMaterial(int inVal) {
		if(inVal==99) {
			return true;
		}
		return false;
	}

	// if screaming
	public bool IsScreamMaterial(int inVal) {
		if(inVal==97) {
			return true;
		}
		return false;
	}

	// water
	public bool IsWaterMaterial(int inVal) {
		if(inVal==50) {
			return true;
		}
		return false;
	}

	// screaming or falling down
	public bool IsDyingMaterial(int inVal) {
		if(inVal==97) {
			return true;
		} else if(inVal==99) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The ground codes are 1, 2, 3, 5, 6, 7, 31, 32, 34, 35, 37, 38 and 51 to 55, and inPlayerOnly
	/// adds 96 and 98. Code 0 and every other code are not ground.
	/// </summary>
	public bool IsGround(int inVal, bool inPlayerOnly=false) {
		if(inVal==0) {
			return false;
		} 
		if(inVal==1) {
			return true;
		}
		if(inVal==2) {
			return true;
		} else if(inVal==3) {
			return true;
		}
		if(inVal==5) {
			return true;
		}
		if(inVal==6) {
			return true;
		}
		if(inVal==7) {
			return true;
		}
		if(inVal==31) {
			return true;
		}
		if(inVal==32) {
			return true;
		}
		if(inVal==34) {
			return true;
		}
		if(inVal==35) {
			return true;
		}
		if(inVal==37) {
			return true;
		}
		if(inVal==38) {
			return true;
		}
		if(inVal==51) {
			return true;
		} else if(inVal==52) {
			return true;
		}
		if(inVal==53) {
			return true;
		} else if(inVal==54) {
			return true;
		}
		if(inVal==55) {
			return true;
		}
		if(inPlayerOnly) {
			if(inVal==98 || inVal==96) {
				return true;
			}
		}
		return false;
	}

	// if wall material hit by bullets
	public bool IsHitWall(int inVal, bool inEnemyOnly=false) {
		// Bullet-blocking codes are 2, 4, 5, 6, 32, 35, 38, 51, 52 and 55, plus 56 with
		// inEnemyOnly. Code 4 stops bullets here but is neither ground nor an IsWall wall.
		if(inVal==2) {
			return true;
		}
		if(inVal==4) {
			return true;
		}
		if(inVal==5) {
			return true;
		}
		if(inVal==6) {
			return true;
		}
		if(inVal==32) {
			return true;
		}
		if(inVal==35) {
			return true;
		}
		if(inVal==38) {
			return true;
		}
		if(inVal==51) {
			return true;
		} else if(inVal==52) {
			return true;
		}
		if(inVal==55) {
			return true;
		}
		if(inEnemyOnly)	{
			if(inVal==56) {
				return true;
			}
		}
		return false;
	}

	// if hit wall material
	public bool IsWall(int inVal, bool inPeople = true, bool includeDownNotUp=false, bool inEnemyOnly = false) {
		// Codes 2, 51 and 52 block whatever the flags are.
		if(inVal==2) {
			return true;
		} 
		if(inVal==51) {
			return true;
		} else if(inVal==52) {
			return true;
		}

		// The remaining codes block only with inPeople: 3, 6, 32, 35, 38, 55 and 96, then 7 with
		// includeDownNotUp and 56 with inEnemyOnly. As a result, inEnemyOnly has no effect when
		// inPeople is false.
		if(inPeople) {
			if(inVal==3) {
				return true;
			}
			if(inVal==55) {
				return true;
			}
			if(inVal==6) {
				return true;
			}
			if(inVal==32) {
				return true;
			}
			if(inVal==35) {
				return true;
			}
			if(inVal==38) {
				return true;
			}
			if(inVal==96) {
				return true;
			}
			if(includeDownNotUp) {
				if(inVal==7) {
					return true;
				}
			}
			if(inEnemyOnly)	{
				if(inVal==56) {
					return true;
				}
			}
		}
		return false;
	}

	// if user can go to next position
	public bool IsOkToGo(float inX, float inY) {
		// Needs ground 8 px below the point and no wall 8 px above it, using IsWall with inPeople
		// true.
		return(IsLocGround((int)inX, (int)inY+8) && !IsLocWall(inX, inY-8));
	}

	// if local position is ground
	public bool IsLocGround(int inX, int inY, bool inPlayerOnly=false) {
		return(IsGround(GetTileMaterial(inX/tileSize,inY/tileSize),
			inPlayerOnly));
	}

	// is local position is wall
	public bool IsLocWall(float inX, float inY, bool inPeople = true,
		bool includeDownNotUp=false, 
		bool inIncludeEnemyOnly=false) {
		return(IsWall(GetTileMaterial((int)inX/tileSize,(int)inY/tileSize),
			 inPeople, includeDownNotUp, inIncludeEnemyOnly));
	}

	// is local position is hit wall
	public bool IsLocHitWall(float inX, float inY, bool includeEnemyOnly=false) {
		return(IsHitWall(
		GetTileMaterial((int)inX/tileSize,(int)inY/tileSize),
		includeEnemyOnly));
	}
	
	// if local position is screaming or falling down
	public bool IsLocDyingMaterial(int inX, int inY) {
		return (IsDyingMaterial(
		GetTileMaterial(inX/tileSize, inY/tileSize)));
	}


	// moving elevator
	public int GetTileMoving(float inX, float inY) {
		int m = GetTileMaterial((int)inX/this.tileSize, 
			(int)inY/this.tileSize);
		// Codes 51 and 53 give 1, codes 52 and 54 give -1, and anything else gives 0. Codes 51 and
		// 52 are also IsWall walls, while 53 and 54 are only ground.
		if(m==51) {
			return 1;
		}
		else if(m==52) {
			return -1;
		}
		else if(m==53) {
			return 1;
		}
		else if(m==54) {
			return -1;
		}
		return 0;
	}

	public bool IsLocTiles(float inX, float inY, params int[] inTiles) {
		int mat = GetTileMaterial((int)inX/this.tileSize, (int)inY/this.tileSize);
		// Returns on the first matching code; an empty list gives false.
		foreach(int a in inTiles) {
			if(mat==a) {
				return true;
			}
		}
		return false;
	}

	// if water
	public bool IsLocWater(float inX, float inY) {
		// checkInWater is a counter, so water checks stay on while any caller that switched them
		// on has not switched them off.
		if(checkInWater==0) {
			return false;
		}
		return (IsWaterMaterial(GetTileMaterial((int)inX/tileSize, 
		(int)inY/tileSize)));
	}

	// set water
	public void SetCheckInWater(bool inVal) {
		// Each true call must be matched by a false call. The combined on or off state goes to
		// flyingObjects after every change.
		if(inVal) {
			checkInWater++;
		}
		else{
			checkInWater--;
		}
		flyingObjects.SetCheckInWater(checkInWater>0);
	}

	// is wall between two positions
	public bool CheckWallBetweenPoints(float fromX, float fromY, float toX, 
		float toY, bool inEnemyOnly=false) {
		// Only one row is scanned: the row just above toY's tile. The scan runs from the smaller
		// column across the column gap, so the end column is left out. Going from column 3 to
		// column 7 tests 3, 4, 5 and 6, and equal columns test nothing and return false.
		int a = (int)fromX/tileSize;
		int b = (int)toX/tileSize;
		int c = ((int)toY/tileSize)-1;
		int d = Mathf.Abs(b-a);
		if(b<a) {
			a = b;
		}
		for(int f = 0; f<d;f++) {
			if(IsWall(GetTileMaterial(a+f,c),true,false,inEnemyOnly)) {
				return true;
			}
		}
		return false;
	}

	// find a reachable platform position between two points
	public Vector2Int GetPlatformPosBetweenPoints(float inX1, float inY1,
	float inX2, float inY2, int inSizeX=16, int inSizeY=4) {
		int minX, minY, maxX, maxY;
		// The point with the larger y becomes the min point, with 8 px added to its y, and the
		// other point becomes the max point. These locals hide the level bounds maxX and maxY
		// inside this method.
		if(inY1>inY2) {
			minX = (int)inX1/tileSize;
			minY = (int)(inY1+8)/tileSize;
			maxX = (int)inX2/tileSize;
			maxY = (int)inY2/tileSize;
		}
		else{
			maxX = (int)inX1/tileSize;
			maxY = (int)(inY1+8)/tileSize;
			minX = (int)inX2/tileSize;
			minY = (int)inY2/tileSize;
		}
		// r spans inSizeX and inSizeY tiles around the max point in tile units. Both
		// CheckWallBetweenPoints calls pass pixel values.
		Rect r = new Rect(maxX-inSizeX, maxY-inSizeY, inSizeX*2+1, 
			inSizeY*2+1);
		// Columns spread outward from minX, right and then left at each distance a. For each
		// column, rows 3 to inSizeY above minY are tried, which is only rows 3 and 4 with the
		// defaults. A match must be ground with no ground above it, must lie in r (columns maxX-16
		// to maxX+16 with the defaults), and must have no wall in its upper row toward either
		// point.
		Vector2Int v = new Vector2Int(0,0);
		for(int a=0; a<=inSizeX; a++) {
			for(int b=3; b<=inSizeY; b++) {
				v.x = (minX+a);
				v.y = (minY-b);
				if(IsGround(GetTileMaterial(v.x,v.y),false) && 
				!CheckWallBetweenPoints(minX*tileSize,minY*tileSize,v.x*tileSize
				,v.y*tileSize,false) && r.Contains(v) &&
				!CheckWallBetweenPoints(maxX*tileSize,maxY*tileSize,v.x*tileSize,v.y*tileSize,false) 
			&& !IsGround(GetTileMaterial(v.x,v.y-1),false)) {
					return v;
				}
				v.x = (minX-a);
				if(IsGround(GetTileMaterial(v.x,v.y),false) && 
				!CheckWallBetweenPoints(minX*tileSize,minY*tileSize
				,v.x*tileSize,v.y*tileSize,false) && r.Contains(v) 
				&& !CheckWallBetweenPoints(maxX*tileSize,maxY*tileSize,v.x*tileSize,v.y*tileSize,false) &&
				!IsGround(GetTileMaterial(v.x,v.y-1),false)) {
					return v;
				}
			}
		}
		// (0,0) is the not-found result, so it cannot be told apart from a real match at the level
		// origin.
		v.x = 0;
		v.y = 0;
		return v;
	}

	// check if any active player is out of play but not dead
	public bool AnyPlayerGotHit(){
		// A player counts as hit when present, not InPlay(false,true), and with a gameStatus other
		// than the string dead.
		if(playerOnA && !player.InPlay(false,true) && 
			player.gameStatus!="dead") {
			return true;
		}
		if(playerOnB && !playerB.InPlay(false,true) && 
			playerB.gameStatus!="dead") {
			return true;
		}
		return false;
	}

	// check if any players are alive
	public bool AllPlayersAlive(){
		// A missing player still counts as alive when revivePlayer holds that player's number.
		// Player 2 is checked only in a two-player game.
		if(!playerOnA) {
			if(revivePlayer.playerNr!=1) {
				return false;
			}
		}
		if(main.gameData.players==2) {
			if(!playerOnB) {
				if(revivePlayer.playerNr!=2) {
					return false;
				}
			}
		}
		return true;
	}

	// check if two players are active
	public bool TwoActivePlayers() {
		if(playerOnB) {
			if(playerOnA) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns playerB whenever playerOnB is set, even when playerOnA is also set, and player
	/// otherwise.
	/// </summary>
	public Player GetSingleActivePlayer() {
		if(!playerOnB) {
			return player;
		} else{
			return playerB;
		}
	}
	
	// return closest player from local position
	public Player GetClosestPlayer(float inX, float inY, 
		bool inPlay = true) {
		// Single-player cases return at once. With inPlay, a player not InPlay(false,true) is
		// passed over, and player is returned if both are out. Vertical offset weighs four times
		// as much: player at 100 across and 10 down scores 140, playerB at 50 and 30 scores 170,
		// so player is returned. Ties go to player.
		if(!playerOnB) {
			return player;
		}
		if(!playerOnA) {
			return playerB;
		}
		if(inPlay) {
			if(!playerB.InPlay(false,true)) {
				return player;
			}
			if(!player.InPlay(false,true)) {
				return playerB;
			}
		}
		if((Mathf.Abs(player.locX - inX)) + 
			(Mathf.Abs(player.locY-inY)*4) > 
			(Mathf.Abs(playerB.locX - inX)) + 
			(Mathf.Abs(playerB.locY-inY))*4) {
			return playerB;
		} else{
			return player;
		}
	}

	// return furthest player from local position
	public Player GetFurthestPlayer(float inX, float inY) {
		// Uses the same weighting as GetClosestPlayer but always skips out-of-play players; ties
		// go to player.
		if(!playerOnB) {
			return player;
		}
		if(!playerOnA) {
			return playerB;
		}
		if(!playerB.InPlay(false,true)) {
			return player;
		}
		if(!player.InPlay(false,true)) {
			return playerB;
		}
		if((Mathf.Abs(player.locX - inX)) + (Mathf.Abs(player.locY-inY)*4) 
			< (Mathf.Abs(playerB.locX - inX)) + (Mathf.Abs(playerB.locY-
			inY))*4) {
			return playerB;
		} else {
			return player;
		}
	}

	// return random player
	public Player GetRandomPlayer() {
		if(!playerOnB) {
			return player;
		}
		if(!playerOnA) {
			return playerB;
		}
		if(!playerB.InPlay(false,true)) {
			return player;
		}
		if(!player.InPlay(false,true)) {
			return playerB;
		}
		// When both players are in play, each has an even chance.
		if(UnityEngine.Random.value<0.5f) {
			return playerB;
		}
		return player;
	}

	// return healthiest player
	public Player GetHealthiestPlayer() {
		if(!playerOnB) {
			return player;
		}
		if(!playerOnA) {
			return playerB;
		}
		if(!playerB.InPlay(false,true)) {
			return player;
		}
		if(!player.InPlay(false,true)) {
			return playerB;
		}
		// Ties on health go to playerB.
		if(player.health<=playerB.health) {
			return playerB;
		} else{
			return player;
		}
	}


	// check if player direction is closer to hit enemy
	public int GetHitEnemyDir(float inEnemyX, float inEnemyY, float inHitX, 
		float inHitY, Player inPlayer=null, float inMinX = 46, float inMinY=34) {
		// Returns the player's facing only when the hit lies within inMinY vertically and inMinX
		// horizontally of the enemy, and no more than 36 px past the enemy in the facing
		// direction. For enemy x 100, hit x 120 and facing 1, the result is 1 because 136 exceeds
		// 120. Otherwise the result is 0, including when inPlayer is null.
		if(Mathf.Abs(inEnemyY-inHitY)<inMinY && Mathf.Abs(inEnemyX-inHitX)
			<inMinX && inPlayer!=null) {
			if(inPlayer.playerDir==1 && (inEnemyX+36)>inHitX) {
				return inPlayer.playerDir;
			}
			if(inPlayer.playerDir==-1 && (inEnemyX-36)<inHitX) {
				return inPlayer.playerDir;
			}
		}
		return 0;
	}

	//check distance to closest player or enemy
	public Vector2 GetDistToClosestPlayerOrEnemy(float inX, float inY) {
		// Compares Manhattan distances from a start of 10000, with enemy distances doubled. A
		// player 300 away beats an enemy 200 away, which scores 400. The returned parts are the
		// winner's raw offsets, or (0,0) when nothing scores under 10000.
		float lowest = 10000;
		float lowX = 0, lowY = 0;
		if(playerOnA) {
			lowX = Mathf.Abs(player.locX - inX);
			lowY = Mathf.Abs(player.locY-inY);
			lowest = lowX + lowY;
		}
		if(playerOnB) {
			float dist = Mathf.Abs(playerB.locX - inX) + Mathf.Abs(playerB.locY-inY);
			if(dist<lowest) {
				lowest = dist;
				lowX = Mathf.Abs(playerB.locX - inX);
				lowY = Mathf.Abs(playerB.locY-inY);
			}
		}
		GeneralObject o;
		for(int a = 0; a<this.objectLength; a++) {
			o = objectArray[a];
			// if alive and enemy
			if(o.health>0 && (o.GetType().ToString().Contains(
			"Enemy"))) {
				float dist2 = (Mathf.Abs(o.x - inX) + Mathf.Abs(o.y-inY))*
				2;
				if(dist2<lowest) {
					lowest = dist2;
					lowX = Mathf.Abs(o.x - inX);
					lowY = Mathf.Abs(o.y-inY);
				}
			}
		}
		return new Vector2(lowX,lowY);
	}

	//active objects
	public void ActivatePlayObject(PlayObject inObj) {
		// Each list is paired with its own length counter, so every add and remove changes both.
		playArray.Add(inObj);
		playLength++;
	}
	public void InactivatePlayObject(PlayObject inObj) {
		// An object not in the list is ignored.
		int a = playArray.IndexOf(inObj);
		if(a==-1) {
			return;
		}
		playArray.RemoveAt(a);
		playLength--;
	}

	// any new objects to objectArray
	public void ActivateObject(GeneralObject inObj) {
		 // There is no duplicate check here, unlike AddCanBeHurt.
		 objectArray.Add(inObj);
		 objectLength++;
	}
	

	// add object to idleObjectArray
	public void InactivateObject(GeneralObject inObj) {
		 idleObjectArray.Add(inObj);
		 idleObjectLength++;
	}
	
	// add object to idleObjectArray
	public void AddLevelObject(GeneralObject inObj) {
		this.idleObjectArray.Add(inObj);
		// The object's number is set to the index it just took, before the counter moves.
		inObj.SetObjNr(idleObjectLength);
		idleObjectLength++;
	}

	// clean objects when new level
	public void ClearLevelObjects() {
		// Kills each idle, active and play object before its list is cleared. Big explosion
		// entries are cleared while their list and length are kept. The movement, hiding, hurt,
		// aim, hidden-area and reverb lists are then emptied and their counters reset.
		objectsLoaded = false;
		// idle objects
		for(int a=0; a<idleObjectLength; a++) {
			idleObjectArray[a].Kill();
		}
		idleObjectArray.Clear();
		idleObjectLength = 0;
		// objects;
		for(int a=0; a<objectLength;a++) {
			objectArray[a].Kill();
		}
		for(int a=0; a<playLength;a++) {
			playArray[a].Kill();
		}
		playArray.Clear();
		playLength = 0;
		for(int a=0; a<bigExplosionLength; a++) {
			bigExplosionArray[a].Clear();
		}
		objectArray.Clear();
		objectLength = 0;
		// move objects;
		moveObjectArray.Clear();
		moveObjectLength = 0;
		movePlayObjectArray.Clear();
		movePlayObjectLength = 0;
		hidePositionArray.Clear();
		hidePositionLength = 0;

		canBeHurtArray.Clear();
		canBeHurtLength = 0;
		hurtLoopIndexStack.Clear();

		aimObjectArray.Clear();
		aimObjectLength = 0;

		hiddenAreasX.Clear();
		hiddenAreasXLength = 0;
		hiddenX = 0;
		toHiddenXTime = 0;

		hiddenAreasY.Clear();
		hiddenAreasYLength = 0;

		ClearPauseObject();
		reverbLength = 0;
		reverbIdArray.Clear(); 
		reverbArray.Clear(); 
	}
	// update idle objects at start, sometimes to start level from checkpoint
	public void GoAllIdleObjects() {
		for(int a=0; a<idleObjectLength;a++) {
			if(!idleObjectArray[a].IdleEvent()) {
				// The index steps back so the element that moved into this slot is not skipped.
				idleObjectArray.RemoveAt(a);
				a--;
				idleObjectLength--;
			}
		}
	}

	// goes play and objects each frame
	private void GoObjects(bool inDoActive=true) {
		int a;
		if(playLength>0) {
			// A false FrameEvent drops the object, and the index steps back so the next object is
			// still visited.
			for(a=0; a<playLength; a++) {
				if(!playArray[a].FrameEvent()) {
					playArray.RemoveAt(a);
					a--;
					playLength--;
				}
			}
		}
		
		// just do idle for 32 objects;
		for(a=0; a<32; a++) {
			if(idleObjectLength>0) {
				idleObjectPos++;
				if(idleObjectPos>=idleObjectLength) {
					idleObjectPos = 0;
				}
				if(!idleObjectArray[idleObjectPos].IdleEvent()) {
					idleObjectArray.RemoveAt(idleObjectPos);
					idleObjectPos--;
					idleObjectLength--;
				}
			}
		}
		// go objects
		if(!inDoActive) {
			// Only Pickup, ParallaxObject, AnimObject, SoundObject and Bird objects advance here,
			// matched by exact type name; every other active object is left untouched this frame.
			for(a=0; a<objectLength; a++) {
				GeneralObject o = objectArray[a];
				string name = o.GetType().Name;
				if(name=="Pickup" || name=="ParallaxObject" || 
				name=="AnimObject" || name=="SoundObject" || name=="Bird") {
					if(!o.FrameEvent()) {
						objectArray.RemoveAt(a);
						a--;
						objectLength--;
					}
				}
			}
		} 
		else{
			for(a=0; a<objectLength; a++) {
				if(!objectArray[a].FrameEvent()) {
					objectArray.RemoveAt(a);
					a--;
					objectLength--;
				}
			}
		}
	}

	// objects that can be hurt - how many active?
	public int GetActiveHostiles() {
		int hostiles = 0;
		for(int a=0; a<this.canBeHurtLength; a++) {
			if(this.canBeHurtArray[a].isHostile) {
				hostiles++;
			}
		}	
		return hostiles;
	}
	


	// danger for inPlayerNr
	public bool GetPlayerInDanger(int inPlayerNr) {
		return (GetPlayerInDanger(GetPlayerFromNr(inPlayerNr)));
	}

	// danger for inPlayer
	public bool GetPlayerInDanger(Player inPlayer) {
		// Danger means an ownerless bullet within 150 px either side and from 43 px above to 5 px
		// below the player, checked without consuming it. It also means any hostile in the 200 by
		// 64 box starting 100 px left of and 60 px above the player.
		if(CheckGotShot(3, inPlayer.locX-150, inPlayer.locX+150,
			inPlayer.locY-43, inPlayer.locY+5, false)!=null ) {
			return true;
		}
		return (GetActiveHostilesinRect(new Rect(inPlayer.locX-100,
			inPlayer.locY-60,200,64))>0);
	}

	// active hostilities in Rect
	public int GetActiveHostilesinRect(Rect inRect) {
		int hostiles = 0;
		Vector2 v = new Vector2();
		for(int a=0; a<canBeHurtLength; a++) {
			var s = this.canBeHurtArray[a];
			if(s.isHostile) {
				v.x = s.x;
				v.y = s.y;
				if(inRect.Contains(v)) {
					hostiles++;
				}
			}
		}
		return hostiles;
	}

	// can add active hostile for hurting player
	public void AddCanBeHurt(GeneralObject inObj) {
		// The duplicate guard keeps each object listed once.
		if(canBeHurtArray.IndexOf(inObj)==-1) {
			this.canBeHurtArray.Add(inObj);
			this.canBeHurtLength++;
		}
	}
	


	// remove active hostile in inObj
	public void RemoveCanBeHurt(GeneralObject inObj) {
		int inNr = this.canBeHurtArray.IndexOf(inObj);
		if(inNr==-1) {
			return;
		}
		this.canBeHurtArray.RemoveAt(inNr);
		this.canBeHurtLength--;
		// hurtLoopIndex and every saved index past the removed slot move down one, so they still
		// point at the same objects after the list shifts. An index equal to the removed slot is
		// left alone and now names the next object.
		if(inNr<hurtLoopIndex) {
			hurtLoopIndex--;
		}
		for(int a = 0; a<hurtLoopIndexStack.Count; a++) {
			if(inNr<this.hurtLoopIndexStack[a]) {
				hurtLoopIndexStack[a]--;
			}
		}

	}
}
