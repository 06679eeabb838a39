using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 拡張namespace
/// </summary>
public static class ExtensionMethod
{
	/// <summary>
	/// インデックスの範囲を確認して返します。
	/// </summary>
	/// <returns><c>true</c>, if range was ised, <c>false</c> otherwise.</returns>
	/// <param name="collection">Collection.</param>
	/// <param name="index">Index.</param>
	public static Boolean IsRange(this ICollection collection, int index)
	{
		// Example: Count 3 gives true for 0, 1 and 2, and false for -1 and 3.
		return (0 <= index && index < collection.Count);
	}

	/// <summary>
	/// Keys already in dictionary are overwritten rather than throwing as Add would. Later entries
	/// win.
	/// </summary>
	public static void AddDictionary<Key,Value>(this Dictionary<Key, Value> dictionary, Dictionary<Key, Value> addDictionary)
	{
		foreach(Key key in addDictionary.Keys)
		{
			//indexerを使用して追加しています
			dictionary[key] = addDictionary[key];
		}
	}

	/// <summary>
	/// Instance Game Object and Get Component
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="resource">Resource.</param>
	/// <param name="worldPositionStays">If set to <c>true</c> world position stays.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instanciate<T> (this GameObject gameObject, UnityEngine.Object resource, Boolean worldPositionStays = true) where T : Component
	{
		return Instanciate<T>(gameObject.transform, resource, worldPositionStays);
	}

	/// <summary>
	/// Instance Game Object
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="resource">Resource.</param>
	/// <param name="worldPositionStays">If set to <c>true</c> world position stays.</param>
	public static GameObject Instanciate (this GameObject gameObject, UnityEngine.Object resource, Boolean worldPositionStays = true)
	{
		return Instanciate(gameObject.transform, resource, worldPositionStays);
	}

	/// <summary>
	/// Instanciate and Get Component
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="resource">Resource.</param>
	public static T InstanciateWithInit<T> (this GameObject gameObject, UnityEngine.Object resource) where T : Component
	{
		return InstanciateWithInit<T>(gameObject.transform, resource);
	}

	/// <summary>
	/// Instanciate
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="resource">Resource.</param>
	public static GameObject InstanciateWithInit (this GameObject gameObject, UnityEngine.Object resource)
	{
		return InstanciateWithInit(gameObject.transform, resource);
	}

	/// <summary>
	/// Unity's overloaded == treats a destroyed component as null, so a new one is added in that
	/// case too.
	/// </summary>
	public static T RequireComponent<T>(this GameObject gameObject) where T : MonoBehaviour
	{
		//コンポーネント取得
		var component = gameObject.GetComponent<T>();
		
		//無い場合は追加
		if (component == null)
		{
			return gameObject.AddComponent<T>();
		}
		
		return component;
	}

	/// <summary>
	/// Instance Resource and Get Component.
	/// </summary>
	/// <param name="transform">Transform.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instanciate<T>(this Transform transform, UnityEngine.Object resource, Boolean worldPositionStays = true) where T : Component
	{
		// A null result means the resource could not be cast to GameObject. A clone without a T
		// returns null as well.
		GameObject obj = transform.Instanciate(resource, worldPositionStays);
		if (obj == null)
		{
			return null;
		}

		return obj.GetComponent<T>();
	}

	/// <summary>
	/// Instance Resource
	/// </summary>
	/// <param name="transform"></param>
	/// <param name="resource"></param>
	public static GameObject Instanciate(this Transform transform, UnityEngine.Object resource, Boolean worldPositionStays = true)
	{
		// Clone at the root, then reparent. With worldPositionStays true the clone keeps its world
		// transform and its local values change to match.
		GameObject clone = UnityEngine.Object.Instantiate(resource) as GameObject;
		if (clone == null)
		{
			return null;
		}
		
		clone.transform.SetParent(transform, worldPositionStays);
		return clone;
	}

	/// <summary>
	/// Instance Resource and Get Component.
	/// </summary>
	/// <param name="transform">Transform.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T InstanciateWithInit<T>(this Transform transform, UnityEngine.Object resource) where T : Component
	{
		GameObject obj = transform.InstanciateWithInit(resource);
		if (obj == null)
		{
			return null;
		}
		
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// Instance Resource
	/// </summary>
	/// <param name="transform"></param>
	/// <param name="resource"></param>
	public static GameObject InstanciateWithInit(this Transform transform, UnityEngine.Object resource)
	{
		// Parenting during Instantiate, then resetting the local transform, puts the clone at the
		// parent's origin at unit scale regardless of the prefab's own transform.
		GameObject clone = UnityEngine.Object.Instantiate(resource, transform) as GameObject;
		if (clone == null)
		{
			return null;
		}

		clone.transform.localPosition = Vector3.zero;
		clone.transform.localRotation = Quaternion.identity;
		clone.transform.localScale = Vector3.one;
		return clone;
	}

	/// <summary>
	/// Canvasレンダリングモードに対応して、スクリーンをキャンバスの座標に変換します。
	/// </summary>
	/// <returns>The to canvas point.</returns>
	/// <param name="canvas">Canvas.</param>
	/// <param name="position">Screen point.</param>
	public static Vector3 ScreenToCanvasPoint(this Canvas canvas, Vector3 position)
	{
		// The result is relative to the canvas centre: half the size is subtracted, which assumes
		// a centred pivot. Example: width 1080, screen x 540 gives 0.5 * 1080 - 540 = 0.
		RectTransform cancasTransform = canvas.GetComponent<RectTransform>();
		//LocalPositionをもらう。(Viewport左下原点/左上にいくほど1)
		Vector3 localPosition = canvas.worldCamera != null ? canvas.worldCamera.ScreenToViewportPoint(position)
		                        : new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		//LocalPositionに基づいて、(pivotを考慮してCanvas左下原点/左上にいくほどpixelが大きい)
		Vector3 canvasPosition = new Vector3(localPosition.x * cancasTransform.sizeDelta.x - (cancasTransform.sizeDelta.x * .5f),
		                               localPosition.y * cancasTransform.sizeDelta.y - (cancasTransform.sizeDelta.y * .5f),
		                               position.z
		                               );
		return canvasPosition;
	}

	/// <summary>
	/// シーンがActiveになるのを待つコルーチン
	/// </summary>
	/// <param name="monobehaviour"></param>
	/// <returns></returns>
	public static Coroutine SceneActiveWait(this MonoBehaviour monobehaviour)
	{
		return monobehaviour.StartCoroutine((SceneActiveWaitProcess()));
	}

	/// <summary>
	/// シーンがActiveになるのを待つ
	/// </summary>
	/// <returns></returns>
	public static IEnumerator SceneActiveWaitProcess()
	{
		// Polls once per frame until the active scene is valid. It returns on the first check if
		// the scene is already valid.
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		while(!scene.IsValid())
		{
			yield return null;
			scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		}
	}

	public static T RequireComponent<T>(this Component component) where T : MonoBehaviour
	{
		return RequireComponent<T>(component.gameObject);
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException on an empty list.
	/// </summary>
	public static T Last<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}

	/// <summary>
	/// リストをその場でシャッフルします。
	/// </summary>
	public static void Shuffle<T>(this List<T> list)
	{
		var random = new System.Random();
		// Fisher–Yates: each element swaps with a random index at or below it, so every order is
		// equally likely. Lists of 0 or 1 items are left unchanged.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
