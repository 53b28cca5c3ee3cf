/*
 * Drives a star animation that a click can speed up. Each enable restores the Animator speed read
 * in Awake, and a click on ClickButton sets it to 5. EnableParcticles shows the particles, and
 * OnComplete runs OnCompleted, then hides the parent object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStarAnimationEvent : MonoBehaviour
{
    public GameObject ParticlesGo;
    public Action OnCompleted = () => { };
    public Button ClickButton;
    
    private Animator _animator;

    float _defaultSpeed;

    private void Awake()
    {
        _animator = gameObject.GetComponent<Animator>();

        _defaultSpeed = _animator.speed;

        Debug.Log("Animation complete speed: " + _defaultSpeed);
    }

    private void OnEnable()
    {
        _animator.speed = _defaultSpeed;
        ClickButton.onClick.AddListener(ScreenClick);
    }

    private void OnDisable()
    {
        ClickButton.onClick.RemoveListener(ScreenClick);
    }

    private void ScreenClick()
    {
        Debug.Log("ScreenClick");
        _animator.speed = 5;

    }

    public void EnableParcticles()
    {
        Debug.Log("EnableParcticles");
        ParticlesGo.SetActive(true);
    }

    public void OnComplete()
    {
        OnCompleted();
        // The callback runs first; hiding the parent then also disables this object.
        transform.parent.gameObject.SetActive(false);
    }
}
