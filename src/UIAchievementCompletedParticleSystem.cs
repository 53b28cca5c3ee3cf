/*
 * Plays the particle effect whenever the object is enabled, then stops it and hides the object
 * after one start lifetime, using a timer.
 */
using IxveliaGameCore.Extensions.Other;
using UnityEngine;

public class UIAchievementCompletedParticleSystem : MonoBehaviour
{
    public ParticleSystem Particle;

    private void OnEnable()
    {
        Debug.Log("OnEnable particle Play");

        if (!Particle.isPlaying)
        {
            Particle.Play();
        }    
        
        OtherUtils.Instance.WaitForSeconds(Particle.startLifetime, StopAndHide, true);
    }

    private void OnDisable()
    {
        Particle.startLifetime = Particle.startLifetime;
        // Turns emission back on while the object is disabled, ready for the next enable.
        Particle.enableEmission = true;
    }

    private void StopAndHide()
    {
        Debug.Log("Partcile completed, setactive(false)");

        if (Particle.isPlaying)
        {
            Particle.Stop();
        }
        
        gameObject.SetActive(false);
    }
}
