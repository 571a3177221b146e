/*
 * Generic clamp for comparable values: Clamp(5, 0, 3) gives 3, Clamp(-1, 0, 3) gives 0.
 */
using System;

namespace Obroria.Extensions
{
    public static class MathEx
    {
        public static T Clamp<T>(T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
