/*
 * When no GameManager singleton exists yet, Awake instantiates the common/GameManager prefab from
 * Resources and sends any scene other than Title to Title.
 */
using UnityEngine;

public class CommonLoader : MonoBehaviour
{
	public CommonLoader()
	{
	}

	void Awake()
	{
		if (SingletonMonoBehaviour<GameManager>.IsNull)
		{
			var obj = Resources.Load("common/GameManager");
			Instantiate(obj);
			if (Application.loadedLevelName != "Title")
			{
				SceneManager.GetInstance().ChangeScene("Title");
			}
		}
	}
}
