/*
 * Shows the Life booster's amount as a row of hearts. Start fills amount + 1 hearts instantly.
 * After that, each value from CurrentAmount fills the first amount hearts with a fade.
 */
using UniRx;
using UnityEngine;

public class UILifeAmount : MonoBehaviour
{
    public UIHeart[] Hearts;

    private CompositeDisposable _subscriptions = new CompositeDisposable();

    private void Awake()
    {
        if (Hearts.Length <= 0) {Debug.LogWarning("Hearts array empty! Please fill an array");}
    }

    private void Start()
    {
        var lifeBooster = Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life);
        var amount = lifeBooster.GetAmount();
        // The subscription is disposed in OnDestroy, so it ends with this object.
        lifeBooster.CurrentAmount.Subscribe(OnLifeAmountChanged).AddTo(_subscriptions);

        SetUpHeartsOnStart(amount + 1);
    }

    private void OnDestroy()
    {
        _subscriptions.Clear();
    }

    private void OnLifeAmountChanged(int amount)
    {
        FillHearts(amount);
    }

    public void FillAdditionLife()
    {
        GetFirstUnfilledHeart().Fill();
    }

    public void DecreaseLife()
    {
        GetLastFilledHeart().UnFill();
    }

    /// <summary>
    /// If the count is larger than the array, it warns and leaves the hearts as they were. Example:
    /// 5 hearts and amountLifes 3 clear all five, then fill indices 0 to 2.
    /// </summary>
    public void SetUpHeartsOnStart(int amountLifes)
    {
        if (amountLifes > Hearts.Length)
        {
            Debug.LogWarning("amountLifes > Hearts.Length");
            return;
        }

        for (var i = 0; i < Hearts.Length; i++) Hearts[i].UnFill(true);
        for (var i = 0; i < amountLifes; i++) Hearts[i].Fill(true);
    }

    /// <summary>
    /// Example: 5 hearts and amount 2 fill hearts 0 and 1 and empty hearts 2 to 4; amount 0 or less
    /// empties all of them.
    /// </summary>
    private void FillHearts(int amount)
    {
        for (var i = 0; i < Hearts.Length; i++)
        {
            if (i < amount)
                Hearts[i].Fill();
            else if (i >= amount)
                Hearts[i].UnFill();
        }
    }

    /// <summary>
    /// Falls back to Hearts[0] when no heart is empty, and GetLastFilledHeart does the same when
    /// none is filled; both need a non-empty array.
    /// </summary>
    private UIHeart GetFirstUnfilledHeart()
    {
        for (var i = 0; i < Hearts.Length; i++)
            if (Hearts[i].Empty)
                return Hearts[i];

        return Hearts[0];
    }

    private UIHeart GetLastFilledHeart()
    {
        for (var i = Hearts.Length - 1; i >= 0; i--)
            if (!Hearts[i].Empty)
                return Hearts[i];


        return Hearts[0];
    }
}
