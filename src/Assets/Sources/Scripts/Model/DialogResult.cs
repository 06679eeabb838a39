/// <summary>
/// ダイアログの結果(YES と Ok は Yes の別名)
/// </summary>
public enum DialogResult
{
	Yes,
	No,
	YES = Yes,
	Ok = Yes,
}
