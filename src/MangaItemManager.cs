/*
 * Holds the manga balance as a reactive property, loaded from SaveManager on Awake and saved after
 * each change.
 */
using UniRx;

public class MangaItemManager : Singleton<MangaItemManager>
{
    public ReactiveProperty<int> Mangas = new ReactiveProperty<int>();

    protected override bool Awake()
    {
        if (!base.Awake())
        {
            return false;
        }

        Mangas.Value = Singleton<SaveManager>.Instance.LoadMangas();
        return true;
    }

    public void AddMangas(int amount)
    {
        // A negative amount subtracts; SpendMangas relies on this.
        Mangas.Value += amount;
        Singleton<SaveManager>.Instance.SaveMangas(Mangas.Value);
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is short.
    /// </summary>
    public bool SpendMangas(int amount)
    {
        // An equal balance is enough: 30 spending 30 leaves 0.
        if (Mangas.Value < amount)
        {
            return false;
        }

        AddMangas(-amount);
        return true;
    }
}
