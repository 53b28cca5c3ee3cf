/*
 * Plays the "boosteranim" clip once each time the object is enabled, then deactivates the object
 * after the length of the component's default clip.
 */
using UnityEngine;

public class UIBoosterEffectBehaviour : MonoBehaviour
{
    private Animation _animation;

    private void OnEnable()
    {
        _animation["boosteranim"].wrapMode = WrapMode.Once;
        _animation.Play("boosteranim");

        var animTime = _animation.clip.length;
        Singleton<OtherUtils>.Instance.WaitForSeconds(animTime, () => { gameObject.SetActive(false); }, false);
    }

    private void Awake()
    {
        _animation = GetComponent<Animation>();
    }
}
