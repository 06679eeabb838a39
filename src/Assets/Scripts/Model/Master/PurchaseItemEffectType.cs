namespace App.Model.Master
{
	/// <summary>
	/// 課金アイテムの効果(マスターの effect_type 列の値)
	/// </summary>
	public enum PurchaseItemEffectType
	{
		HP_UP = 1,
		ATK_UP = 2,
		DEF_UP = 3,
		ALWAYS_SAVE = 4,
	}
}
