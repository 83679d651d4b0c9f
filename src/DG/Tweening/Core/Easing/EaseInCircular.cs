/*
 * Circular ease-in: after clamping t to [0, D] and setting u = t/D, returns B + C(1 - sqrt(1 -
 * u^2)). For example, u = 0.5 gives B + 0.134C. The curve starts at B and ends at B + C.
 */
using UnityEngine;
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening.Core.Easing
{
    /// <summary>
    /// EaseInCircular
    /// </summary>
    public class EaseInCircular : IEase
    {

        public readonly float B;
        public readonly float C;
        public readonly float D;

        public EaseInCircular(float b, float c, float d)
        {
            B = b;
            C = c;
            D = d;
        }

        public float Get(float t)
        {
            t = Mathf.Clamp(t, 0, D);
            t /= D;
            return (float)(-C * (Math.Sqrt(1 - t * t) - 1) + B);
        }
    }
}
