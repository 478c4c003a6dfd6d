/*
 * Supplies LevelBase with this level's fixed 512 by 32 size, start values, tiles generated from
 * this instance, and a flat covers list.
 */
using UnityEngine;

public partial class Level_3_5 : LevelBase
{
  public override int GetWidth() => 512;
  public override int GetHeight() => 32;
  public override int GetStartX() => 680;
  public override int GetStartY() => 32;
  public override int[] GetTiles() => Level_Tiles.Make(this);


  /// <summary>
  /// Entries come in pairs whose first value stays below the 512 width and whose second stays below
  /// the 32 height.
  /// </summary>
  public override int[] GetCovers()
    => new int[] {
      163, 21, 164, 21, 197, 21,
      198, 21, 87, 25,
      88, 25, 89, 25, 163, 25,

      164, 25, 189, 25, 190, 25,
      199, 25, 200, 25,
      209, 25, 210, 25,
    
      374, 25, 375, 25, 411, 25,
      412, 25,
      421, 25, 422, 25,
      
      431, 25, 432, 25, 433, 25
    };
}
