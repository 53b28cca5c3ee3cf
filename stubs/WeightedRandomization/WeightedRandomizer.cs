// Stand-in for Weighted Randomization (WeightedRandomization): picks values at random in proportion to their weights.
using System.Collections.Generic;

namespace WeightedRandomization
{
    public class WeightedRandomizer<T>
    {
        private readonly Dictionary<T, float> _weights = new Dictionary<T, float>();

        public void AddOrUpdateWeight(T value, float weight) => _weights[value] = weight;

        /// <summary>Rolls UnityEngine.Random.value over the total weight; a value of weight zero is never picked.</summary>
        public T GetNext()
        {
            float total = 0;
            foreach (var weight in _weights.Values)
                total += weight;
            float roll = UnityEngine.Random.value * total;
            T picked = default(T);
            foreach (var pair in _weights)
            {
                if (pair.Value <= 0)
                    continue;
                picked = pair.Key;
                if (roll < pair.Value)
                    break;
                roll -= pair.Value;
            }
            return picked;
        }
    }
}
