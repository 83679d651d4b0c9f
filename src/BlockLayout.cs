/*
 * Maps a level number to the grid of blocks for that level. Levels 1 to 4 have hand-set sizes, and
 * later levels are looked up by their hundred-level group. Within each row band, the column count
 * climbs by two per group and restarts when the row count grows. BlockManager reads FixedLevel to
 * choose between the full grid and a random smaller one.
 */
using UniRx;
using UnityEngine;
using Zenject;
using Sirenix.OdinInspector;
using UnityModule;
using DG.Tweening;

public class BlockLayout
{
    public BlockLayout(int level)
    {
        Level = level;
    }

    public int Level { get; private set; }

    /// <summary>
    /// 100レベルごとに段数と列数が変わるグループ
    /// </summary>
    public int LevelGroup =>(Level-1)/100;

    /// <summary>
    /// Number of block rows. Level 150 gives group (150-1)/100 = 1, so 3 rows, and any level past
    /// 2600 falls to the default of 7. Level 0 or below also lands in group 0, because integer
    /// division truncates toward zero.
    /// </summary>
    public int RowCount
    {
        get
        {
            // Levels 1 to 4 are checked before the group lookup, so they override group 0's 3
            // rows.
            if (Level == 1) return 1;
            if (Level == 2) return 1;
            if (Level == 3) return 2;
            if (Level == 4) return 2;

            switch (LevelGroup)
            {
                case 0: return 3; //1~100
                case 1: return 3; //101~200
                case 2: return 3; //201~300
                case 3: return 3; //301~400
                case 4: return 4; //401~500
                case 5: return 4; //501~600
                case 6: return 4; //601~700
                case 7: return 4; //701~800
                case 8: return 4; //801~900
                case 9: return 5; //901~1000
                case 10: return 5; //1001~1100
                case 11: return 5; //1101~1200
                case 12: return 5; //1201~1300
                case 13: return 5; //1301~1400
                case 14: return 5; //1401~1500
                case 15: return 6; //1501~1600
                case 16: return 6; //1601~1700
                case 17: return 6; //1701~1800
                case 18: return 6; //1801~1900
                case 19: return 6; //1901~2000
                case 20: return 6; //2001~2100
                case 21: return 7; //2101~2200
                case 22: return 7; //2201~2300
                case 23: return 7; //2301~2400
                case 24: return 7; //2401~2500
                case 25: return 7; //2501~2600
                default: return 7;
            }
        }
    }

    /// <summary>
    /// Number of block columns, always odd after level 4. Level 450 is in group 4, so it has 5
    /// columns with 4 rows: entering a taller row band restarts the columns at a narrow width.
    /// </summary>
    public int ColCount
    {
        get
        {

            if (Level == 1) return 1;
            if (Level == 2) return 2;
            if (Level == 3) return 2;
            if (Level == 4) return 3;

            switch (LevelGroup)
            {
                case 0: return 5; //1~100
                case 1: return 7; //101~200
                case 2: return 9; //201~300
                case 3: return 11; //301~400
                case 4: return 5; //401~500
                case 5: return 7; //501~600
                case 6: return 9; //601~700
                case 7: return 11; //701~800
                case 8: return 13; //801~900
                case 9: return 5; //901~1000
                case 10: return 7; //1001~1100
                case 11: return 9; //1101~1200
                case 12: return 11; //1201~1300
                case 13: return 13; //1301~1400
                case 14: return 15; //1401~1500
                case 15: return 5; //1501~1600
                case 16: return 7; //1601~1700
                case 17: return 9; //1701~1800
                case 18: return 11; //1801~1900
                case 19: return 13; //1901~2000
                case 20: return 15; //2001~2100
                case 21: return 7; //2101~2200
                case 22: return 9; //2201~2300
                case 23: return 11; //2301~2400
                case 24: return 13; //2401~2500
                case 25: return 15; //2501~2600
                default: return 15;
            }

        }
    }

    /// <summary>
    /// True for levels 1 to 4 and for every tenth level, such as 10 or 250. For these levels
    /// BlockManager.Generate uses the full ColCount by RowCount grid instead of a random smaller
    /// one.
    /// </summary>
    public bool FixedLevel => Level < 5 || Level % 10 == 0;

    /// <summary>
    /// Packs the grid as x = columns and y = rows, so level 3 gives (2, 2).
    /// </summary>
    public Vector2Int Size => new Vector2Int(ColCount, RowCount);
}
