using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 画面遷移の暗転・明転
/// </summary>
public class TransitionManager : SingletonMonoBehaviour<TransitionManager>
{
	/// <summary>
	/// 画面を覆う黒幕
	/// </summary>
	[SerializeField]
	CanvasGroup curtain;

	/// <summary>
	/// 暗転(黒幕を表示する)
	/// </summary>
	public IEnumerator FadeOut(float time)
	{
		yield return curtain.FadeIn(time).WaitForCompletion();
	}

	/// <summary>
	/// 明転(黒幕を消す)
	/// </summary>
	public IEnumerator FadeIn(float time)
	{
		yield return curtain.FadeOut(time).WaitForCompletion();
	}
}
