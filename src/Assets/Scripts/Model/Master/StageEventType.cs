/// <summary>
/// ステージのイベント種別
/// </summary>
public enum StageEventType
{
	None,
	Shop,
	Enemy,
	Save,
	Inn,
	Item,
	Coin,
	AdCoin,
	Alchemy,
}
