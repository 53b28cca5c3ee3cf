/// <summary>
/// Records whether a slot holds a platform and which one; Reset clears both.
/// </summary>
public struct SpawnedPlatformPosition {
	public bool Spawned;
	public PlatformBehaviour Behaviour;

	public void SetSpawned(PlatformBehaviour platformBehaviour) {
		Spawned = true;
		Behaviour = platformBehaviour;
	}

	public void Reset() {
		Spawned = false;
		Behaviour = null;
	}
}
