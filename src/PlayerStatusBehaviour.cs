/*
 * Holds the player's life state and runs death and revival. Dead marks the player dead, spawns
 * effects, moves the body down with gravity and velocity zeroed, and records stats. It then either
 * schedules a tutorial revival, continues the game when lives remain, or waits for the dead cloud
 * to open the save-me popup. BackToLife restores gravity, moves the player to a respawn point and
 * raises OnPlayerBackToLife. That event grants timed immortality outside the tutorial. IsGodMode
 * follows GodMode booster events, and PlayerCollisionManager reads both flags.
 */
using System;
using UnityEngine;

public class PlayerStatusBehaviour : SingletonNotPersistent<PlayerStatusBehaviour>
{
    public Action OnPlayerDead = () => {};
    public Action OnPlayerBackToLife = () => {};

    public bool IsDead { get; private set; }
    public bool IsImmortal;
    public bool IsGodMode;

    private void OnEnable()
    {
            Singleton<BoosterManager>.Instance.OnBoosterActivated += BoosterActivated;
            Singleton<BoosterManager>.Instance.OnBoosterDeactivated += BoosterDeactivated;
        // Subscribes to its own revival event, so the immortality handler runs whenever BackToLife
        // raises it.
        SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife += OnPlayerBackToLifeHandle;
        }

    private void OnDisable()
    {
        if (Singleton<BoosterManager>.Instance != null)
        {
            Singleton<BoosterManager>.Instance.OnBoosterActivated -= BoosterActivated;
            Singleton<BoosterManager>.Instance.OnBoosterDeactivated -= BoosterDeactivated;
        }
        SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife -= OnPlayerBackToLifeHandle;
    }

    public void Dead()
    {
        IsDead = true;
        // The effects are spawned before the body moves, so they appear where the player died.
        var deadCloud = ObjectPoolExtensions.Spawn(Singleton<ResourceManager>.Instance.DeadCloudPrefab, transform.position);
        var deadCloudBehaviour = deadCloud.GetComponent<DeadCloudBehaviour>();
        ObjectPoolExtensions.Spawn(Singleton<ResourceManager>.Instance.DeadEffectPrefab, transform.position);
        // The body drops 25 units, and then its gravity and velocity are zeroed, so it stays there
        // until BackToLife.
        transform.position = new Vector3(transform.position.x, transform.position.y - 25, transform.position.z);
        ChangePlayerRigidbody2DSettings();

        AchievementsSuite.AchievementsSuiteManager.UpdateMeasurer(AchievementsSuite.MeasurerType.DieTimes, 1);
        AchievementsSuite.AchievementsSuiteManager.ResetMeasurerProgress(AchievementsSuite.MeasurerType.PassLevelsWithoutDeath);

        SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.Deaths++;

        if (SingletonNotPersistent<UITutorialBehaviour>.Instance.IsTutorial)
        {
            Singleton<AnalyticsManager>.Instance.CustomEvent("DeadInTutorial");
            // The tutorial path returns early: it uses no life, leaves the boosters running, and
            // raises neither GameManager.PlayerDead nor OnPlayerDead. It revives after 0.5 s
            // without adding a life.
            Singleton<OtherUtils>.Instance.WaitForSeconds(.5f, () => BackToLife(true, false));
            return;
                    }

        Booster lifeBooster = Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life);
        // The life is taken first and the remaining count is checked after. For example, 2 lives
        // leave 1, and the game continues after 0.5 s. 1 life leaves 0, and the popup waits for
        // the cloud animation.
        lifeBooster.Decrease();
        if (lifeBooster.CurrentAmount.Value > 0)
        {
            SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.LivesUsed++;

            Singleton<OtherUtils>.Instance.WaitForSeconds(0.5f, () => SingletonNotPersistent<GameManager>.Instance.ContinueGame());
                    }
        else
        {
            // OnComleteDeadCloudAnimation unsubscribes itself, so the popup opens once for this
            // cloud.
            deadCloudBehaviour.OnCompleteAnimation += OnComleteDeadCloudAnimation;
                    }

        Singleton<BoosterManager>.Instance.StopAllBoosters();

        SingletonNotPersistent<GameManager>.Instance.PlayerDead();
        // OnPlayerDead is raised last, after IsDead is set, so listeners such as PlayerMovement
        // see the dead state.
        OnPlayerDead();
            }

    public void BackToLife(bool onTutorial = false, bool addLife = true)
    {
        IsDead = false;
        var rigidbody2D = GetComponent<Rigidbody2D>();
        // Undoes the zero gravity set by ChangePlayerRigidbody2DSettings during Dead.
        rigidbody2D.gravityScale = 1f;

        if (onTutorial)
        {
            transform.position = SingletonNotPersistent<TutorialAdditionResPoint>.Instance.ResPoint.position;
                    }
        else
        {
            // Respawns at the current map's respawn position nearest to the x of the player's
            // position.
            transform.position = SingletonNotPersistent<MapManager>.Instance.GetCurrentMap().GetNearestResPos(transform.position.x);
                    }

        if (addLife)
        {
            // Adds one Life. The tutorial revival passes false.
            Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life).Add();
        }

        Singleton<SoundManagerController>.Instance.PlayBackgroundMusic(SingletonNotPersistent<MapManager>.Instance.GetCurrentMap().MapStyle);
        OnPlayerBackToLife();
    }

    private void OnComleteDeadCloudAnimation(DeadCloudBehaviour deadCloudBehavour)
    {
        SingletonNotPersistent<UIGameScreen>.Instance.OpenSaveMePopup();
        deadCloudBehavour.OnCompleteAnimation -= OnComleteDeadCloudAnimation;
        }

    private void ChangePlayerRigidbody2DSettings()
    {
        Rigidbody2D rigidbody2D = GetComponent<Rigidbody2D>();
        rigidbody2D.gravityScale = 0f;
        rigidbody2D.velocity = new Vector2(0,0);
    }

    private void BoosterActivated(Booster booster)
    {
        if (booster.Type == BoosterType.GodMode)
        {
            IsGodMode = true;
        }
    }

    private void BoosterDeactivated(Booster booster)
    {
        if (booster.Type == BoosterType.GodMode)
        {
            IsGodMode = false;
    }
    }

    private void OnPlayerBackToLifeHandle()
    {
        if (SingletonNotPersistent<UITutorialBehaviour>.Instance.IsTutorial)
        {
            return;
                }
        // Immortality lasts Config.ImmortalTimeAfterRes seconds, and the shield fades in over the
        // same time.
        IsImmortal = true;
        SingletonNotPersistent<PlayerShieldBehaviour>.Instance.EnableShield(Config.ImmortalTimeAfterRes);
        Singleton<OtherUtils>.Instance.WaitForSeconds(Config.ImmortalTimeAfterRes, () => { IsImmortal = false; });
    }
    }
