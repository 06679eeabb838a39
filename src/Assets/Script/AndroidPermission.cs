/// <summary>
/// Androidのパーミッション(android.permission.名前)
/// </summary>
public enum AndroidPermission
{
	WRITE_EXTERNAL_STORAGE,
	READ_EXTERNAL_STORAGE,
}
