/*
 * Picks a weighted random index from a list of drop rates. The draw is time-seeded, and Unity's
 * global random sequence is left as it was for other callers.
 */
using UnityEngine;
namespace Loot
{
    public sealed class LootMath
    {
        private LootMath()
        {
        }
        public static int GetDropRate(params float[] rate)
        {
            return GetDropRate(1, rate);
        }
        /// <summary>
        /// All weights are summed and one roll is drawn in [0, sum]. The first index whose running
        /// total reaches the roll wins: for rates {1, 3}, sum is 4, so a roll of 2.5 passes 1 but
        /// not 4, giving index 1.
        /// </summary>
        public static int GetDropRate(int multiplier, params float[] rate)
        {
            Random.State savedState = Random.state;
            Random.InitState((int)System.DateTime.UtcNow.Ticks);
            int count = rate.Length;
            // Zero or one rate returns 0 without rolling, after the saved state is restored.
            if (count <= 1)
            {
                Random.state = savedState;
                return 0;
            }
            int index = -1;
            float sum = 0f;
            float roll = 0f;
            for (int i = 0; i < count; i++)
            {
                // The scaled weights are written back into the caller's array.
                rate[i] *= multiplier;
                sum += rate[i];
            }
            roll += Random.Range(0, sum);
            sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += rate[i];
                if (roll <= sum)
                {
                    index = i;
                    break;
                }
            }
            Random.state = savedState;
            return index;
        }
    }
}
