/*
 * Pairs a loaded clip with its name, the key MGSoundManager uses.
 */
using UnityEngine;

public class MGSoundObj
{
	public AudioClip aClip;
	public string soundName;

	public MGSoundObj(AudioClip clip) {
		aClip = clip;
		soundName = clip.name;
	}
}
