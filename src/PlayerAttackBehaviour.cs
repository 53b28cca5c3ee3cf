/*
 * Shows a touch trail that follows the attack finger while it is dragged and hides it on release,
 * by subscribing to InputController's attack events while the component is enabled. PlayAttackAnim
 * plays the blade sound and asks the animator for the Attack state only when the player is
 * grounded and not sliding.
 */
using UnityEngine;
using Lean;

public class PlayerAttackBehaviour : SingletonNotPersistent<PlayerAttackBehaviour>
{
    public GameObject AttackTouchTrail;
    public float MaxAttackLength = 5f;

    private const float CenterOffsetY = 1.8f;
    private const float OffsetToTopY = 0.8f;
    private const float OffsetToBottomY = -1f;
    #region MonoBehaviour
    private void OnEnable()
    {
        AttackTouchTrail.SetActive(false);
        SingletonNotPersistent<InputController>.Instance.OnFingerAttackDrag += OnFingerAttackDrag;
        SingletonNotPersistent<InputController>.Instance.OnFingerAttackRelease += OnFingerAttackRelease;
    }

    private void OnDisable()
    {
        // Skips unsubscribing when the input singleton is no longer available.
        if (SingletonNotPersistent<InputController>.Instance != null)
        {
            SingletonNotPersistent<InputController>.Instance.OnFingerAttackDrag -= OnFingerAttackDrag;
            SingletonNotPersistent<InputController>.Instance.OnFingerAttackRelease -= OnFingerAttackRelease;
        }
    }

    private void Awake ()
    {
	}

    private void Update()
    {
     
    }

    #endregion

    #region Events
    private void OnFingerAttackDrag(LeanFinger leanFinger)
    {
        // Drags during pause neither show nor move the trail.
        if (Singleton<PauseGameManager>.Instance.Paused)
            return;

        if (!AttackTouchTrail.activeSelf)
        {
            AttackTouchTrail.SetActive(true);
        }
        // Places the trail at the finger's world position, 1 unit from the camera.
        var touchPos = leanFinger.GetWorldPosition(1);
        AttackTouchTrail.transform.position = touchPos;
    }

    private void OnFingerAttackRelease()
    {
        if (AttackTouchTrail.activeSelf)
        {
            AttackTouchTrail.SetActive(false);
        }
    }
    #endregion

    public void PlayAttackAnim ()
    {
        // The sound plays on every call, even when the animation change below is skipped.
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Blade);
        if (SingletonNotPersistent<PlayerCollisionManager>.Instance.IsOnGroundOrPlatform() && !SingletonNotPersistent<PlayerMovement>.Instance.Sliding)
        {
            SingletonNotPersistent<PlayerAnimatorController>.Instance.ChangeState(PlayerAnimatorController.AnimationState.Attack);
        }

    }
}
