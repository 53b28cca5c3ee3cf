using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The cloud left where the player died: it tells when its animation has played, then goes back to
/// the pool.
/// </summary>
public class DeadCloudBehaviour : MonoBehaviour
{
    public float AnimationTime = 1f;
    public Action<DeadCloudBehaviour> OnCompleteAnimation = delegate { };

    private void OnEnable()
    {
        StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        yield return new WaitForSeconds(AnimationTime);

        OnCompleteAnimation(this);
        gameObject.Recycle();
    }
}
