/*
 * Keeps one static instance per component type T: Awake records itself, and before that
 * GetInstance searches the loaded objects for a T and caches it; a later Awake of another T
 * overwrites the cache.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけ置くコンポーネントの基底
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
	private static T instance;

	public static T ins { get { return GetInstance(); } }

	public static bool IsNull { get { return GetInstance() == null; } }

	/// <summary>
	/// インスタンス取得(Awake前ならシーンから探す)
	/// </summary>
	public static T GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(T)) as T;
		}
		return instance;
	}

	protected virtual void Awake()
	{
		instance = this as T;
	}
}
