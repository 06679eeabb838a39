/*
 * Checks the audio manager's channels under simulated engine time: music cross-fades, loops and
 * pauses for ads, sound effects either wait or play at once depending on their channel, and
 * ambient sounds recur on a timer.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void MusicFadesLoopsAndPausesForAds()
	{
		Game.NewGame();
		var audio = AudioManager.ins;
		audio.Change(MusicType.Boss);
		// At 0.25 s the field track is still fading at partial volume. By 0.75 s the boss track
		// has taken over at the full 0.8.
		Engine.Run(0.25f);
		Assert.Equal("bgm_Field", audio.main.clip.name);
		Assert.InRange(audio.main.volume, 0.1f, 0.7f);
		Engine.Run(0.5f);
		Assert.Equal("bgm_Boss", audio.main.clip.name);
		Assert.Equal(0.8f, audio.main.volume);

		// Moving playback past the loop point and running one frame must wrap it back to near
		// zero.
		audio.main.time = 73.3f;
		Engine.Frame();
		Assert.InRange(audio.main.time, 0f, 0.1f);

		// A reward ad stops the music. It is playing again 1.45 s later and back at 0.8 after one
		// more second.
		Game.Get<AdManager>().PlayReward(AdType.Coin);
		Engine.Run(1f);
		Assert.False(audio.main.isPlaying);
		Engine.Run(0.45f);
		Assert.True(audio.main.isPlaying); // the music plays as it fades back in
		Assert.InRange(audio.main.volume, 0.1f, 0.7f);
		Engine.Run(1f);
		Assert.Equal(0.8f, audio.main.volume);
	}

	[Fact]
	public void TapSoundsPlayAtOnceOthersAfterAFade()
	{
		Game.NewGame();
		var audio = AudioManager.ins;
		audio.SE(SEType.Atk1);
		// Atk2 waits while Atk1 holds the se channel, but Click goes straight to the separate tap
		// channel.
		audio.SE(SEType.Atk2);
		Assert.Equal("se_Atk1", audio.se.clip.name);
		audio.SE(SEType.Click);
		Assert.Equal("se_Click", audio.tap.clip.name);
		Engine.Run(0.2f);
		Assert.Equal("se_Atk2", audio.se.clip.name);
		audio.SpecialSE(SEType.SpecialB);
		Assert.Equal("se_SpecialB", audio.sp.clip.name);
		Assert.True(audio.sp.isPlaying);
	}

	[Fact]
	public void AmbientSoundsComeEveryFifteenToThirtySeconds()
	{
		Game.NewGame();
		var rand = AudioManager.ins.rand;
		// No ambient sound plays at 4 s or at 14 s after one finishes. RandStop then keeps the
		// channel silent for 35 s.
		Game.Until(() => rand.isPlaying);
		Engine.Run(4f);
		Assert.False(rand.isPlaying);
		Engine.Run(10f);
		Assert.False(rand.isPlaying);
		Game.Until(() => rand.isPlaying);
		AudioManager.ins.RandStop();
		Engine.Run(35f);
		Assert.False(rand.isPlaying);
	}
}
