/*
 * Holds the coin balance as a reactive property, loaded from SaveManager on Awake and saved again
 * after every change.
 */
using UniRx;

public class CoinsManager : Singleton<CoinsManager>
{
    public ReactiveProperty<int> Coins = new ReactiveProperty<int>();

    protected override bool Awake()
    {
        // Loading happens only when the base Awake returns true.
        if (!base.Awake())
        {
            return false;
        }

        Coins.Value = Singleton<SaveManager>.Instance.LoadCoins();
        return true;
    }

    public void AddCoin()
    {
        AddCoins(1);
    }

    public void AddCoins(int amount)
    {
        Coins.Value += amount;
        Singleton<SaveManager>.Instance.SaveCoins(Coins.Value);
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is short.
    /// </summary>
    public bool SpendCoins(int amount)
    {
        if (Coins.Value < amount)
        {
            return false;
        }

        // Spends through AddCoins with a negative amount, so the change is saved too; a balance of
        // 100 spending 100 leaves 0.
        AddCoins(-amount);
        return true;
    }
}
