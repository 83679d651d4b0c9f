/*
 * Circular ease-out: after clamping t to [0, D] and setting u = t/D - 1, returns B + C sqrt(1 -
 * u^2). For example, t = D/2 gives B + 0.866C. The curve rises fast from B and settles at B + C.
 */
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    /// <summary>
    /// EaseOutCircular
    /// </summary>
    public class EaseOutCircular : IEase
    {

        public readonly float B;
        public readonly float C;
        public readonly float D;

        public EaseOutCircular(float b, float c, float d)
        {
            B = b;
            C = c;
            D = d;
        }

        public float Get(float t)
        {
            t = Mathf.Clamp(t, 0, D);
            t /= D;
            t--;
            return (float)(C * Math.Sqrt(1 - t * t) + B);
        }
    }
}
