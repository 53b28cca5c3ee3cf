/*
 * Flies a UI coin toward the game screen's coin image, then credits it and recycles the object.
 * OnEnable subscribes to booster events, applies a Double booster that is already running, and
 * starts the flight. Whether the coin pays one or two depends on the booster state when it
 * arrives, not when it spawned.
 */
using UnityEngine;

public class UICoinMoveToCoins : MonoBehaviour
{
    /// <summary>
    /// Toggled only by Double booster events and read only on arrival in StopMove.
    /// </summary>
    private bool _doubleCoins;
    private Transform _uiCoinTr;
    private bool _moveEnabled;
    private float _speed;
    private Transform _transform;

    private void Awake()
    {
        _transform = transform;
    }

    private void OnEnable()
    {
        Singleton<BoosterManager>.Instance.OnBoosterActivated += BoosterActivated;
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated += BoosterDeactivated;

        // The events report only changes, so a booster that is already active when the coin is
        // enabled must be applied here.
        if (Singleton<BoosterManager>.Instance.IsBoosterActive(BoosterType.Double))
        {
            BoosterActivated(Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Double));
        }

        StartMove(SingletonNotPersistent<UIGameScreen>.Instance.CoinImage.transform, Config.CoinFlySpeed);
    }

    private void OnDisable()
    {
        Singleton<BoosterManager>.Instance.OnBoosterActivated -= BoosterActivated;
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated -= BoosterDeactivated;
    }

    private void Update()
    {
        if (_moveEnabled)
        {
            // Each step is proportional to the remaining gap, so the coin slows as it approaches.
            // With speed 5 at 60 fps it covers about a twelfth of the gap per frame. Unscaled time
            // keeps it moving when timeScale is zero.
            Vector3 dir = _uiCoinTr.position - _transform.position;
            _transform.Translate(dir * Time.unscaledDeltaTime * _speed);
            
            // Shrinking steps never close the gap exactly, so arrival means being within 0.1
            // units, measured on x and y only.
            if (Vector2.Distance(_transform.position, _uiCoinTr.position) < 0.1f)
            {
                StopMove();
            }
        }
    }

    private void StartMove(Transform uiCoinTr, float speed)
    {
        _uiCoinTr = uiCoinTr;
        _speed = speed;
        _moveEnabled = true;
    }

    private void StopMove()
    {
        _moveEnabled = false;

        // Both branches update the wallet, the per-game tally, the achievement measurer and
        // analytics with the same amount.
        if (_doubleCoins)
        {
            Singleton<CoinsManager>.Instance.AddCoins(2);

            SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.EarnedCoins += 2;

            AchievementsSuite.AchievementsSuiteManager.UpdateMeasurer(AchievementsSuite.MeasurerType.Coins, 2);

            Singleton<AnalyticsManager>.Instance.CurrencyAdded(2, AnalyticsManager.CurrencyType.Coins, DevToDev.AccrualType.Earned);
        }
        else
        {
            Singleton<CoinsManager>.Instance.AddCoin();

            SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.EarnedCoins++;

            AchievementsSuite.AchievementsSuiteManager.UpdateMeasurer(AchievementsSuite.MeasurerType.Coins, 1);

            Singleton<AnalyticsManager>.Instance.CurrencyAdded(1, AnalyticsManager.CurrencyType.Coins, DevToDev.AccrualType.Earned);
        }

        gameObject.Recycle();
    }

    private void BoosterActivated(Booster booster)
    {
        if (booster.Type == BoosterType.Double)
        {
            _doubleCoins = true;
        }
    }

    private void BoosterDeactivated(Booster booster)
    {
        if (booster.Type == BoosterType.Double)
        {
            _doubleCoins = false;
        }
    }
}
