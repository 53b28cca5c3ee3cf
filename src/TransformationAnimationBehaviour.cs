/*
 * Plays a one-shot Spine transformation animation and runs a callback when the animation fires its
 * transform event. StartAnimation activates the object, starts track 0, subscribes to Spine events
 * and schedules the end handler after the track's end time. The end handler unsubscribes, removes
 * the stored callback and hides the object.
 */
using IxveliaGameCore.Extensions.Other;
using Spine;
using Spine.Unity;
using UnityEngine;
using System;
using IxveliaGameCore.Scripts;

public class TransformationAnimationBehaviour : SingletonNotPersistent<TransformationAnimationBehaviour>
{
    public const string AnimationName = "animation";
    public const string EventName = "transform";

    [SerializeField]
    private SkeletonAnimation _skeletonAnimation;

    [SerializeField]
    private GameObject _animationGo;

    private Action _onNeedToChangeStyle = () => { };
    /// <summary>
    /// Keeps the last callback passed in, so OnAnimationEnd removes exactly that one from the
    /// multicast delegate.
    /// </summary>
    private Action _storedOnNeedToChangeStyle = () => { };

    private void OnAnimationEnd()
    {
        Unsubscribe();
        _onNeedToChangeStyle -= _storedOnNeedToChangeStyle;
        _animationGo.SetActive(false);
    }

    private void OnEvent(AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == EventName)
        {
            _onNeedToChangeStyle();
        }
    }

    public void StartAnimation(Action onNeedToChangeStyle)
    {
        _animationGo.SetActive(true);
        _skeletonAnimation.state.SetAnimation(0, AnimationName, false);

        Subscribe();
        if (onNeedToChangeStyle != null)
        {
            _storedOnNeedToChangeStyle = onNeedToChangeStyle;
            _onNeedToChangeStyle += onNeedToChangeStyle;
        }
    }

    private void Subscribe()
    {
        // Read after SetAnimation so that track 0 holds the new entry; its EndTime is the wait in
        // seconds.
        var endTime = _skeletonAnimation.state.GetCurrent(0).EndTime;
        OtherUtils.Instance.WaitForSeconds(endTime, OnAnimationEnd, false);
        
        _skeletonAnimation.state.Event += OnEvent;
    }

    private void Unsubscribe()
    {
        _skeletonAnimation.state.Event -= OnEvent;
    }
}
