/*
 * Random helpers on top of UnityEngine.Random.
 */
namespace DorneBex.Utils
{
    public static class RandomUtils
    {
        /// <summary>
        /// True with probability in_Probability (0 never, 1 practically always).
        /// </summary>
        public static bool RandomEvent(float in_Probability)
        {
            return UnityEngine.Random.value < in_Probability;
        }
    }
}
