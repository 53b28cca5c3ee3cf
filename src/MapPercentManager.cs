using System;
using UnityEngine;

/// <summary>
/// Tells how far the player has run through the newest map, in percent of its length.
/// </summary>
public class MapPercentManager : SingletonNotPersistent<MapPercentManager>
{
    public Action<int> OnUpdatePercent = delegate { };

    private MapBehaviour _map;
    private float _startX;
    private float _length;
    private int _percent = -1;

    private void OnEnable()
    {
        SingletonNotPersistent<UIGameScreen>.Instance.SetSubscription(this);
    }

    private void OnDisable()
    {
        if (SingletonNotPersistent<UIGameScreen>.Instance != null)
        {
            SingletonNotPersistent<UIGameScreen>.Instance.DelSubscription(this);
        }
    }

    /// <summary>
    /// The map runs: first section, separator, the long sections with their separators, then a
    /// closing section as long as the mini one (or as a middle one when the first was the tutorial).
    /// </summary>
    public void SetLengths(MapBehaviour map, float miniMapObjLength, float midMapObjLength, float separatorLength,
        int longMapObjCount, float startMapObjLength)
    {
        _map = map;
        _startX = map.MapObjects[0].Corners[0].position.x;

        int middleCount = Math.Max(longMapObjCount, 1);
        float first = startMapObjLength > 0 ? startMapObjLength : miniMapObjLength;
        float closing = miniMapObjLength > 0 ? miniMapObjLength : midMapObjLength;
        _length = first + middleCount * (midMapObjLength + separatorLength) + separatorLength + closing;
    }

    private void Update()
    {
        if (_map == null)
            return;

        float x = SingletonNotPersistent<PlayerMovement>.Instance.transform.position.x;
        int percent = (int)Mathf.Clamp((x - _startX) / _length * 100f, 0f, 100f);
        if (percent != _percent)
        {
            _percent = percent;
            OnUpdatePercent(percent);
        }
    }
}
