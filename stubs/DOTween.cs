// Stand-in for DOTween (DG.Tweening): the tweens the scripts start — DOFade on Image and CanvasGroup,
// DOShakePosition on Camera — with SetEase, SetLoops and a wait for completion. Values move linearly
// on the engine clock (the ease is kept, not curved) and reach their end when the tween completes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, InElastic }

	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		internal UnityEngine.Object target;
		internal Action<float> apply;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal double start;
		internal bool active = true;

		public CustomYieldInstruction WaitForCompletion() { return new Completion(this); }

		internal void Tick()
		{
			if (target == null) { active = false; return; }
			double elapsed = UnityEngine.Engine.time - start;
			int loop = duration <= 0f ? loops - 1 : (int)(elapsed / duration);
			float p = duration <= 0f ? 1f : (float)(elapsed / duration - loop);
			if (loop >= loops) { loop = loops - 1; p = 1f; active = false; }
			apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - p : p);
		}

		class Completion : CustomYieldInstruction
		{
			readonly Tween tween;

			public Completion(Tween tween) { this.tween = tween; }

			public override bool keepWaiting { get { return tween.active; } }
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
		{
			var tween = new Tweener { target = target, duration = duration, apply = apply, start = UnityEngine.Engine.time };
			tweens.Add(tween);
			return tween;
		}

		internal static void Tick()
		{
			foreach (var tween in tweens.ToArray()) tween.Tick();
			tweens.RemoveAll(t => !t.active);
		}

		internal static void KillAll() { tweens.Clear(); }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			float from = target.color.a;
			return DOTween.Add(target, duration, p => target.color.a = from + (endValue - from) * p);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			float from = target.alpha;
			return DOTween.Add(target, duration, p => target.alpha = from + (endValue - from) * p);
		}

		/// <summary>
		/// vibrato and randomness are ignored in this stub, which picks a fresh random offset each
		/// frame, whereas DOTween uses them to set how often and how widely the shake turns.
		/// </summary>
		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			var transform = target.transform;
			var origin = transform.localPosition;
			return DOTween.Add(target, duration, p => {
				float power = p >= 1f ? 0f : strength * (fadeOut ? 1f - p : 1f);
				transform.localPosition = origin + new Vector3(UnityEngine.Random.Range(-power, power), UnityEngine.Random.Range(-power, power));
			});
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }

		/// <summary>
		/// A loops value of -1, which DOTween takes as endless, ends here on the first tick at the
		/// end value, since the loop count reached is never below it.
		/// </summary>
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
		{
			tween.loops = loops;
			tween.loopType = loopType;
			return tween;
		}
	}
}
