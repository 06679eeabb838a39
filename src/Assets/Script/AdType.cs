/// <summary>
/// 広告を見た理由(報酬の種類)
/// </summary>
public enum AdType
{
	Continue,
	Alchemy,
	Coin,
	Shop,
	AlchemyCoin,
	ContinueCoin,
	ChangeShop,
}

/// <summary>
/// インタースティシャル広告の表示率(AdManager.Play の show_ratio)
/// </summary>
public static class AD_TRIGGER
{
	public const int COIN_DEATH = 3;
}
