/*
 * Computes and memoizes the maximum block life for each level. Life starts at 5 and is multiplied
 * once per level by a factor that shrinks over successive tiers of levels.
 */
using System;
using System.Collections.Generic;
using naichilab.Scripts.Extensions;

public static class BlockLife
{
    /// <summary>
    /// Maps level to computed life; it is created on the first Get.
    /// </summary>
    static Dictionary<int, double> cache;

    /// <summary>
    /// 指定したレベルのブロック最大体力を返す
    /// </summary>
    public static double Get(int level)
    {
        if (cache == null)
        {
            cache = new Dictionary<int, double>();
        }

        if (cache.ContainsKey(level) == true)
        {
            UnityEngine.Debug.Log($"Level={level} BlockLife={cache[level].ToReadableString()} [CACHED] ({cache[level]})");
            return cache[level];
        }

        // tmpLevel counts down the levels still to apply, and each tier consumes up to repeat of
        // them. Level 5 runs 3 steps of x1 and 2 of x2: 5 x 1 x 1 x 1 x 2 x 2 = 20. A level of 0
        // or below skips every tier and yields 5.
        var tmpLevel = level;
        var tmpLife = 5d;

        Action<double> increment = magnification =>
        {
            tmpLife *= magnification;
        };

        Action<double, int> applyTier = (magnification, repeat) =>
        {
            if (tmpLevel <= 0) return;

            for (int i = 0; i < repeat; i++)
            {
                increment(magnification);
                --tmpLevel;

                if (tmpLevel <= 0) return;
            }
        };

        applyTier(1, 3);  //1    ~ 3
        applyTier(2, 4);  //4    ~ 7
        applyTier(1.5, 17);  //8    ~ 24
        applyTier(1.4, 21); //25   ~ 45
        applyTier(1.3, 26); //46   ~ 71
        applyTier(1.2, 38); //72   ~ 109
        applyTier(1.15, 33); //110  ~ 142
        applyTier(1.1, 73); //143  ~ 215
        applyTier(1.05, int.MaxValue); //216~ 

        UnityEngine.Debug.Log($"Level={level} BlockLife={tmpLife.ToReadableString()} ({tmpLife})");

        cache.Add(level, tmpLife);
        return tmpLife;
    }
}
