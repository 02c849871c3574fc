/*
 * Holds two mute flags on a singleton; both start as false.
 */
using UnityEngine;

public class SoundEngine : Singleton<SoundEngine>
{
	public bool MuteMusic;
	public bool MuteAudio;
}
