/// <summary>
/// BGM(AudioManager.musicClips の並び)
/// </summary>
public enum MusicType
{
	Title,
	Field,
	Boss,
	Scenario,
}
