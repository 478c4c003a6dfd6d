/*
 * Advances the Game's bullets one frame at a time and holds the helpers that equip players with
 * weapons and throwables and spawn gore effects. GoBullets first lets each active player fire
 * through shoot.GoShoot and ticks their shot timers. It then walks bulletArray: each bullet moves
 * by its weapon's motion rule, steps its sprite animation, is tested against the level tiles it
 * spans this frame, and is removed once it ends or outlives maxTime. Wall tiles in four material
 * groups go to BulletHitRightWall, which first checks for a target in front of the bullet and
 * otherwise spawns holes, debris and sounds. SetWeapon and SetThrowable update the player, HUD,
 * sound and the level's persistent flags together.
 */
using UnityEngine;
using System;

public partial class Game : MonoBehaviour {
    /// <summary>
    /// Runs once per call with all timers in ticks: playerShootTime and bullet.time change by one
    /// per call, and speeds are added to positions once per call.
    /// </summary>
    private void GoBullets() {
        if (playerOnA) {
            if (player.goShoot || player.kickOnly) {
                shoot.GoShoot(player);
            }

            // playerShootTime counts down by one per call; only once it is zero, and the shoot key
            // is neither pressed nor held, is a nonzero weaponReloadTime cleared to 0.
            if (player.playerShootTime > 0) {
                player.playerShootTime -= 1;
            } else {
                if (player.weaponReloadTime > 0 && (!shootKey && shootHold == 0)) {
                    player.weaponReloadTime = 0;
                }
            }
        }

        // Same handling for the second player, using its own shootKeyB and shootHoldB inputs.
        if (playerOnB) {
            if (playerB.goShoot || playerB.kickOnly) {
                shoot.GoShoot(playerB);
            }

            if (playerB.playerShootTime > 0) {
                playerB.playerShootTime -= 1;
            } else {
                if (playerB.weaponReloadTime > 0 && (!shootKeyB && shootHoldB == 0)) {
                    playerB.weaponReloadTime = 0;
                }
            }
        }

        // The loop below is bounded by bulletLength rather than the list's count, so the two must
        // stay equal.
        if (bulletLength == 0) {
            return;
        }

        Bullet bullet;
        var bulletEnd = false;
        // prevY keeps y from before this frame's move; only the bulletVer 3 ground test uses it.
        var prevY = 0.0f;
        // bouncedDown is set for a falling bulletVer 3 bullet over non-ground and lets tile
        // material 1 stop it in the scan; it is reset at the start of each bullet.
        var bouncedDown = false;
        for (var i = 0; i < this.bulletLength; i++) {
            bulletEnd = false;
            bullet = this.bulletArray[i];
            if (bouncedDown) {
                bouncedDown = false;
            }

            prevY = bullet.y;
            // Weapon 1013 flies in an arc: horizontal speed decays by 1% per tick and 0.15 is
            // added to vertical speed. Example: speedX 4 becomes 3.96 after one tick, and speedY 0
            // reaches 1.5 after ten ticks.
            if (bullet.weaponId == 1013) {
                bullet.speedX = bullet.speedX * 0.99f;
                bullet.x = bullet.x + bullet.speedX;
                bullet.speedY = bullet.speedY + 0.15f;
                bullet.y = bullet.y + bullet.speedY;
            } else if (bullet.weaponId == 19 || bullet.weaponId == 1011) {
                bullet.x = bullet.x + bullet.speedX;
                // Weapons 19 and 1011 weave around startY: the sine phase grows by 0.2617994
                // (pi/12) per tick scaled by speedX/7, and the amplitude widens as 6 +
                // (time/3)^0.85, times speedY. Example: speedX 7 at time 6 gives phase pi/2 and
                // amplitude 6 + 2^0.85 ≈ 7.8, so y = startY + 7.8 * speedY.
                bullet.y = bullet.startY + Mathf.Sin(bullet.time * 0.2617994f * (bullet.speedX / 7)) * (6 + Mathf.Pow(bullet.time / 3f, 0.85f)) * bullet.speedY;
            } else {
                bullet.x = bullet.x + bullet.speedX;
                bullet.y = bullet.y + bullet.speedY;
            }

            // UpdatePos runs here and again after the tile scan, because BulletHitRightWall can
            // move y by 10 during the scan.
            bullet.UpdatePos();
            bullet.time = bullet.time + 1;
            // For these weapon ids the sprite steps every 4 ticks: time 8 shows bullet 4, time 12
            // shows 5 and time 16 shows 6. The bullet ends at time 24, except weapon 1001, which
            // ends at time 36.
            if (bullet.weaponId == 1 || bullet.weaponId == 1001 || bullet.weaponId == 6 || bullet.weaponId == 1006 || bullet.weaponId == 21) {
                if (bullet.time % 4 == 0) {
                    var frame = (int)(bullet.time / 4f);
                    if (frame == 2) {
                        bullet.SetBullet(4);
                    } else if (frame == 3) {
                        bullet.SetBullet(5);
                    } else if (frame == 4) {
                        bullet.SetBullet(6);
                    } else if ((frame == 6 && bullet.weaponId != 1001) || frame == 9) {
                        bulletEnd = true;
                    }
                }
            }

            // Weapon 10000 cancels its own x move while time is below 8, so it stays put for ticks
            // 1 to 7. From time 8, every third tick shows shotgun frame (time-8)/3, so times 8 to
            // 29 use indices 0 to 7 and the list needs at least 8 frames. At time 32 the sprite is
            // cleared and the bullet ends. Example: time 14 shows frame 2.
            if (bullet.weaponId == 10000) {
                if (bullet.time - 5 >= 27) {
                    bulletEnd = true;
                    bullet.SetSprite(null);
                } else if (bullet.time - 8 < 0) {
                    bullet.x = bullet.x - bullet.speedX;
                } else if ((bullet.time - 8) % 3 == 0) {
                    bullet.SetSprite(effects.effectFrames["shotgun"][(int)((bullet.time - 8) / 3)]);
                }
            } else if (bullet.weaponId == 10001) {
                // Weapon 10001 works the same way but steps every second tick through sawedoff
                // frames 0 to 7 (times 8 to 22) and ends at time 23.
                if (bullet.time - 5 >= 18) {
                    bullet.SetSprite(null);
                    bulletEnd = true;
                } else if (bullet.time - 8 < 0) {
                    bullet.x = bullet.x - bullet.speedX;
                } else if ((bullet.time - 8) % 2 == 0) {
                    bullet.SetSprite(effects.effectFrames["sawedoff"][(int)((bullet.time - 8) / 2)]);
                }
            }

            // A changeTime of 0 disables the switch; otherwise ChangeToSprite is called on every
            // tick from changeTime on, not just once.
            if (bullet.changeTime != 0) {
                if (bullet.time >= bullet.changeTime) {
                    bullet.ChangeToSprite();
                }
            }

            // bulletAlt bullets flicker: the normal sprite of bulletVer is set when time % 4 is 0
            // and the alt sprite when it is 2, so each shows for two ticks.
            if (bullet.bulletAlt) {
                var altFrame = bullet.time % 4;
                if (altFrame == 0) {
                    bullet.SetBullet(bullet.bulletVer);
                }

                if (altFrame == 2) {
                    bullet.SetBulletAlt(bullet.bulletVer);
                }
            }

            // bulletVer 3 bullets leave smoke every other tick at their previous position and gain
            // vertical speed in proportion to horizontal speed: speedX 5 adds 0.14 to speedY per
            // tick.
            if (bullet.bulletVer == 3) {
                if (bullet.time % 2 == 0) {
                    effects.AddEffect("smoke4", 3, bullet.x - bullet.speedX, bullet.y - bullet.speedY, 1, UnityEngine.Random.Range(-0.3f, 0.3f), 1, null, "Effects", 0, 0, null, 0, 1, 1);
                }

                bullet.speedY = bullet.speedY + 0.028f * Mathf.Abs(bullet.speedX);
                // The ground test uses the new x but the old y; while falling over non-ground,
                // bouncedDown lets plain material 1 act as a wall below.
                if (!this.IsLocGround((int)bullet.x, (int)prevY, false) && bullet.speedY > 0) {
                    bouncedDown = true;
                }
            }

            // One tile is scanned per tileSize of horizontal speed, rounded up, stepping from the
            // bullet's tile toward its travel side, so fast bullets cannot pass a wall between
            // ticks. Example: speedX -20 with a tileSize of 16 scans 2 tiles, the current one and
            // the one to its left. A bullet with speedX 0 scans none, so it never hits walls, is
            // never ended off screen and never reaches CheckBullet; only animation or maxTime ends
            // it.
            var numTilesToCheck = Mathf.CeilToInt(Mathf.Abs(bullet.speedX) / tileSize);
            for (var n = 0; n < numTilesToCheck; n++) {
                // Column and row are clamped with LimitVal to the level bounds, so the flat index
                // row * tileLengthX + column stays inside levelMaterial even for bullets outside
                // the map.
                var tileX = (int)LimitVal(((float)(int)bullet.x / tileSize) + Mathf.Sign(bullet.speedX) * n, 0, this.maxX);
                var tileYPos = ((int)LimitVal(((float)(int)bullet.y / tileSize), 0, this.maxY) * tileLengthX) + tileX;
                var material = this.levelMaterial[tileYPos];
                // The off-screen test repeats for every scanned tile. Normal bullets end beyond 80
                // units past either edge of the camera span (camX / myRes to that plus camWidth).
                // liveOffScreen bullets get only 20 units, but just on the side they move toward,
                // so one heading back into view survives.
                if (!bullet.liveOffScreen) {
                    if (bullet.x < (this.camX / myRes) - 80 || bullet.x > (this.camX / myRes) + this.camWidth + 80) {
                        bulletEnd = true;
                    }
                } else {
                    if (bullet.x < (this.camX / myRes) - 20 && bullet.speedX < 0) {
                        bulletEnd = true;
                    }

                    if (bullet.x > (this.camX / myRes) + this.camWidth + 20 && bullet.speedX > 0) {
                        bulletEnd = true;
                    }
                }

                // Materials 0 and 1 pass, except that 1 blocks a bouncedDown bullet; material 3
                // always passes and skipWall bullets pass all tiles. Because time was already
                // incremented, time 1 is the first tick, and then only bullets with direction 1
                // can hit walls.
                if (material > 1 || bouncedDown && material == 1) {
                    if (material != 3) {
                        if (!bullet.skipWall) {
                            if (bullet.direction == 1 || bullet.time > 1) {
                                bullet.hitWall = true;
                                // Materials 4-6, 30-32, 33-35 and 36-38 map to groups 1 to 4 in
                                // BulletHitRightWall. A true result ends the bullet and stops the
                                // scan. False means a target stands in front, so bulletEnd is
                                // reset to false, even if set earlier this tick, and continue
                                // skips CheckBullet for this tile.
                                if (material == 4 || material == 5 || material == 6) {
                                    if (this.BulletHitRightWall(1, bullet, n)) {
                                        bulletEnd = true;
                                        break;
                                    } 
                                    bulletEnd = false;
                                    continue;
                                } else if (material == 30 || material == 31 || material == 32) {
                                    if (this.BulletHitRightWall(2, bullet, n)) {
                                        bulletEnd = true;
                                        break;
                                    } 
                                    bulletEnd = false;
                                    continue;
                                } else if (material == 33 || material == 34 || material == 35) {
                                    if (this.BulletHitRightWall(3, bullet, n)) {
                                        bulletEnd = true;
                                        break;
                                    } 
                                    bulletEnd = false;
                                    continue;
                                } else if (material == 36 || material == 37 || material == 38) {
                                    if (this.BulletHitRightWall(4, bullet, n)) {
                                        bulletEnd = true;
                                        break;
                                    } 
                                    bulletEnd = false;
                                    continue;
                                } else if (this.IsWall(material) || (bouncedDown && material == 1)) {
                                    bulletEnd = true;
                                    if (bullet.direction == -1 && bullet.damage != 0) {
                                        var wallHitXPos = (float)(tileX + 1) * tileSize;
                                        effects.AddEffect("smoke2", 4, -8 + bullet.x, -10 + bullet.y, 1, 0, 1, null, "Enemies3", 0, 0, null, 0, 1, 1);
                                        // Effects by bulletVer: 18 gets blue smoke; 14 and 17 get
                                        // green smoke, or DoDroneBulletImpact for weapon 1013; all
                                        // others except 15 and 16 get three debris pieces and
                                        // hitconcrete. Versions 15 and 16 get only the smoke2
                                        // effect and the sound.
                                        if (bullet.bulletVer == 18) {
                                            effects.AddEffect("blueSmoke", 4, wallHitXPos, bullet.y, 0, 0, bullet.direction, null, "Effects", 0, 0, null, 0, 1, (UnityEngine.Random.value > 0.5f ? -1 : 1));
                                        } else if (bullet.bulletVer == 14 || bullet.bulletVer == 17) {
                                            if (bullet.weaponId == 1013) {
                                                DoDroneBulletImpact(bullet);
                                            } else {
                                                effects.AddEffect("greenSmoke", 4, wallHitXPos, bullet.y, 0, 0, bullet.direction, null, "Effects", 0, 0, null, 0, 1, (UnityEngine.Random.value > 0.5f ? -1 : 1));
                                            }
                                        } else if (bullet.bulletVer != 15 && bullet.bulletVer != 16 && bullet.bulletVer != 17) {
                                            flyingObjects.StartDebris(6, wallHitXPos, bullet.y, 0.2f + UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                                            flyingObjects.StartDebris(5, wallHitXPos, bullet.y, 0.2f + UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                                            flyingObjects.StartDebris(6, wallHitXPos, bullet.y, 0.2f + UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                                            effects.AddEffect("hitconcrete", 4, wallHitXPos, bullet.y, 0, 0, bullet.direction, null, "Effects", 0, 0, null, 0, 1, 1);
                                        }

                                        // Sound calls receive x as an offset from GetPlayerCenterX
                                        // rather than as a world position.
                                        snd.PlayHitConcrete(bullet.x - GetPlayerCenterX());
                                        break;
                                    } 
                                    // On the path without impact effects, a weapon 1013 bullet
                                    // with bulletVer 14 still gets its drone impact before the
                                    // scan stops.
                                    if (bullet.bulletVer == 14 && bullet.weaponId == 1013) {
                                        DoDroneBulletImpact(bullet);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // Material effects through bulletEffects.CheckBullet run only for bullets not
                // already ending, with hitMaterialVersion above 0 and weaponId below 10000.
                // Ownerless bullets always check. Owned bullets check only after time 14 and when
                // CheckAimAtObject at 20 units lower returns 0. The result replaces bulletEnd.
                if (!bulletEnd && bullet.hitMaterialVersion > 0 && bullet.weaponId < 10000) {
                    if (bullet.owner == null || (this.CheckAimAtObject(bullet.direction, bullet.x, bullet.y + 20, false, 0) == 0 && bullet.time > 14)) {
                        bulletEnd = bulletEffects.CheckBullet(bullet, material);
                    }
                }
            }

            bullet.UpdatePos();
            // A bullet with maxTime 30 ends at time 31. CheckBulletExplosion runs before End.
            // After RemoveAt, i is decremented so the bullet shifted into slot i is still visited,
            // and bulletLength drops to match. Example: removing index 2 of 5 leaves 4, and the
            // old index 3 is handled next at index 2.
            if (bullet.time > bullet.maxTime || bulletEnd) {
                CheckBulletExplosion(bullet);
                bullet.End();
                this.bulletArray.RemoveAt(i);
                i--;
                this.bulletLength--;
            }
        }
    }

    /// <summary>
    /// Spawns the green impact effects, the DroneImpact sound and 8 debris pieces for a weapon 1013
    /// hit. The impact sprite's y is truncated to a multiple of 16: y 37.5 gives 32, and small
    /// negative y truncates toward zero, giving 0.
    /// </summary>
    private void DoDroneBulletImpact(Bullet b) {
        var bulletYPos1 = (int)(b.y / 16) * 16;
        effects.AddEffect("greenimpact", 3, b.x, (float)bulletYPos1, 0, 0, b.direction, null, "Effects", 0, 0, null, 0, 1, 1);
        snd.PlayLevelGameSound("DroneImpact", b.x - GetPlayerCenterX(), 1.0f);
        effects.AddEffect("greenBzz", 3, b.x + UnityEngine.Random.Range(-2f, 2f), bulletYPos1 - UnityEngine.Random.Range(6f, 10f), 0, 0, 1, null, "Effects", 1000, 0, null, 20, 1, 1);
        for (var i = 0; i < 8; i++) {
            flyingObjects.StartDebris(17, b.x, b.y - 6, UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-6f, -3f), 0, 0, 480);
        }
    }

    /// <summary>
    /// inVer picks the hit group (1 concrete, 2 wood, 3 glass, 4 metal sounds and debris), and
    /// inPos is the scan step, adding inPos * 16 to the hit x. It returns false with no effects
    /// when a target is in front. Otherwise it returns true, so GoBullets ends the bullet, and
    /// zero-damage bullets return true with no effects.
    /// </summary>
    private bool BulletHitRightWall(int inVer, Bullet tObj, int inPos) {
        var bulletHit1 = true;
        if (this.CheckEnemyOrPlayerInFrontOfBullet(tObj)) {
            return false;
        }

        if (tObj.damage != 0) {
            // The bullet's y is shifted permanently: +10 when the tile 8 units toward smaller y is
            // empty (material 0), otherwise -10 when the tile 8 units toward larger y is empty.
            if (this.GetTileMaterial((int)tObj.x / tileSize, (int)((tObj.y - 8) / tileSize)) == 0) {
                tObj.y = tObj.y + 10;
            } else if (this.GetTileMaterial((int)tObj.x / tileSize, (int)((tObj.y + 8) / tileSize)) == 0) {
                tObj.y = tObj.y - 10;
            }

            // The hit point is jittered: x from -12 to +2 around bullet x plus inPos * 16, y from
            // -6 to +10 around bullet y, both truncated to int.
            var bulletHitXPos1 = (int)(-12 + UnityEngine.Random.value * 14 + tObj.x + (inPos * 16));
            var bulletHitYPos1 = (int)(-6 + UnityEngine.Random.value * 16 + tObj.y);
            // Branch order matters: bulletVer 18 is tested first, then weapons 19 and 1011, and
            // only then the plain groups by inVer.
            if (tObj.bulletVer == 18) {
                flyingObjects.AddBulletHole(6, bulletHitXPos1, bulletHitYPos1);
                effects.AddEffect("blueSmoke", 4, tObj.x, tObj.y, 0, 0, 1, null, "Effects", 0, 0, null, 0, 1, (UnityEngine.Random.value > 0.5f ? -1 : 1));
                if (inVer == 1) {
                    snd.PlayHitConcrete(bulletHitXPos1 - GetPlayerCenterX());
                    flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(5, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                } else if (inVer == 2) {
                    snd.PlayHitWood(bulletHitXPos1 - GetPlayerCenterX());
                    flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(7, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                } else if (inVer == 3) {
                    snd.PlayHitGlass(bulletHitXPos1 - GetPlayerCenterX());
                    flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(2, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                } else if (inVer == 4) {
                    snd.PlayHitMetal(bulletHitXPos1 - GetPlayerCenterX());
                    flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(11, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                }
            } else if (tObj.weaponId == 19 || tObj.weaponId == 1011) {
                if (tObj.bulletVer == 14 || tObj.bulletVer == 17) {
                    effects.AddEffect("greenSmoke", 4, tObj.x, tObj.y, 0, 0, 1, null, "Effects", 0, 0, null, 0, 1, (UnityEngine.Random.value > 0.5f ? -1 : 1));
                }

                if (tObj.bulletVer == 14) {
                    flyingObjects.AddBulletHole(7, bulletHitXPos1, bulletHitYPos1);
                    if (inVer == 1) {
                        snd.PlayHitConcrete(bulletHitXPos1 - GetPlayerCenterX());
                        flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(5, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    } else if (inVer == 2) {
                        snd.PlayHitWood(bulletHitXPos1 - GetPlayerCenterX());
                        flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(7, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    } else if (inVer == 3) {
                        snd.PlayHitGlass(bulletHitXPos1 - GetPlayerCenterX());
                        flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(2, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    } else if (inVer == 4) {
                        snd.PlayHitMetal(bulletHitXPos1 - GetPlayerCenterX());
                        flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(11, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                        flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                    }
                }
            } else if (inVer == 1) {
                flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(5, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                // For concrete hits on bullets with direction 1, about 30% of the time (value *
                // 100 above 70) a ricochet, hole and hitconcrete appear at the bullet itself.
                // Otherwise smoke, hole, hitconcrete and sound use the jittered point.
                if (UnityEngine.Random.value * 100 > 70 && tObj.direction == 1) {
                    effects.AddRichochet((int)tObj.x, (int)tObj.y, -1);
                    snd.PlayRicochet(bulletHitXPos1 - GetPlayerCenterX());
                    flyingObjects.AddBulletHole(1, tObj.x, tObj.y);
                    effects.AddEffect("hitconcrete", 4, tObj.x, tObj.y, 0, 0, 1, null, "Effects", 0, 0, null, 0, 1, 1);
                } else {
                    effects.AddEffect("smoke2", 4, -8 + bulletHitXPos1, -10 + bulletHitYPos1, -1, 0, 1, null, "GUI", 0, 0, null, 0, 1, 1);
                    flyingObjects.AddBulletHole(1, bulletHitXPos1, bulletHitYPos1);
                    effects.AddEffect("hitconcrete", 4, bulletHitXPos1, bulletHitYPos1, 0, 0, 1, null, "Effects", 0, 0, null, 0, 1, 1);
                    snd.PlayHitConcrete(bulletHitXPos1 - GetPlayerCenterX());
                }
            } else if (inVer == 2) {
                flyingObjects.AddBulletHole(4, bulletHitXPos1, bulletHitYPos1);
                snd.PlayHitWood(bulletHitXPos1 - GetPlayerCenterX());
                effects.AddEffect("hitconcrete", 4, tObj.x, tObj.y, 0, 0, 1, null, "Effects", 0, 0, null, 0, 1, 1);
                flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(7, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(8, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
            } else if (inVer == 3) {
                flyingObjects.AddBulletHole(5, bulletHitXPos1, bulletHitYPos1);
                snd.PlayHitGlass(bulletHitXPos1 - GetPlayerCenterX());
                flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(2, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(3, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
            } else if (inVer == 4) {
                flyingObjects.AddBulletHole(3, bulletHitXPos1, bulletHitYPos1);
                snd.PlayHitMetal(bulletHitXPos1 - GetPlayerCenterX());
                flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(11, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
                flyingObjects.StartDebris(6, bulletHitXPos1, bulletHitYPos1, -0.2f - UnityEngine.Random.value * 3, -3 + UnityEngine.Random.value * 3, 0, 0, 480);
            }
        }

        return bulletHit1;
    }

    /// <summary>
    /// Tests a 40 by 40 box from the bullet position toward larger x and y. Ownerless bullets look
    /// for an active player whose loc lies strictly inside the box, so a player exactly on an edge
    /// is missed; owned bullets look for a living enemy through CheckEnemiesInRect.
    /// </summary>
    private bool CheckEnemyOrPlayerInFrontOfBullet(Bullet tObj) {
        var found1 = false;
        var bulletRect = new Rect(tObj.x, tObj.y, 40, 40);
        if (tObj.owner == null) {
            if ((this.playerOnA && (this.player.locX > tObj.x && this.player.locX < tObj.x + 40 && this.player.locY > tObj.y && this.player.locY < tObj.y + 40)) || (this.playerOnB && (this.playerB.locX > tObj.x && this.playerB.locX < tObj.x + 40 && this.playerB.locY > tObj.y && this.playerB.locY < tObj.y + 40))) {
                found1 = true;
            }
        } else {
            if (this.CheckEnemiesInRect(bulletRect)) {
                found1 = true;
            }
        }

        return found1;
    }

    /// <summary>
    /// Returns on the first object among the first objectLength entries whose point lies in the
    /// rect (min edges included, max edges excluded), with health above 0 and a runtime type name
    /// containing "Enemy". Any class whose full name includes that text matches.
    /// </summary>
    private bool CheckEnemiesInRect(Rect inRect) {
        var objectPos = new Vector2(0, 0);
        GeneralObject obj;
        for (var i = 0; i < this.objectLength; i++) {
            obj = this.objectArray[i];
            objectPos.x = obj.x;
            objectPos.y = obj.y;
            if (inRect.Contains(objectPos) && obj.health > 0 && obj.GetType().ToString().Contains("Enemy")) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only x is tested, against the camera span with a 20 unit margin; inY is never read, so
    /// points above or below the view count as inside.
    /// </summary>
    public bool IsInsideScreen(float inX, float inY) {
        var inside = true;
        if (inX < (this.camX / myRes) - 20 || inX > (this.camX / myRes) + this.camWidth + 20) {
            inside = false;
        }

        return inside;
    }

    /// <summary>
    /// True for any name GetWeaponId resolves, meaning any result other than -1.
    /// </summary>
    public bool IsWeapon(string inString) {
        var weaponVer1 = true;
        if (gameValues.GetWeaponId(inString) == -1) {
            weaponVer1 = false;
        }

        return weaponVer1;
    }

    /// <summary>
    /// Maps the nine throwable names to ids 1 to 9; any other string, including a different letter
    /// case, gives -1. GetThrowName is the reverse map and returns null outside 1 to 9, so the two
    /// lists must change together.
    /// </summary>
    public int GetThrowId(string s) {
        if (s == "grenade") {
            return 1;
        } else if (s == "shuriken") {
            return 2;
        } else if (s == "sentrygun") {
            return 3;
        } else if (s == "c4") {
            return 4;
        } else if (s == "molotov") {
            return 5;
        } else if (s == "boomerang") {
            return 6;
        } else if (s == "knife") {
            return 7;
        } else if (s == "tomahawk") {
            return 8;
        } else if (s == "cluster") {
            return 9;
        }

        return -1;
    }

    public String GetThrowName(int id) {
        if (id == 1) {
            return "grenade";
        } else if (id == 2) {
            return "shuriken";
        } else if (id == 3) {
            return "sentrygun";
        } else if (id == 4) {
            return "c4";
        } else if (id == 5) {
            return "molotov";
        } else if (id == 6) {
            return "boomerang";
        } else if (id == 7) {
            return "knife";
        } else if (id == 8) {
            return "tomahawk";
        } else if (id == 9) {
            return "cluster";
        }

        return null;
    }

    /// <summary>
    /// Uses GetThrowId's -1 result for unknown names.
    /// </summary>
    public bool IsThrow(string inString) {
        var throw1 = true;
        if (GetThrowId(inString) == -1) {
            throw1 = false;
        }

        return throw1;
    }

    /// <summary>
    /// Picks ammo for gameData.startWeapon: maingun gets -1, listed weapons their fixed counts, and
    /// any unlisted name 100. It then equips with inShow false, so no flash, voice line or pickup
    /// comment plays.
    /// </summary>
    public void SetStartWeapon(Player inP) {
        var ammoCount1 = 100;
        switch (main.gameData.startWeapon) {
            case "maingun":
                ammoCount1 = -1;
                break;
            case "sawedoff":
                ammoCount1 = 30;
                break;
            case "flamer":
                ammoCount1 = 200;
                break;
            case "minigun":
                ammoCount1 = 300;
                break;
            case "howitzer":
                ammoCount1 = 7;
                break;
            case "grenadelauncher":
                ammoCount1 = 20;
                break;
            case "blaster":
                ammoCount1 = 120;
                break;
            case "gatlinglaser":
                ammoCount1 = 300;
                break;
            case "stratocaster":
                ammoCount1 = 4;
                break;
            case "katanamono":
                ammoCount1 = 1000;
                break;
            case "wallgun":
                ammoCount1 = 20;
                break;
        }

        this.SetWeapon(inP, main.gameData.startWeapon, ammoCount1, false);
    }

    /// <summary>
    /// Stats come from gameValues. Maingun reads rate and power under "main" plus the character and
    /// passes -1 where other weapons pass GetWeaponAmmo. Any other weapon also sets the level flag
    /// WeaponGrabbed.
    /// </summary>
    public void SetWeapon(Player inP, string inVer, int inAmmo, bool inShow = true) {
        var weaponId1 = gameValues.GetWeaponId(inVer);
        // Computed before inP.SetWeapon replaces weaponId; re-picking the same weapon skips the
        // pickup comment and the sound weapon update.
        var sameWeapon1 = weaponId1 == inP.weaponId;
        if (inVer == "maingun") {
            inP.SetWeapon(weaponId1, inAmmo, gameValues.GetPlayerWeaponRate("main" + inP.character), gameValues.GetWeaponAutomatic(inVer), gameValues.GetPlayerWeaponPower("main" + inP.character, 0), gameValues.GetWeaponWidth(inVer), -1, true);
        } else {
            inP.SetWeapon(weaponId1, inAmmo, gameValues.GetPlayerWeaponRate(inVer), gameValues.GetWeaponAutomatic(inVer), gameValues.GetPlayerWeaponPower(inVer, 0), gameValues.GetWeaponWidth(inVer), gameValues.GetWeaponAmmo(inVer), true);
            if (!levelPersistentFlags.Contains("WeaponGrabbed")) {
                this.levelPersistentFlags.Add("WeaponGrabbed");
            }
        }

        inP.avatar.SetWeapon(inVer);
        if (inShow) {
            if (inVer == "katanamono") {
                // Each special voice line needs levelTime above 120 and plays once per level
                // through its persistent flag. Random.Range(1, 3) on ints excludes 3, so the clip
                // is MonoSword1 or MonoSword2.
                if (!levelPersistentFlags.Contains("MonoSwordComment") && levelTime > 120 && inShow) {
                    snd.PlayPlayerLevelClip(inP, "special", false, true, true, "MonoSword" + UnityEngine.Random.Range(1, 3), null);
                    this.levelPersistentFlags.Add("MonoSwordComment");
                }
            } else if (inVer == "mac") {
                if (!levelPersistentFlags.Contains("macVoiceline") && levelTime > 120 && inShow) {
                    snd.PlayPlayerLevelClip(inP, "special", false, true, true, "EasterEgg1", null);
                    this.levelPersistentFlags.Add("macVoiceline");
                }
            } else {
                // Generic pickup comment: a new weapon, outside bounty, when (area+1) * 10 +
                // (level+1) is no more than the weapon's pickup trigger, and when
                // CheckWeaponCommentTime(100) allows. Example: area 0, level 2 gives 13, so a
                // trigger of 15 qualifies. The comment timer resets even when levelTime is 120 or
                // less and no clip plays.
                if (!sameWeapon1 && !atBounty && (main.gameData.areaNr + 1) * 10 + (main.gameData.levelNr + 1) <= gameValues.GetWeaponPickupTrigger(inVer) && (snd.CheckWeaponCommentTime(100))) {
                    if (levelTime > 120) {
                        snd.PlayPlayerLevelClip(inP, "FindingBigGuns", false, true, true, null, null);
                    }

                    snd.SetWeaponCommentTime();
                }
            }
        }

        var playerNr1 = inP.playerNr;
        hud.ShowWeapon(playerNr1, inVer, inAmmo);
        // Sound weapon state changes only for a new weapon, but always for maingun.
        if (!sameWeapon1 || inVer == "maingun") {
            snd.SetWeapon(weaponId1, playerNr1);
        }

        if (inShow) {
            hud.FlashWeapon(playerNr1);
        } else {
            inP.StopFlash();
        }

        // Clears the hold counter for the player's slot: player 1 uses shootHold and any other
        // number uses shootHoldB. GoBullets reads that counter when clearing weaponReloadTime.
        if (inP.playerNr == 1) {
            shootHold = 0;
        } else {
            shootHoldB = 0;
        }
    }

    /// <summary>
    /// Only a zero cooldown sets WeaponGrabbed. An unknown name passes id -1 to the player. The
    /// throw button value is set only for player 1: 1 for any nonzero ammo, including negative,
    /// else 0.
    /// </summary>
    public void SetThrowable(Player inP, string inVer, int inThrowAmmo, bool inShow = true, int inCoolDown = 0) {
        var throwId1 = GetThrowId(inVer);
        var playerNr1 = inP.playerNr;
        if (inCoolDown == 0 && !this.levelPersistentFlags.Contains("WeaponGrabbed")) {
            this.levelPersistentFlags.Add("WeaponGrabbed");
        }

        inP.SetThrowable(throwId1, inThrowAmmo, inCoolDown);
        hud.ShowThrowable(playerNr1, inVer, inThrowAmmo);
        if (playerNr1 == 1) {
            if (inThrowAmmo != 0) {
                gfx.SetThrowButtonVal(1);
            } else {
                gfx.SetThrowButtonVal(0);
            }
        }

        if (inShow) {
            hud.FlashThrowable(playerNr1);
        } else {
            inP.StopFlash();
        }
    }

    /// <summary>
    /// Adds two goreexplode effects, the second 10 units lower with 6 in its thirteenth argument.
    /// Flying gore and the spine effect are added only when gfx.gore is 2 or more. The spine's
    /// force is clamped to -1..1, and its facing is -1 for negative force, else 1.
    /// </summary>
    public void StartGore(float inX, float inY, float inForceX = 0, float inForceY = 0) {
        effects.AddEffect("goreexplode", 4, inX, inY, 0.0f, 0.0f, 1, null, "Effects", 9890, 0, null, 0, 1, 1);
        effects.AddEffect("goreexplode", 4, inX, inY - 10, 0.0f, 0.0f, 1, null, "Effects", 9890, 0, null, 6, 1, 1);
        snd.PlayGoreExplode(inX - GetPlayerCenterX());
        if (gfx.gore >= 2) {
            this.flyingObjects.AddGore(inX, inY, inForceX, inForceY);
            effects.AddEffect("explodespine", 5, inX, inY, LimitVal(inForceX, -1, 1), 0, inForceX < 0 ? -1 : 1, null, "Effects", 200000, 0, null, 0, 1, 1);
        }
    }

    /// <summary>
    /// Spawns 22 large debris pieces: 8 from each of two frame sets and 6 from a third. Each gets
    /// speed x in -4..4 and y in -4..-0.5, a random facing, 0 or 1 from Random.Range(0, 2), and a
    /// sorting order from 5 to 19. The sound offset from the player center is halved.
    /// </summary>
    public void StartMechanicalGore(float inX, float inY, float inForceX = 0, float inForceY = 0) {
        effects.AddEffect("smoke3", 3, inX, inY, 0.0f, 0.0f, 1, null, "Effects", 0, 0, null, 0, 1, 1);
        snd.PlayLevelGameSound("MowManExplode", (inX - GetPlayerCenterX()) / 2, 1);
        for (var i = 0; i < 8; i++) {
            flyingObjects.StartLargeDebris(gfx.GetEffect2Frames(new int[] {67, 68, 69, 70, 71, 72}), inX, inY, UnityEngine.Random.Range(-4f, 4f), UnityEngine.Random.Range(-4f, -0.5f), (UnityEngine.Random.value > 0.5f ? -1 : 1), UnityEngine.Random.Range(0, 2), 4, 0, 0.4f).SetAnimation(6, true, true, true).SetSortingOrder(UnityEngine.Random.Range(5, 20));
            flyingObjects.StartLargeDebris(gfx.GetEffect2Frames(new int[] {73, 74, 75, 76, 77, 78}), inX, inY, UnityEngine.Random.Range(-4f, 4f), UnityEngine.Random.Range(-4f, -0.5f), (UnityEngine.Random.value > 0.5f ? -1 : 1), UnityEngine.Random.Range(0, 2), 3, 0, 0.5f).SetAnimation(5, true, true, true).SetSortingOrder(UnityEngine.Random.Range(5, 20));
        }

        for (var i = 0; i < 6; i++) {
            flyingObjects.StartLargeDebris(gfx.GetEffect2Frames(new int[] {61, 62, 63, 64, 65, 66}), inX, inY, UnityEngine.Random.Range(-4f, 4f), UnityEngine.Random.Range(-4f, -0.5f), (UnityEngine.Random.value > 0.5f ? -1 : 1), UnityEngine.Random.Range(0, 2), 2, 2, 0.6f).SetAnimation(4, true, true, true).SetSortingOrder(UnityEngine.Random.Range(5, 20));
        }

        effects.AddEffect("mowmanspine", 5, inX, inY, LimitVal(inForceX, -1, 1), 0, inForceX < 0 ? -1 : 1, null, "Effects", 200000, 0, null, 0, 1, 1);
        flyingObjects.PlayEffectFromAnim(10001, inX + 16, inY + 16, true, true);
    }
}
