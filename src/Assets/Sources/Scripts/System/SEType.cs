/// <summary>
/// 効果音(AudioManager.seClips の並び)
/// </summary>
public enum SEType
{
	None,
	Click,
	BattleIn,
	StageIn,
	BossIn,
	BossEnd,
	PowUp,
	Atk1,
	Atk2,
	SpecialA,
	SpecialB,
}
