using UnityEngine;

/// <summary>
/// Where the player comes back after a death during the tutorial.
/// </summary>
public class TutorialAdditionResPoint : SingletonNotPersistent<TutorialAdditionResPoint>
{
    public Transform ResPoint;
}
