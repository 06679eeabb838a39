/// <summary>
/// 装備ダイアログの呼び出し元
/// </summary>
public enum EquipDialogFrom
{
	BUY,
	DROP,
	ALCHEMY,
}
