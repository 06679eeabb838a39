/*
 * Keeps one JSON file per saved type, named after the type, in the app's persistent data folder,
 * written and read with JsonUtility; Load throws when that file is missing, so Has is the check
 * before it.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// セーブデータの保存・読み込み(persistentDataPath/型名.json)
/// </summary>
public class SaveManager : SingletonMonoBehaviour<SaveManager>
{
	string FilePath<T>()
	{
		return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");
	}

	public bool Has<T>()
	{
		return File.Exists(FilePath<T>());
	}

	public T Load<T>()
	{
		return JsonUtility.FromJson<T>(File.ReadAllText(FilePath<T>()));
	}

	public void Save<T>(T data)
	{
		File.WriteAllText(FilePath<T>(), JsonUtility.ToJson(data));
	}
}
