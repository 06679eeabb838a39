using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Plays background music on the main source and sound effects on separate sources, fading by
/// stepping volume or pitch once per frame in coroutines. Update loops the current track between
/// the bgmInfo loop and end times and triggers ambient clips at random intervals. isPousing is set
/// while a pause or restart fade runs, and ChangeFade waits for it to clear before switching
/// tracks. Track changes look up per-type BgmInfo; types without an entry play once at full volume
/// from the start.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	#region Variables
	public AudioClip[] musicClips;
	public AudioClip[] seClips;
	public AudioClip[] randClips;
	public AudioSource main;
	public AudioSource se;
	public AudioSource tap;
	public AudioSource sp;
	public AudioSource lvup;
	public AudioSource rand;

	/// <summary>
	/// Per-track playback settings; a track missing from this table is played without looping at
	/// volume 1.0 from time 0.
	/// </summary>
	Dictionary<MusicType, BgmInfo> bgmInfoList = new Dictionary<MusicType, BgmInfo>
	{
		{ MusicType.Title, new BgmInfo(0.8f, 0.0f, 0.0f, 0.0f) },     //Title
		{ MusicType.Field, new BgmInfo(0.8f, 0.001f, 71.5f, 0.0f) },   //Field
		{ MusicType.Boss, new BgmInfo(0.8f, 0.001f, 73.25f, 0.0f) },   //Boss
		{ MusicType.Scenario, new BgmInfo(0.0f, 0.001f, 33.567f, 0.0f) }, //Scenario
	};
	bool isLoop;
	BgmInfo bgmInfo;
	bool isPousing;

	/// <summary>
	/// Types listed here play on the tap source, so they can overlap a sound already playing on the
	/// se source instead of fading it.
	/// </summary>
	List<SEType> tapList = new List<SEType>
	{
		SEType.Click,
		SEType.Click,
		SEType.Click,
		SEType.BattleIn,
	};

	public float SE_VOL = 1;
	public float RAND_VOL = 1;
	bool rand_enabled;
	/// <summary>
	/// dspTime at which Update next plays an ambient clip; only read while rand_enabled is true.
	/// </summary>
	double next_rand_time;
	#endregion

	#region Accesser
	public float pitch
	{
		get
		{
			return main.pitch;
		}
		set
		{
			main.pitch = value;
		}
	}
	#endregion

	#region UnityEvent
	protected override void Awake()
	{
		base.Awake();
	}

	public void Update()
	{
		//rand
		if (rand_enabled && next_rand_time <= AudioSettings.dspTime)
		{
			// PlayRand schedules the next time before anything else, so this fires only once per
			// interval.
			PlayRand();
		}

		//ループ設定
		if (!isLoop)
		{
			return;
		}

		//原曲再生時間に達している場合はループ区間の最初から再生
		if (main.time >= bgmInfo.end)
		{
			// Jumps back to the loop point once playback passes the end time, keeping the track
			// inside the loop section.
			main.time = bgmInfo.loop;
		}
	}
	#endregion

	#region Main Method
	/// <summary>
	/// BGM一時停止(即時停止も可能です）
	/// </summary>
	/// <param name="time"></param>
	/// <param name="fade"></param>
	public void Pause(float time = 0.5f, bool fade = true)
	{
		if (fade)
		{
			// The fade-out runs over several frames; the source is paused only once it finishes.
			StartCoroutine(PauseFade(time));
		}
		else
		{
			main.Pause();
		}
	}

	public IEnumerator PauseFade(float time = 0.5f)
	{
		isPousing = true;
		// Fades out from the track's configured volume, or 1.0 when no BgmInfo is set; the volume
		// stays at 0 until a later fade-in or Change sets it again.
		yield return FadeOut(main, time, bgmInfo != null ? bgmInfo.volume : 1.0f);
		Pause(0.0f, false);
		isPousing = false;
	}

	/// <summary>
	/// BGM再開(即時再生も可能です）
	/// </summary>
	/// <param name="fade"></param>
	/// <param name="time"></param>
	public void Restart(float time = 0.5f, bool fade = true)
	{
		if (fade)
		{
			StartCoroutine(RestartFade(time));
		}
		else
		{
			main.Play();
		}
	}

	public IEnumerator RestartFade(float time = 0.5f)
	{
		isPousing = true;
		// Playback resumes at volume 0, left behind by the earlier fade-out, before the fade
		// brings it up.
		Restart(0.0f, false);
		yield return FadeIn(main, time, bgmInfo != null ? bgmInfo.volume : 1.0f);
		isPousing = false;
	}

	/// <summary>
	/// 特殊停止
	/// to:　 どの速度まで落とすか
	/// time: 何秒で落とすか
	/// wait: ポーズするまでに何秒待つか
	/// </summary>
	/// <param name="time"></param>
	public void ExtreamPause(float to = -1.0f, float time = 2.0f, float wait = 1.0f)
	{
		StartCoroutine(ExtreamPauseCoroutine(to, time, wait));
	}

	public IEnumerator ExtreamPauseCoroutine(float to = -1.0f, float time = 2.0f, float wait = 1.0f)
	{
		// Ramps the pitch from 1.0 to the target, holds it for wait seconds, then fades out and
		// pauses.
		yield return PitchChange(to, 1.0f, time);
		yield return new WaitForSeconds(wait);
		yield return PauseFade(0.5f);
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="fade"></param>
	/// <param name="time"></param>
	public void Change(MusicType type, bool isFade = true, float time = 0.5f)
	{
		//同曲である場合は、中断
		if (main.clip == musicClips[(int)type])
		{
			return;
		}

		//フェードもしくはポーズ制御ありの場合
		if (main.clip != null && (isFade || isPousing))
		{
			StartCoroutine(ChangeFade(type, time));
			return;
		}

		//即座に曲を変える
		main.clip = musicClips[(int)type];

		if (bgmInfoList.ContainsKey(type))
		{
			bgmInfo = bgmInfoList[type];
			isLoop = bgmInfo.isLoop;
			main.volume = bgmInfo.volume;
			main.time = bgmInfo.start;
		}
		else
		{
			isLoop = false;
			bgmInfo = null;
			main.volume = 1.0f;
			main.time = 0.0f;
		}
		// Pitch is reset so a change after ExtreamPause does not keep the slowed pitch.
		main.pitch = 1.0f;
		main.Play();
	}

	public IEnumerator ChangeFade(MusicType type, float time = 0.5f)
	{
		//同曲である場合は、中断
		if (main.clip == musicClips[(int)type])
		{
			yield break;
		}

		//ポーズ制御中は待機
		while (isPousing)
		{
			// Waits for a running pause or restart fade so the two fades do not fight over the
			// volume.
			yield return null;
		}

		//ボリュームアウト
		yield return FadeOut(main, time, bgmInfo != null ? bgmInfo.volume : 1.0f);
		//曲を変える
		Change(type, false, 0.5f);
	}

	public void SE(SEType type, bool isFade = true, float time = 0.1f)
	{
		//同時に流すもの（許可リスト）
		SEType result = tapList.Find(x => x == type);

		//無条件ならば同時に流す
		if (result == type)
		{
			// Reassigning the clip restarts the tap source, so a listed sound cuts off any earlier
			// sound still playing on tap.
			tap.clip = seClips[(int)type];
			tap.volume = SE_VOL;
			tap.Play();
		}
		//フェードアウトが許可されている場合
		else if (isFade && se.isPlaying)
		{
			// Fades the current se sound out first; SEFade then calls SE with isFade false to play
			// the new one.
			StartCoroutine(SEFade(type, time));
		}
		else
		{
			se.clip = seClips[(int)type];
			se.volume = SE_VOL;
			se.Play();
		}
	}

	public IEnumerator SEFade(SEType type = SEType.None, float time = 1.0f)
	{
		//ボリュームアウト
		yield return FadeOut(se, time, SE_VOL);

		//曲を変える
		if (type != SEType.None)
		{
			SE(type, false);
		}
	}
	
	public void RandStart()
	{
		// Returns early so a second call does not push back the already scheduled time.
		if (rand_enabled)
		{
			return;
		}
		SetNextRandTime();
		rand_enabled = true;
	}

	public void RandStop()
	{
		rand_enabled = false;
	}

	public void SetNextRandTime()
	{
		System.Random rnd = new System.Random();
		// Next(15, 30) yields 15 to 29, so ambient clips are spaced 15 to 29 seconds apart on the
		// DSP clock.
		next_rand_time = AudioSettings.dspTime + rnd.Next(15, 30);
	}

	public void PlayRand(bool fade = true, float time = 0.1f)
	{
		//次に流す時間設定
		SetNextRandTime();

		//フェードアウトが許可されている場合
		if (fade && rand.isPlaying)
		{
			StartCoroutine(RandFade(time));
		}
		else
		{
			System.Random rnd = new System.Random();
			rand.clip = randClips[rnd.Next(0, randClips.Length)];
			rand.volume = RAND_VOL;
			//-1: Left / 0: Center / 1: Right
			rand.panStereo = (rnd.Next(2, 18) / 10.0f) - 1.0f;
			rand.Play();
		}
	}

	public IEnumerator RandFade(float time = 1.0f)
	{
		//ボリュームアウト
		yield return FadeOut(rand, time, RAND_VOL);

		//曲を変える
		PlayRand(false, 0.1f);
	}

	public void SpecialSE(SEType type)
	{
		//効果音再生
		sp.clip = seClips[(int)type];
		sp.volume = SE_VOL;
		sp.Play();
	}

	public void Lvup()
	{
		lvup.clip = seClips[3];
		lvup.volume = SE_VOL;
		lvup.Play();
	}
	#endregion

	#region Support Method
	/// <summary>
	/// ピッチ変更
	/// to:　どの速度まで落とすか
	/// from: 現在の速度
	/// time: 何秒で落とすか
	/// </summary>
	/// <param name="to"></param>
	/// <param name="time"></param>
	public IEnumerator PitchChange(float to = -1.0f, float from = 1.0f, float time = 3.0f)
	{
		// A zero or negative duration sets the target pitch at once.
		if (time <= 0.0f)
		{
			main.pitch = to;
			yield break;
		}

		var diff = Math.Abs(from - to);

		main.pitch = from;
		var beginTime = Time.time;

		for (;;)
		{
			var elapsedTime = Time.time - beginTime;

			//0.0からn×差分だけ足した場合と意味合い的には同じ
			var elaps = (elapsedTime / time) * diff;

			if (to > from)
			{
				main.pitch = from + elaps;
			}
			else
			{
				main.pitch = from - elaps;
			}

			if (time <= elapsedTime)
			{
				break;
			}

			yield return null;
		}
		// Sets the exact target, since the last frame's elapsed time can overshoot the duration.
		main.pitch = to;
	}

	/// <summary>
	///フェードイン
	/// </summary>
	/// <param name="time"></param>
	/// <param name="volume"></param>
	public IEnumerator FadeIn(AudioSource source, float time = 0.5f, float volume = 1.0f)
	{
		if (time <= 0.0f)
		{
			source.volume = volume;
			yield break;
		}

		var beginTime = Time.time;

		for (;;)
		{
			var elapsedTime = Time.time - beginTime;

			//0.0からn倍した場合の経過秒数は必ず1を超えないか
			source.volume = Mathf.Min((elapsedTime / time) * volume, volume);

			if (time <= elapsedTime)
			{
				break;
			}

			yield return null;
		}
		source.volume = volume;
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="time"></param>
	/// <param name="volume"></param>
	public IEnumerator FadeOut(AudioSource source, float time, float volume = 1.0f)
	{
		// A silent source is left alone, so fading out again returns at once.
		if (source.volume == 0.0f)
		{
			yield break;
		}

		if (0.0f < time)
		{
			var beginTime = Time.time;

			for (;;)
			{
				var elapsedTime = Time.time - beginTime;
				//1からn倍した場合の経過秒数の差分を求め、0以下にはならないようにする
				source.volume = Mathf.Max(volume - (elapsedTime / time) * volume, 0.0f);

				if (time <= elapsedTime)
				{
					break;
				}

				yield return null;
			}
		}
		source.volume = 0.0f;
	}
	#endregion
}
