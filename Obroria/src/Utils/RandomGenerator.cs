namespace Obroria.Utils
{
    public class RandomGenerator : IRandomGenerator
    {
        /// <summary>
        /// Do not use this in production, this is a hack to generate test data
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        public int GetRandomInt(int seed = -1)
        {
            // Only a positive seed gives a repeatable value. Zero or a negative seed uses the
            // time-based default seed.
            System.Random random = seed > 0 ? new System.Random(seed) : new System.Random();
            return random.Next();
        }
    }
}
