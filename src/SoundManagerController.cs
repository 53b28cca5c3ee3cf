/*
 * Plays background music and sound effects from clips assigned in the inspector, spawning prefabs
 * through the resource manager. One music source is tracked at a time. Each music request stops
 * the playing source and remembers which track was asked for: a character style, a menu, or win
 * when neither is set. That lets turning music back on restart the right track. Effects spawn
 * their own behaviours, and the ones listed in StoredSounds are paused or resumed together. The
 * music and sound flags are loaded from the save manager and saved back on every toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using IxveliaGameCore.Scripts;

public class SoundManagerController : Singleton<SoundManagerController>
{
    #region Public members

    [Header("Styles Background Music")]

    public AudioClip MangaBackgroundMusic;
    public AudioClip NarutoBackgroundMusic;
    public AudioClip ChibiBackgroundMusic;
    public AudioClip SkullGirlsBackgroundMusic;
    public AudioClip ShoujoBackgroundMusic;
    public AudioClip PixelBackgroundMusic;
    public AudioClip WinBackgroundMusic;

    [Header("Menus Background Music")]
    public AudioClip MainMenuBackgroundMusic;
    public AudioClip EndGameBackgroundMusic;

    [Header("Fx")]
    public AudioClip BladeFx;
    public AudioClip ClickFx;
    public AudioClip DeathFx;
    public AudioClip LandingFx;
    public AudioClip MetalFx;
    public AudioClip PickUpCoinsFx;
    public AudioClip PickUpMangaFx;
    public AudioClip SlideFx;
    public AudioClip JumpFx;
    public AudioClip PickUpBoosterFx;
    public AudioClip ShieldDestroyFx;

    public bool SoundsEnabled = true;
    public bool MusicEnabled = true;

    /// <summary>
    /// Nothing in this class adds to this list; the pause and enable toggles reach only the effects
    /// other code puts in it.
    /// </summary>
    public List<SoundFxBehaviour> StoredSounds = new List<SoundFxBehaviour>();

    #endregion

    #region Private members

    /// <summary>
    /// Set by each PlayMusic call; StopBackgroundMusic recycles the source's object but leaves this
    /// field set.
    /// </summary>
    private AudioSource _musicAudioSource;

    /// <summary>
    /// At most one of these two keys is non-null, and both null means the win music was the last
    /// one requested.
    /// </summary>
    private CharStyle? _currentCharStyleBackgroundMusic;
    private MenuType? _currentMenuTypeBackgroundMusic;
    #endregion

    #region Main Lifecycle

    private void Start()
    {
        // Set before the toggles so that, when music is enabled, PlayCurrentBackgroundMusic starts
        // the main menu music.
        _currentMenuTypeBackgroundMusic = MenuType.MainMenu;
        // Toggling with the loaded values also saves them back; with music off, nothing is played.
        ToggleMusicEnabled(Singleton<SaveManager>.Instance.LoadMusicEnabled());
        ToggleSoundsEnabled(Singleton<SaveManager>.Instance.LoadSoundsEnabled());
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Maps the map style to its character style, so every map that shares a character style plays
    /// the same clip.
    /// </summary>
    public void PlayBackgroundMusic(MapStyle mapStyle)
    {
        var charStyle = StylesManager.GetCharStyle(mapStyle);
        HandleBackgroundMusic(charStyle);
    }

    public void PlayWinBackgroundMusic()
    {
        // Unlike the other music methods, this returns before touching the remembered keys, so
        // while music is off the previous track stays remembered.
        if (!MusicEnabled)
        {
            return;
        }

        if (_musicAudioSource != null && _musicAudioSource.isPlaying)
        {
            StopBackgroundMusic();
        }

        // With both keys cleared, PlayCurrentBackgroundMusic plays the win music again.
        _currentMenuTypeBackgroundMusic = null;
        _currentCharStyleBackgroundMusic = null;

        var clip = WinBackgroundMusic;

        _musicAudioSource = HandlePlayMusic(clip);
    }

    public void PlayBackgroundMusic(CharStyle charStyle)
    {
        HandleBackgroundMusic(charStyle);
    }

    private void HandleBackgroundMusic(CharStyle style)
    {
        // The style is recorded before MusicEnabled is checked, so a request made while music is
        // off replays once music is turned back on.
        ChangeCurrentBackgroundMusic(style);

        if (!MusicEnabled)
        {
            return;
        }

        if (_musicAudioSource != null && _musicAudioSource.isPlaying)
        {
            StopBackgroundMusic();
        }

        AudioClip clip = null;

        // A style with no case here leaves clip null and still reaches HandlePlayMusic.
        switch (style)
        {
            case CharStyle.Manga:
                clip = MangaBackgroundMusic;
                break;
            case CharStyle.Shoujo:
                clip = ShoujoBackgroundMusic;
                break;
            case CharStyle.Naruto:
                clip = NarutoBackgroundMusic;
                break;
            case CharStyle.Chibi:
                clip = ChibiBackgroundMusic;
                break;
            case CharStyle.SkullGirls:
                clip = SkullGirlsBackgroundMusic;
                break;
            case CharStyle.Pixel:
                clip = PixelBackgroundMusic;
                break;
        }

        _musicAudioSource = HandlePlayMusic(clip);
    }

    public void PlayBackgroundMusic(MenuType menuType)
    {
        // Same flow as the character-style overload: remember the menu, stop the playing source,
        // then spawn one for the menu's clip.
        ChangeCurrentBackgroundMusic(menuType);

        if (!MusicEnabled)
        {
            return;
        }

        if (_musicAudioSource != null && _musicAudioSource.isPlaying)
        {
            StopBackgroundMusic();
        }

        AudioClip clip = null;

        switch (menuType)
        {
            case MenuType.MainMenu:
                clip = MainMenuBackgroundMusic;
                break;
            case MenuType.EndGame:
                clip = EndGameBackgroundMusic;
                break;
        }

        _musicAudioSource = HandlePlayMusic(clip);
    }


    /// <summary>
    /// Effects are not tracked here; each call spawns a SoundFxBehaviour through PlayFx and hands
    /// it the clip.
    /// </summary>
    public void PlayFx(FxType type)
    {
        if (!SoundsEnabled)
        {
            return;
        }

        AudioClip clip = null;

        switch(type)
        {
            case FxType.Blade:
                clip = BladeFx;
                break;
            case FxType.Click:
                clip = ClickFx;
                break;
            case FxType.Death:
                clip = DeathFx;
                break;
            case FxType.Landing:
                clip = LandingFx;
                break;
            case FxType.Metal:
                clip = MetalFx;
                break;
            case FxType.PickUpCoins:
                clip = PickUpCoinsFx;
                break;
            case FxType.PickUpManga:
                clip = PickUpMangaFx;
                break;
            case FxType.Slide:
                clip = SlideFx;
                break;
            case FxType.Jump:
                clip = JumpFx;
                break;
            case FxType.PickUpBooster:
                clip = PickUpBoosterFx;
                break;
            case FxType.ShieldDestroy:
                clip = ShieldDestroyFx;
                break;
        }

        HandlePlayFx(clip);
    }

    public void StopBackgroundMusic()
    {
        if (_musicAudioSource == null)
        {
            return;
        }
        
        // Stops playback, then passes the object to Recycle, the counterpart of the Spawn in
        // PlayMusic.
        _musicAudioSource.Stop();

        _musicAudioSource.gameObject.Recycle();
    }

    public void PauseAllToggle(bool paused)
    {
        PauseMusicToggle(paused);
        PauseSoundsToggle(paused);
    }

    public void PauseMusicToggle(bool paused)
    {
        if (_musicAudioSource == null)
        {
            return;
        }

        if (paused)
        {
            _musicAudioSource.Pause();
        }
        else
        {
            _musicAudioSource.UnPause();
        }
    }

    public void PauseSoundsToggle(bool paused)
    {
        TogglePauseSounds(paused);
    }

    /// <summary>
    /// Disabling sounds pauses every stored effect and enabling resumes them, on top of PlayFx
    /// refusing new effects while disabled.
    /// </summary>
    public void ToggleSoundsEnabled(bool enabled)
    {
        SoundsEnabled = enabled;

        Singleton<SaveManager>.Instance.SaveSoundsEnabled(enabled);

        TogglePauseSounds(!enabled);
    }

    /// <summary>
    /// Turning music on replays the remembered track through PlayCurrentBackgroundMusic; turning it
    /// off stops the source but keeps the remembered key.
    /// </summary>
    public void ToggleMusicEnabled(bool enabled)
    {
        MusicEnabled = enabled;

        Singleton<SaveManager>.Instance.SaveMusicEnabled(enabled);

        if (enabled)
        {
            PlayCurrentBackgroundMusic();
        }
        else
        {
            StopBackgroundMusic();
        }
    }
    #endregion

    #region Private methods

    private void TogglePauseSounds(bool paused)
    {
        // Leaves pausing to each stored effect's PauseToggle, in list order.
        for (int i = 0; i < StoredSounds.Count; i++)
        {
               StoredSounds[i].PauseToggle(paused);
        }    
    }

    private void HandlePlayFx(AudioClip clip)
    {
        PlayFx(clip, 1, 1);
    }

    private AudioSource HandlePlayMusic(AudioClip clip)
    {
        // Music always plays at volume 1 and pitch 1.
        return PlayMusic(clip, 1, 1);
    }

    private AudioSource PlayMusic(AudioClip clip, float volume, float pitch)
    {
        // Spawned as a child of this object; the prefab must carry an AudioSource, which is
        // returned so later calls can stop or pause it.
        var insGo = Singleton<ResourceManager>.Instance.MusicPrefab.Spawn(transform);
        
        var audioSource = insGo.GetComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.pitch = pitch;

        audioSource.Play();

        return audioSource;
    }

    private void PlayFx(AudioClip clip, float volume, float pitch)
    {
        // SetUp receives the clip, volume and pitch; nothing is returned or kept here.
        var insGo = Singleton<ResourceManager>.Instance.SoundPrefab.Spawn(transform);

        var soundFx = insGo.GetComponent<SoundFxBehaviour>();
            soundFx.SetUp(clip, volume, pitch);
    }

    private void PlayCurrentBackgroundMusic()
    {
        // Neither key is set only after PlayWinBackgroundMusic.
        if (_currentCharStyleBackgroundMusic == null && _currentMenuTypeBackgroundMusic == null)
        {
            PlayWinBackgroundMusic();
        }
        else if (_currentCharStyleBackgroundMusic == null)
        {      
            // Character key null but menu key set: replay that menu's music.
            PlayBackgroundMusic(_currentMenuTypeBackgroundMusic.Value);
        }
        else
        {
            PlayBackgroundMusic(_currentCharStyleBackgroundMusic.Value);
        }
    }

    private void ChangeCurrentBackgroundMusic(CharStyle style)
    {
        // Clearing the other key keeps at most one key set.
        _currentMenuTypeBackgroundMusic = null;
        _currentCharStyleBackgroundMusic = style;
    }

    private void ChangeCurrentBackgroundMusic(MenuType menuType)
    {
        _currentCharStyleBackgroundMusic = null;
        _currentMenuTypeBackgroundMusic = menuType;
    }

    #endregion

    public enum FxType
    {
        /// <summary>
        /// Values are explicit, so reordering the members keeps their numbers.
        /// </summary>
        Blade = 0,
        Click = 1,
        Death = 2,
        Landing = 3,
        Metal = 4,
        PickUpCoins = 5,
        PickUpManga = 6,
        Slide = 7,
        Jump = 8,
        PickUpBooster = 9,
        ShieldDestroy = 10
    }

    public enum MenuType
    {
        MainMenu = 0,
        EndGame = 1
    }
}
