/*
 * Drives the player's Spine skeleton animation from movement state. Each frame it reads ground
 * contact from PlayerCollisionManager and combines it with a vertical velocity that other code
 * pushes in through ChangeVerticalVelocity, then picks Run, Jump or Fall. ChangeState is the
 * single entry point for switching clips: it asks CanInterrupt, plays the clip through
 * ChangeAnimationState, and reattaches the Spine event handler that turns animation events into
 * the OnAttackTrigger, OnStepTrigger and OnSlideTrigger callbacks. SetCurrentSkeletonAnimation
 * must pick a skeleton before any clip is set, since every clip call goes through it. The class
 * also pauses and resumes the skeleton and swaps its renderer's sorting layer.
 */
using UnityEngine;
using Spine.Unity;
using System;
using Spine;

public class PlayerAnimatorController : SingletonNotPersistent<PlayerAnimatorController>
{
    private const string RunAnimKey = "run";
    private const string AttackAnimKey = "attack";
    private const string JumpAnimKey = "jump_up";
    private const string FallAnimKey = "jump_down";
    private const string SlideAnimKey = "slide";
    private const string SlashAttackAnimKey = "slash_attack";
    private const string SlashAttackDownAnimKey = "jump_down_slash";

    public Transform StylesContainerTr;
    /// <summary>
    /// These start as empty delegates so OnEvent can invoke them without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public Action OnAttackTrigger = delegate { };
    public Action OnStepTrigger = delegate { };
    public Action OnSlideTrigger = delegate { };

    private SkeletonAnimation _currentSkeletonAnimation;
    /// <summary>
    /// This uses the nested AnimationState enum, not Spine's, and holds Run, the enum's default,
    /// until the first successful ChangeState.
    /// </summary>
    public AnimationState CurrentSkeletonAnimationState ;
    private string _defaultSortingLayerName;
    /// <summary>
    /// Entry of the last clip set, on whichever track it used; CanInterrupt reads its time to tell
    /// whether that clip has finished.
    /// </summary>
    private TrackEntry _currentTrackEntry;

    private float _verticalVelocity;
    private bool _onGround;

    /// <summary>
    /// Playback speeds applied to each clip's track entry; run plays at 1.4 and attack at 2 times
    /// normal speed.
    /// </summary>
    private float DefaultJumpTimeScale = 1f;
    private float DefaultFallTimeScale = 1f;
    private float DefaultSlideTimeScale = 1f;
    private float DefaultRunTimeScale = 1.4f;
    private float DefaultAttackTimeScale = 2f;

    /// <summary>
    /// Whole-state time scale saved by StopAnimation for ResumeAnimation; it stays 0 until the
    /// first stop.
    /// </summary>
    private float _storedAnimTimeScale;

    public enum AnimationState
    {
        Run,
        Attack,
        Jump,
        Fall,
        Slide
    }

    private void Awake()
    {
        // Remembers the first child renderer's sorting layer so the ChangeSortingLayer overloads
        // can restore it later.
        var skeletonRenderer = GetComponentInChildren<Renderer>();
        _defaultSortingLayerName = skeletonRenderer.sortingLayerName;
    }

    // Use this for initialization
    void Start()
    {
        SetCurrentSkeletonAnimation();
    }

    // Update is called once per frame
    void Update()
    {
        // Ground contact is refreshed before the checks so CheckAnimVarControls decides on this
        // frame's value.
        ChangeOnGround(SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnGroundOrPlatform());
        CheckAnimVarControls();
    }

