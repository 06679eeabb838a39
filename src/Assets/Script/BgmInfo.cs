/*
 * Holds the volume and the start, loop and end points of one music track.
 */
using UnityEngine;

public class BgmInfo {
	public float volume = 1;
	public float start = 0.0f;
	public float loop = 0.0f;
	public float end = 0.0f;

	public BgmInfo(float volume = 1, float loop = 0.0f, float end = 0.0f, float start = 0) {
		this.volume = volume;
		this.start = start;
		this.loop = loop;
		this.end = end;
	}


	/// <summary>
	/// Only a positive loop point turns looping on.
	/// </summary>
	public bool isLoop { get { return this.loop > 0; } }
}
