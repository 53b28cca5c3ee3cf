using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several popups can hold the pause at once; the game resumes when the last of them lets go.
/// </summary>
public class PauseGameManager : Singleton<PauseGameManager>
{
    private readonly HashSet<GameObject> _holds = new HashSet<GameObject>();

    public bool Paused { get; private set; }

    /// <summary>
    /// Without a requester, pausing holds nothing and unpausing drops every hold.
    /// </summary>
    public void TogglePause(bool pause, GameObject requester = null)
    {
        if (requester != null)
        {
            if (pause)
            {
                _holds.Add(requester);
            }
            else
            {
                _holds.Remove(requester);
            }
        }
        else if (!pause)
        {
            _holds.Clear();
        }

        Paused = pause || _holds.Count > 0;
        Time.timeScale = Paused ? 0f : 1f;
    }
}