    public void SetCurrentSkeletonAnimation()
    {
        // The handler is detached from the previous skeleton first, so a style switch does not
        // leave it attached to the old skeleton's state.
        UnsubscribeFromAnimEvents();

        // Every active child with a SkeletonAnimation overwrites the choice, so the last such
        // child wins; if none qualifies, the previous skeleton stays.
        for (int i = 0; i < StylesContainerTr.childCount; i++)
        {
            if (StylesContainerTr.GetChild(i).gameObject.activeInHierarchy && StylesContainerTr.GetChild(i).gameObject.GetComponent<SkeletonAnimation>() != null)
            {
                _currentSkeletonAnimation = StylesContainerTr.GetChild(i).gameObject.GetComponent<SkeletonAnimation>();
            }
        }

        // Subscribes first: ChangeState unsubscribes and resubscribes, so OnEvent stays attached
        // once whether or not the state changes.
        SubsribeOnAnimEvents();
        // ChangeState returns early when the state is already Fall, and in that case no clip is
        // set on the newly chosen skeleton.
        ChangeState(AnimationState.Fall);
    }

    public void StopAnimation ()
    {
        // Each ResumeAnimation must follow exactly one StopAnimation: a second stop in a row
        // stores the zero scale, and resuming would then leave the skeleton frozen.
        _storedAnimTimeScale = _currentSkeletonAnimation.state.TimeScale;
        _currentSkeletonAnimation.state.TimeScale = 0f;
    }

    public void ResumeAnimation()
    {
        _currentSkeletonAnimation.state.TimeScale = _storedAnimTimeScale;
    }

    public void ChangeState(AnimationState state, bool forceChange = false)
    {
        // Same-state requests are dropped here, so calling this every frame is cheap; CanInterrupt
        // may also refuse, and it can clear track 1 as a side effect.
        if (CurrentSkeletonAnimationState == state || !CanInterrupt(state, forceChange))
            return;

        // The handler is detached here and reattached by AnimationStateChanged at the end, so it
        // is attached once after each successful change.
        UnsubscribeFromAnimEvents();

        switch (state)
        {
            case AnimationState.Run:
               ChangeAnimationState(RunAnimKey, true, DefaultRunTimeScale);
                break;
            case AnimationState.Attack:
                // Attack is the only non-looping clip, and it plays on track 1, layered over
                // whatever loop is still running on track 0.
                ChangeAnimationState(AttackAnimKey, false, DefaultAttackTimeScale, 1);
                break;
            case AnimationState.Jump:
                ChangeAnimationState(JumpAnimKey, true, DefaultJumpTimeScale);
                break;
            case AnimationState.Fall:
                ChangeAnimationState(FallAnimKey, true, DefaultFallTimeScale);
                break;
            case AnimationState.Slide:
                ChangeAnimationState(SlideAnimKey, true, DefaultSlideTimeScale);
                break;
        }
        CurrentSkeletonAnimationState = state;

        AnimationStateChanged();
    }

    /// <summary>
    /// Sets the clip on the given track and keeps its entry; a timeScale of -1 leaves the entry's
    /// own time scale unchanged.
    /// </summary>
    void ChangeAnimationState (string animName, bool loop,float timeScale=-1f, int trackIndex = 0)
    {
        _currentTrackEntry = _currentSkeletonAnimation.state.SetAnimation(trackIndex, animName, loop);

        if (timeScale != -1f)
            _currentTrackEntry.timeScale = timeScale;
    }

    void CheckAnimVarControls()
    {
        if (_onGround)
        {
            // Grounded, not sliding, and with vertical speed strictly between -0.2 and 0.2 means
            // running; for example 0.15 switches to Run, while 0.3 goes on to CheckVelocity and
            // becomes Jump.
            if (_verticalVelocity > -0.2f && _verticalVelocity < 0.2f && !SingletonNotPersistent<PlayerMovement>.Instance.Sliding && CurrentSkeletonAnimationState != AnimationState.Run)
            {
                ChangeState(AnimationState.Run);
            }
            else
                CheckVelocity();
        }
        else
        {
            CheckVelocity();

        }
    }

