using UnityEngine;

/// <summary>
/// A coin, manga or booster lying on the map: the player touching it collects it (the magnet reaches
/// coins too).
/// </summary>
public class CollectableBehaviour : MonoBehaviour
{
    public enum ItemType
    {
        Coin,
        Manga,
        Booster
    }

    public ItemType Type;
    public BoosterType BoosterType;

    /// <summary>
    /// The coin that flies to the counter, which credits it on arrival.
    /// </summary>
    public GameObject FlyingCoinPrefab;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player") && !(Type == ItemType.Coin && other.CompareTag("Magnet")))
            return;

        switch (Type)
        {
            case ItemType.Coin:
                FlyingCoinPrefab.Spawn(SingletonNotPersistent<UIGameScreen>.Instance.Transform).transform.position = transform.position;
                Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.PickUpCoins);
                break;
            case ItemType.Manga:
                Singleton<MangaItemManager>.Instance.AddMangas(1);
                SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.EarnedManga++;
                Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.PickUpManga);
                break;
            case ItemType.Booster:
                Singleton<BoosterManager>.Instance.ActivateBooster(BoosterType);
                SingletonNotPersistent<UICameraBoosterEffectsManager>.Instance.Activate(BoosterType);
                Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.PickUpBooster);
                break;
        }

        gameObject.Recycle();
    }
}
