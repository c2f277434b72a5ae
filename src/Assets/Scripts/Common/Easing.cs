/*
 * Easing curves that map progress k in 0..1 to an eased value, with In, Out and InOut forms for
 * each family. Every form returns 0 at 0 and 1 at 1. Back and Elastic overshoot that range along
 * the way. Several one-line forms change k in place with --k, k *= 2 or k -= 2 partway through the
 * expression, so the order of evaluation inside each expression matters.
 */
using UnityEngine;

public class Easing
{
    #region Code
    public static float Linear(float k)
    {
        return k;
    }

    public class Back
    {
        /// <summary>
        /// s sets how far Back overshoots. s2 = s × 1.525 is the larger value the InOut form uses
        /// for each half.
        /// </summary>
        private static float s = 1.70158f;
        private static float s2 = s * 1.525f;

        public static float In(float k) { return k * k * ((s + 1) * k - s); }
        /// <summary>
        /// --k shifts k to k − 1 first. For example, Out(1) gives 0 × … + 1 = 1.
        /// </summary>
        public static float Out(float k) { return --k * k * ((s + 1) * k + s) + 1; }
        public static float InOut(float k) { return ((k *= 2) < 1) ? 0.5f * (k * k * ((s2 + 1) * k - s2)) : 0.5f * ((k -= 2) * k * ((s2 + 1) * k + s2) + 2); }
    }

    public class Exponential
    {
        /// <summary>
        /// 1024^(k−1) equals 2^(10(k−1)), which is 1/1024 at k = 0, so 0 is returned explicitly
        /// there.
        /// </summary>
        public static float In(float k) { return k == 0 ? 0 : Mathf.Pow(1024, k - 1); }
        public static float Out(float k) { return k == 1 ? 1 : 1 - Mathf.Pow(2, -10 * k); }
        public static float InOut(float k)
        {
            if (k == 0) return 0f;
            if (k == 1) return 1f;
            // k is doubled first. For example, k = 0.25 becomes 0.5, and 0.5 × 1024^−0.5 =
            // 0.015625.
            if ((k *= 2) < 1) return 0.5f * Mathf.Pow(1024, k - 1);
            return 0.5f * (-Mathf.Pow(2, -10 * (k - 1)) + 2);
        }
    }

    public class Quadratic
    {
        public static float In(float k) { return k * k; }
        public static float Out(float k) { return k * (2 - k); }
        /// <summary>
        /// For example, k = 0.75 doubles to 1.5 and --k gives 0.5, so −0.5 × (0.5 × −1.5 − 1) =
        /// 0.875.
        /// </summary>
        public static float InOut(float k) { return ((k *= 2) < 1) ? 0.5f * k * k : -0.5f * (--k * (k - 2) - 1); }
    }

    public class Cubic
    {
        public static float In(float k) { return k * k * k; }
        public static float Out(float k) { return 1 + (--k) * k * k; }
        public static float InOut(float k) { return ((k *= 2f) < 1f) ? (0.5f * k * k * k) : (0.5f * ((k -= 2) * k * k + 2)); }
    }

    public class Quartic
    {
        public static float In(float k) { return k * k * k * k; }
        public static float Out(float k) { return 1 - (--k) * k * k * k; }
        public static float InOut(float k) { return ((k *= 2) < 1) ? 0.5f * k * k * k * k : -0.5f * ((k -= 2) * k * k * k - 2); }
    }

    public class Quintic
    {
        public static float In(float k) { return k * k * k * k * k; }
        public static float Out(float k) { return --k * k * k * k * k + 1; }
        public static float InOut(float k) { return ((k *= 2) < 1) ? 0.5f * k * k * k * k * k : 0.5f * ((k -= 2) * k * k * k * k + 2); }
    }

    public class Sinusoidal
    {
        public static float In(float k) { return 1 - Mathf.Cos(k * (Mathf.PI / 2)); }
        public static float Out(float k) { return Mathf.Sin(k * (Mathf.PI / 2)); }
        public static float InOut(float k) { return 0.5f * (1 - Mathf.Cos(Mathf.PI * k)); }
    }

    public class Circular
    {
        public static float In(float k) { return 1 - Mathf.Sqrt(1 - k * k); }
        public static float Out(float k) { return Mathf.Sqrt(1 - (--k) * k); }
        public static float InOut(float k) { return ((k *= 2) < 1) ? -0.5f * (Mathf.Sqrt(1 - k * k) - 1) : 0.5f * (Mathf.Sqrt(1 - (k -= 2) * k) + 1); }
    }

    public class Elastic
    {
        /// <summary>
        /// Sine with a period of 0.4 and a phase shift of 0.1, damped by a power of 2.
        /// </summary>
        public static float In(float k) { return (k == 0) ? 0 : ((k == 1) ? 1 : (-Mathf.Pow(2, 10 * --k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f))); }
        public static float Out(float k) { return (k == 0) ? 0 : ((k == 1) ? 1 : ((Mathf.Pow(2, -10 * k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f)) + 1)); }
        public static float InOut(float k) { return ((k *= 2) < 1) ? -0.5f * Mathf.Pow(2, 10 * --k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f) : Mathf.Pow(2, -10 * --k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f) * 0.5f + 1; }
    }

    public class Bounce
    {
        /// <summary>
        /// In is Out mirrored: 1 − Out(1 − k).
        /// </summary>
        public static float In(float k) { return 1f - Out(1f - k); }
        public static float Out(float k)
        {
            // Four parabolic arcs, each reaching 1 at its end. For example, k = 0.5 falls in the
            // second arc: 7.5625 × (0.5 − 0.5455)² + 0.75 ≈ 0.766.
            if (k < 1 / 2.75f) { return 7.5625f * k * k; }
            else if (k < (2 / 2.75f)) { return 7.5625f * (k -= (1.5f / 2.75f)) * k + 0.75f; }
            else if (k < (2.5f / 2.75f)) { return 7.5625f * (k -= (2.25f / 2.75f)) * k + 0.9375f; }
            else { return 7.5625f * (k -= (2.625f / 2.75f)) * k + 0.984375f; }
        }
        /// <summary>
        /// Each half runs the curve at double speed and is scaled into half of the output.
        /// </summary>
        public static float InOut(float k) { return (k < 0.5f) ? In(k * 2) * 0.5f : Out(k * 2 - 1) * 0.5f + 0.5f; }
    }
    #endregion
}
