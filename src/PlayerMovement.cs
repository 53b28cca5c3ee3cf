/*
 * Drives the player's running, jumping, sliding and fast-fall. InputController events reach
 * OnLeftControlChanged and OnControlRelease. These either act at once or set a wait flag, and
 * Update finishes the action once vertical speed falls close to zero. Move keeps horizontal speed
 * up to Config.MinMoovingSpeed. ChangeSpeed runs a DOTween tween that raises x speed toward
 * MaxSpeed during a slide and holds it at the minimum otherwise. Ground checks come from
 * PlayerCollisionManager, and the death and revival events from PlayerStatusBehaviour reset the
 * slide state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerMovement : SingletonNotPersistent<PlayerMovement>
{
    /// <summary>
    /// The time in seconds that the speed tween takes to run from the current x speed to MaxSpeed.
    /// </summary>
    private const float TimeToChangeSpeed = 3f;
    private const float MaxSpeed = 16f;

    private bool _moving = true;
    /// <summary>
    /// Limits the downward fast-fall impulse to once per airborne period; it is reset when a slide
    /// starts, when a pending slide is released, on enable and on death.
    /// </summary>
    private bool _applyForceToDownOnce = true;

    [HideInInspector]
    public Rigidbody2D Rigidbody2D;

    public bool Sliding;

	private PlayerAnimatorController _animatorController;
	
	/// <summary>
	/// Raised once per WaitToVelocityYZero call, when Update sees |vy| below 0.5.
	/// </summary>
	public Action OnVelocityYZero = () => { };
    private bool _waitToVelocityYZero;
    private bool _waitForSlide;
    private bool _waitForEndJump;
    /// <summary>
    /// Set by Jump, which blocks any further jump until Update sees the landing after
    /// WaitForEndJump.
    /// </summary>
    private bool _jumping;
    /// <summary>
    /// When true, the speed tween keeps running, but its OnUpdate stops writing velocity.
    /// </summary>
    private bool _dontIncrease;

    /// <summary>
    /// True while a slide speed-up from ChangeSpeed(false) is in effect. OnControlRelease reads it
    /// to end that speed-up.
    /// </summary>
    private bool _speedIncreasedForSlide;
    private Tween _speedTween;

    private void Awake()
    {
        Rigidbody2D = GetComponent<Rigidbody2D>();
        _animatorController = GetComponent<PlayerAnimatorController>();
    }

    private void OnEnable()
    {
        // Resets the jump and fast-fall state, so state from before a disable does not block input
        // after it.
        _applyForceToDownOnce = true;
        _jumping = false;
        SingletonNotPersistent<InputController>.Instance.OnLeftControlChanged += OnLeftControlChanged;
        SingletonNotPersistent<InputController>.Instance.OnControlRelease += OnControlRelease;
        SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife += OnPlayerBackToLife;
        SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerDead += OnPlayerDead;
}

    private void OnDisable()
    {
        if (SingletonNotPersistent<InputController>.Instance != null)
        {
            SingletonNotPersistent<InputController>.Instance.OnLeftControlChanged -= OnLeftControlChanged;
            SingletonNotPersistent<InputController>.Instance.OnControlRelease -= OnControlRelease;
        }
        if (SingletonNotPersistent<PlayerStatusBehaviour>.Instance != null)
        {
            SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife -= OnPlayerBackToLife;
            SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerDead -= OnPlayerDead;
        }
    }

    private void Update()
    {
        // Nothing runs while the player is dead or the game is paused, so any pending wait flags
        // stay set until play resumes.
        if (SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead || Singleton<PauseGameManager>.Instance.Paused)
        {
            return;
        }


        SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeVerticalVelocity(Rigidbody2D.velocity.y);

        if (_waitToVelocityYZero)
        {
            // This threshold is looser, at 0.5, than the 0.1 used for the slide and jump-end
            // checks below.
            if (Math.Abs(Rigidbody2D.velocity.y) < 0.5f)
            {
                _waitToVelocityYZero = false;
                OnVelocityYZero();
                    }
        }

        // A fast-fall queued by HandleControlDown waits here until the body has landed (|vy| <
        // 0.1). The slide then starts, and the fast-fall is allowed again.
        if (_waitForSlide)
        {
            if (Math.Abs(Rigidbody2D.velocity.y) < 0.1f)
            {
                _waitForSlide = false;
                _applyForceToDownOnce = true;
                StartSlide();
            }
        }

        // Move adds force only when x speed is below the minimum and _moving is set.
        // StopPlayerSpeed and ChangeSpeedForSlashAttack clear _moving, and Moving(true) restores
        // it.
        if (Rigidbody2D.velocity.x < Config.MinMoovingSpeed && _moving)
        {
            Move();
                }

        if (_waitForEndJump)
        {
            if (Math.Abs(Rigidbody2D.velocity.y) < 0.1f)
            {
                _waitForEndJump = false;
                _jumping = false;
                // On landing, x speed snaps back to the minimum, which drops the extra x speed the
                // jump added.
                Rigidbody2D.velocity = new Vector2(Config.MinMoovingSpeed, Rigidbody2D.velocity.y);
            }
        }

        // Puts the slide animation back while the player is still sliding on ground or a platform,
        // in case another state replaced it.
        if (Sliding && SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnGroundOrPlatform() && SingletonNotPersistent<PlayerAnimatorController>.Instance.CurrentSkeletonAnimationState != PlayerAnimatorController.AnimationState.Slide)
        {
            SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeState(PlayerAnimatorController.AnimationState.Slide, false);
        }
        }

    private void OnPlayerBackToLife()
    {
        SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeState(PlayerAnimatorController.AnimationState.Run);
        // ChangeSpeed() kills any slide tween and restores the minimum x speed.
        ChangeSpeed();
    }

    private void OnPlayerDead()
    {
        // Dead sets IsDead before raising this event, so the ChangeSpeed call inside EndSlide
        // skips its velocity write and the body stays still.
        EndSlide();
        _waitForSlide = false;
        _applyForceToDownOnce = true;
    }

    public void WaitToVelocityYZero()
    {
        _waitToVelocityYZero = true;
    }

    private void WaitForSlide()
    {
        _waitForSlide = true;
    }

    private void WaitForEndJump()
    {
        _waitForEndJump = true;
    }


    public void SetDefaultSpeed()
    {
        // The duration is 2 divided by the current x speed. For example, vx 16 gives 0.125 s and
        // vx 4 gives 0.5 s.
        DOTween.To(
                () => Rigidbody2D.velocity,
                x => Rigidbody2D.velocity = x,
                new Vector2(Config.MinMoovingSpeed, 0),
                2f / Rigidbody2D.velocity.x
            );
    }

    public void StopPlayerSpeed()
    {
        Moving(false);
        Rigidbody2D.velocity = Vector2.zero;
           }

    public void ChangeSpeedForSlashAttack()
    {
        Moving(false);
        // This tween is not kept in _speedTween, so a later ChangeSpeed call does not kill it.
        DOTween.To(
                () => Rigidbody2D.velocity,
                x => Rigidbody2D.velocity = x,
                new Vector2(11.0f, 0),
                .5f
            );
    }

    public void Moving(bool move)
    {
        _moving = move;
    }

    private void OnLeftControlChanged(InputController.LeftControlType leftControlType)
    {
        switch (leftControlType)
        {
            case InputController.LeftControlType.Up:
                HandleControlUp();
                break;
            case InputController.LeftControlType.Down:
                HandleControlDown();
                break;
                }
    }

    private void OnControlRelease(bool cantChangeSpeed)
    {
        // This case is a release after a slide that already ended. For example, HandleControlUp
        // calls EndSlide(false), which leaves _speedIncreasedForSlide true, so the speed is reset
        // here instead.
        if (!Sliding && _speedIncreasedForSlide)
        {
            EndSlide();
            return;
        }

        // Releasing mid-jump does nothing, unless a fast-fall slide is pending, which the lines
        // below cancel.
        if (_jumping && !_waitForSlide)
        {
            return;
                }

        SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeState(PlayerAnimatorController.AnimationState.Run);

        _waitForSlide = false;
        _applyForceToDownOnce = true;

        // When cantChangeSpeed is true, the current speed and its tween are kept.
        EndSlide(!cantChangeSpeed);
    }

    private void HandleControlUp()
    {
		if (Sliding)
		{
			// EndSlide(false) keeps the slide speed going into the jump. Jump may still refuse if
			// the player is airborne or already jumping.
			EndSlide(false);
		}
		Jump();
	}

    private void HandleControlDown()
    {
        if (Sliding)
        {
            return;
        }

        // In the air (|vy| > 0.2), the first Down press applies a downward impulse and queues a
        // slide for landing. A second press in the same airborne period skips this and slides at
        // once.
        if (Math.Abs(Rigidbody2D.velocity.y) > 0.2f && _applyForceToDownOnce)
        {
            _applyForceToDownOnce = false;
            Rigidbody2D.AddForce(new Vector2(0, -Config.ForceToGroundToSlide), ForceMode2D.Impulse);
            WaitForSlide();
            return;
        }

        if (!SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead)
        {
            StartSlide();
                }
    }

    private void StartSlide()
    {
        Sliding = true;
        // ChangeSpeed(false) starts the tween that raises x speed toward MaxSpeed.
        ChangeSpeed(false);
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Slide);
        SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeState(PlayerAnimatorController.AnimationState.Slide, false);
    }

	private void EndSlide(bool changeSpeed = true)
	{
		Sliding = false;

		if (changeSpeed)
		{
			ChangeSpeed();
		}
	}

    /// <summary>
    /// Returns false with no side effects when neither ray hits a platform. Otherwise it calls
    /// ToggleTrigger(true, true) on each hit platform's PlatformBehaviour and returns true.
    /// </summary>
    private bool CheckOnPlatform()
    {
        var onPlatform = (bool)SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnPlatform()[0];

        if (!onPlatform)
        {
            return false;
        }

        List<GameObject> platforms = (List<GameObject>) SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnPlatform()[1];
        for (int i = 0; i < platforms.Count; i++)
        {
            if (platforms[i].GetComponentInParent<PlatformBehaviour>() != null)
            {
                platforms[i].GetComponentInParent<PlatformBehaviour>().ToggleTrigger(true,true);
                    }
        }

        return true;
    }

    private void Move()
    {
        // The force is clamp(vx + min, 0, min). For example, with min 8, vx 3 gives clamp(11) = 8
        // and vx -10 gives clamp(-2) = 0, so any vx at or above 0 gets the full minimum as force.
        Rigidbody2D.AddForce(new Vector2(Mathf.Clamp(Rigidbody2D.velocity.x + Config.MinMoovingSpeed, 0, Config.MinMoovingSpeed), 0));
        }

    private void Jump()
    {
        bool onGroundOrPlatform = SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnGroundOrPlatform();

        if (!onGroundOrPlatform || _jumping)
        {
            return;
                }

        _jumping = true;
        WaitForEndJump();
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Jump);
        _animatorController.ChangeState(PlayerAnimatorController.AnimationState.Jump, false);

        float jumpXForce = Config.JumpForceX;
        float jumpYForce = Config.JumpForceY;
        // Platform jumps use their own Config forces, and both kinds of jump add their force to
        // the current velocity rather than replacing it.
        if ((bool)SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnPlatform()[0])
        {
            jumpXForce = Config.JumpForceOnPlatformX;
            jumpYForce = Config.JumpForceOnPlatformY;
        }

        float x = Rigidbody2D.velocity.x + jumpXForce;
        float y = Rigidbody2D.velocity.y + jumpYForce;
        Rigidbody2D.velocity = new Vector2(x, y);
        // The jump particles are chosen by the current character style from PlayerSwitchStyle.
        GameObject jumpPs = Singleton<ResourceManager>.Instance.GetJumpParticles(SingletonNotPersistent<PlayerSwitchStyle>.Instance.CurrentStyle);
        jumpPs.Spawn(null, transform.position, Singleton<ResourceManager>.Instance.JumpParticlesPrefab.transform.rotation);

        AchievementsSuite.AchievementsSuiteManager.UpdateMeasurer(AchievementsSuite.MeasurerType.Jump, 1);
    }

    /// <summary>
    /// With defaultSpeed true, snaps to MinMoovingSpeed and freezes the tween; with false, lets the
    /// tween raise x toward MaxSpeed. A new tween starts each call, and the earlier one is killed.
    /// </summary>
    private void ChangeSpeed(bool defaultSpeed = true)
    {
        _speedIncreasedForSlide = !defaultSpeed;

        if (defaultSpeed)
        {
            _dontIncrease = true;
            if (!SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead)
            {
                Rigidbody2D.velocity = new Vector2(Config.MinMoovingSpeed, Rigidbody2D.velocity.y);
                    }
        }
        else
        {
            _dontIncrease = false;
        }

        // The tween starts from the current x speed, which is already snapped to the minimum when
        // defaultSpeed is true, and runs to 16 over 3 s.
        var newX = Rigidbody2D.velocity.x;

        // Kills the earlier tween so that two tweens never write velocity at the same time.
        _speedTween?.Kill();
        _speedTween = DOTween.To(
                () => newX,
                x => newX = x,
                MaxSpeed,
                TimeToChangeSpeed
                    )
            .OnUpdate(() =>
            {
                // Skipping the write while dead keeps the tween from moving the player's body
                // after death.
                if (_dontIncrease || SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead)
                {
                    return;
                        }
                Rigidbody2D.velocity = new Vector2(newX, Rigidbody2D.velocity.y);
            });
    }
    }
