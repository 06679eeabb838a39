/// <summary>
/// ダイアログの結果
/// </summary>
public enum DialogResult
{
	/// <summary>
	/// Yes is the first member (0), so a default DialogResult reads as Yes.
	/// </summary>
	Yes,
	No,
}
