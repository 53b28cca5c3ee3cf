namespace AchievementsSuite
{
    /// <summary>
    /// Reached when the measurer counts at least Amount.
    /// </summary>
    public class AchievementCondition
    {
        public MeasurerType Measurer;
        public int Amount;

        public AchievementCondition(MeasurerType measurer, int amount)
        {
            Measurer = measurer;
            Amount = amount;
        }
    }
}
