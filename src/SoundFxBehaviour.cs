/*
 * Plays one pooled clip. SetUp sets the clip, volume and pitch, starts playback and adds the clip
 * to SoundManagerController.StoredSounds. Once it has stopped and is not paused, Update recycles
 * it, and OnDisable takes it off the list.
 */
using UnityEngine;

/// <summary>
/// One pooled sound effect: listed in the sound manager while it plays, back to the pool when done.
/// </summary>
public class SoundFxBehaviour : MonoBehaviour
{
    private AudioSource _audioSource;
    private bool _paused;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnDisable()
    {
        if (Singleton<SoundManagerController>.Instance != null)
        {
            Singleton<SoundManagerController>.Instance.StoredSounds.Remove(this);
        }
    }

    private void Update()
    {
        // A paused AudioSource reports isPlaying as false, so without the _paused check a paused
        // sound would be recycled.
        if (!_paused && !_audioSource.isPlaying)
        {
            gameObject.Recycle();
        }
    }

    public void SetUp(AudioClip clip, float volume, float pitch)
    {
        _audioSource.clip = clip;
        _audioSource.volume = volume;
        _audioSource.pitch = pitch;
        // A reused object may come back from the pool with _paused still set, and then it would
        // never be recycled.
        _paused = false;
        _audioSource.Play();

        Singleton<SoundManagerController>.Instance.StoredSounds.Add(this);
    }

    public void PauseToggle(bool paused)
    {
        _paused = paused;
        if (paused)
            _audioSource.Pause();
        else
            _audioSource.UnPause();
    }
}
