using UnityEngine;
using DG.Tweening;


public static class CanvasGroupExtensions 
{
	/// <summary>
	/// 指定時間でアルファ値を0にする
	/// </summary>
	/// <returns>アルファ値を0にするTweenインスタンス</returns>
	/// <param name="canvasGroup">Canvas group.</param>
	/// <param name="duration">アニメーション時間</param>
	public static Tweener FadeOut(this CanvasGroup canvasGroup, float duration)
	{
		// Fades from the current alpha. The returned Tweener lets callers chain or wait on the
		// fade.
		return canvasGroup.DOFade(0f, duration);
	}
	
	/// <summary>
	/// 指定時間でアルファ値を1にする
	/// </summary>
	/// <returns>アルファ値を1にするTweenインスタンス</returns>
	/// <param name="canvasGroup">Canvas group.</param>
	/// <param name="duration">アニメーション時間</param>
	public static Tweener FadeIn(this CanvasGroup canvasGroup, float duration)
	{                                    
		// Fades from the current alpha up to fully opaque over duration seconds.
		return canvasGroup.DOFade(1f, duration);
	}
}
