using System;

namespace WeaponStatsViewer
{
    public static class MathHelper
    {
        /// <summary>
        /// Hermite step (3t^2 - 2t^3) from value1 to value2, with amount clamped to 0..1.
        /// </summary>
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Math.Min(1.0f, Math.Max(0.0f, amount));
            return value1 + (value2 - value1) * (t * t * (3.0f - 2.0f * t));
        }
    }
}
