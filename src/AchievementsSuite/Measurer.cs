using UnityEngine;

namespace AchievementsSuite
{
    /// <summary>
    /// A progress counter; its amount lives in PlayerPrefs only.
    /// </summary>
    public class Measurer
    {
        private const string AmountKey = "Measurer_";

        public MeasurerType Type;

        public Measurer(MeasurerType type)
        {
            Type = type;
        }

        public int Amount
        {
            get { return PlayerPrefs.GetInt(AmountKey + Type); }
            internal set { PlayerPrefs.SetInt(AmountKey + Type, value); }
        }
    }
}
