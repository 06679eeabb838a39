namespace App.Model.Master
{
	/// <summary>
	/// アイテム種別(マスターの type 列の値)
	/// </summary>
	public enum ItemType
	{
		Weapon = 1,
		Armor = 2,
		Material = 3,
	}
}
