using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public static class ImageExtensions 
{
	/// <summary>
	/// 指定時間でアルファ値を0にする
	/// </summary>
	/// <returns>アルファ値を0にするTweenインスタンス</returns>
	/// <param name="image">Image.</param>
	/// <param name="duration">アニメーション時間</param>
	public static Tweener FadeOut(this Image image, float duration)
	{
		// The tween starts from the image's current alpha, not from 1.
		return image.DOFade(0f, duration);
	}
	
	/// <summary>
	/// 指定時間でアルファ値を1にする
	/// </summary>
	/// <returns>アルファ値を1にするTweenインスタンス</returns>
	/// <param name="image">Image.</param>
	/// <param name="duration">アニメーション時間</param>
	public static Tweener FadeIn(this Image image, float duration)
	{                                    
		// The tween starts from the image's current alpha, not from 0.
		return image.DOFade(1f, duration);
	}
}
