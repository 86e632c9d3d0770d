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
        public static int GetDropRate(int multiplier, params float[] rate)
        {
            // Keep Unity's shared random state so the time-based seed below does not change other
            // random sequences. It is put back after the draw.
            Random.State s = Random.state;
            Random.InitState((int)System.DateTime.UtcNow.Ticks);
            int count = rate.Length;
            // With zero or one weight, index 0 is returned.
            if (count <= 1)
            {
                Random.state = s;
                return 0;
            }
            int index = -1;
            float num = 0f;
            float val = 0f;
            for (int i = 0; i < count; i++)
            {
                rate[i] *= multiplier;
                num += rate[i];
            }
            val += Random.Range(0, num);
            num = 0;
            // For example, weights {1, 3} total 4. A roll up to 1 picks index 0, and a roll above
            // 1 picks index 1.
            for (int i = 0; i < count; i++)
            {
                num += rate[i];
                if (val <= num)
                {
                    index = i;
                    break;
                }
            }
            Random.state = s;
            return index;
        }
    }
}