    private void CheckVelocity ()
    {
        // Rising faster than 0.1 always requests Jump; ChangeState drops the request when the
        // state is already Jump.
        if (_verticalVelocity > 0.1f)
        {
                ChangeState(AnimationState.Jump);
        }
        else
        {
            // Fall is requested only from Slide, when dropping below -5 and no longer grounded;
            // ground contact is queried again here rather than read from _onGround.
            if (_verticalVelocity < -5f && !SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnGroundOrPlatform() && CurrentSkeletonAnimationState == AnimationState.Slide)
            {
                ChangeState(AnimationState.Fall);
            }
        }
    }

    private bool CanInterrupt(AnimationState nextAnimState, bool forceChange)
    {
        // forceChange skips every rule below, including the clearing of track 1.
        if (forceChange)
            return true;

        bool canInterrupt = true;
        bool currentEntryFinished = false;

        // An entry counts as finished once its time reaches its endTime.
        if (_currentTrackEntry != null)
            currentEntryFinished = _currentTrackEntry.time >= _currentTrackEntry.endTime;

        switch (CurrentSkeletonAnimationState)
        {
            case AnimationState.Run:
                if (nextAnimState == AnimationState.Run)
                    canInterrupt = false;
                break;
            case AnimationState.Attack:
                // An attack must finish before Run can take over, while other states may cut in at
                // once.
                if (nextAnimState == AnimationState.Run && !currentEntryFinished)
                    canInterrupt = false;

                    // Leaving Attack for Slide or Fall removes the attack overlay from track 1 at
                    // once, before ChangeState sets the new clip on track 0.
                    if (nextAnimState == AnimationState.Slide || nextAnimState == AnimationState.Fall)
                    _currentSkeletonAnimation.state.ClearTrack(1);

                break;
            case AnimationState.Jump:
                if (nextAnimState == AnimationState.Jump)
                    canInterrupt = false;
                break;
            case AnimationState.Fall:
                if (nextAnimState == AnimationState.Fall)
                    canInterrupt = false;
                break;
            case AnimationState.Slide:
                // Attack can never interrupt a slide, and Run takes over only once the slide entry
                // has finished.
                if ((nextAnimState == AnimationState.Run && !currentEntryFinished) || nextAnimState == AnimationState.Attack)
                    canInterrupt = false;

                break;
            default:
                break;
        }
        return canInterrupt;
    }

    public void ChangeOnGround(bool value)
    {
        _onGround = value;
    }

    public void ChangeVerticalVelocity(float value)
    {
        _verticalVelocity = value;
    }

    public void ChangeSortingLayer(bool isPlayer)
    {
        // Looks up the first child renderer again, the same one Awake read the default layer from.
        var skeletonRenderer = GetComponentInChildren<Renderer>();
        if (isPlayer)
        {
            skeletonRenderer.sortingLayerName = _defaultSortingLayerName;
        }
        else
        {
            skeletonRenderer.sortingLayerName = "FrontPlayer";
        }
    }

    public void ChangeSortingLayer()
    {
        var skeletonRenderer = GetComponentInChildren<Renderer>();
        skeletonRenderer.sortingLayerName = _defaultSortingLayerName;
    }
    #region Events
    private void AnimationStateChanged ()
    {
        SubsribeOnAnimEvents();
    }

    void SubsribeOnAnimEvents ()
    {
        _currentSkeletonAnimation.state.Event += OnEvent;
    }

    private void UnsubscribeFromAnimEvents ()
    {
        if (_currentSkeletonAnimation != null)
            _currentSkeletonAnimation.state.Event -= OnEvent;
    }
    private void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event @event)
    {
        // Step1 and Step2 both raise OnStepTrigger, and event names not listed here are ignored.
        switch (@event.Data.Name)
        {
            case "Attack":
                OnAttackTrigger();
                break;
            case "Step1":
                OnStepTrigger();
                break;
            case "Step2":
                OnStepTrigger();
                break;
            case "Slide":
                OnSlideTrigger();
                break;
        }
    }
    #endregion
}
