/*
 * Caches one Booster per type, built on first request with its level from SaveManager, so upgrades
 * edit the same instance that the game reads. Timed boosters run as coroutines kept in _timers: an
 * entry there means the booster is active, and the coroutine removes its own entry and raises
 * OnBoosterDeactivated when its time runs out. StopAllBoosters cancels every running timer and
 * raises the same event for each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterManager : Singleton<BoosterManager>
{
    public Action<Booster> OnBoosterActivated = delegate { };
    public Action<Booster> OnBoosterDeactivated = delegate { };

    private readonly Dictionary<BoosterType, Booster> _boosters = new Dictionary<BoosterType, Booster>();
    private readonly Dictionary<BoosterType, Coroutine> _timers = new Dictionary<BoosterType, Coroutine>();

    public Booster GetBooster(BoosterType type)
    {
        if (!_boosters.TryGetValue(type, out Booster booster))
        {
            booster = new Booster(type, Singleton<SaveManager>.Instance.LoadBoosterLevel(type));
            _boosters.Add(type, booster);
        }

        return booster;
    }

    public float GetTime(BoosterType type)
    {
        // Level 3 gives 8 + 3 × 2 = 14 seconds.
        return Config.BoosterBaseSeconds + GetBooster(type).Level * Config.BoosterSecondsPerLevel;
    }

    public float GetUpgradeTime(BoosterType type)
    {
        return Config.BoosterSecondsPerLevel;
    }

    public int GetUpgradeLifeAmount()
    {
        return Config.LivesPerLifeLevel;
    }

    public int GetUpgradePrice(BoosterType type)
    {
        // Indexed by the current level: level 0 pays 200 coins to reach level 1.
        return Config.BoosterUpgradePrices[GetBooster(type).Level];
    }

    public void UpgradeLevel(BoosterType type)
    {
        Booster booster = GetBooster(type);
        // Clamped at MaxBoosterLevel, and the clamped level is what gets saved.
        booster.Level = Math.Min(booster.Level + 1, Config.MaxBoosterLevel);
        Singleton<SaveManager>.Instance.SaveBoosterLevel(type, booster.Level);
    }

    public bool IsBoosterActive(BoosterType type)
    {
        return _timers.ContainsKey(type);
    }

    /// <summary>
    /// A picked-up Life adds a life; a timed booster runs for GetTime seconds of game time, and
    /// picking it again while it runs starts its time over.
    /// </summary>
    public void ActivateBooster(BoosterType type)
    {
        Booster booster = GetBooster(type);
        if (type == BoosterType.Life)
        {
            booster.Add();
            return;
        }

        if (_timers.TryGetValue(type, out Coroutine timer))
        {
            // The old coroutine is stopped first, so it cannot remove the new entry or raise
            // deactivation early.
            StopCoroutine(timer);
        }

        _timers[type] = StartCoroutine(RunBooster(booster));
        OnBoosterActivated(booster);
    }

    public void StopAllBoosters()
    {
        // Iterates a copy of the keys, since removing from the dictionary while enumerating it
        // throws.
        foreach (BoosterType type in new List<BoosterType>(_timers.Keys))
        {
            StopCoroutine(_timers[type]);
            _timers.Remove(type);
            OnBoosterDeactivated(GetBooster(type));
        }
    }

    private IEnumerator RunBooster(Booster booster)
    {
        yield return new WaitForSeconds(GetTime(booster.Type));
        _timers.Remove(booster.Type);
        OnBoosterDeactivated(booster);
    }
}
