using UniRx;

/// <summary>
/// One booster type with its upgrade level; CurrentAmount counts the lives left in a run (Life).
/// </summary>
public class Booster
{
    public BoosterType Type;
    public int Level;
    public ReactiveProperty<int> CurrentAmount = new ReactiveProperty<int>();

    public Booster(BoosterType type, int level)
    {
        Type = type;
        Level = level;
        ResetAmount();
    }

    /// <summary>
    /// The extra lives the level gives (Life); other types give none.
    /// </summary>
    public int GetAmount()
    {
        return Type == BoosterType.Life ? Level * Config.LivesPerLifeLevel : 0;
    }

    public void Add()
    {
        CurrentAmount.Value++;
    }

    public void Decrease()
    {
        if (CurrentAmount.Value > 0)
        {
            CurrentAmount.Value--;
        }
    }

    public void ResetAmount()
    {
        CurrentAmount.Value = GetAmount() + 1;
    }
}
