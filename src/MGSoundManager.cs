/*
 * A lazily created singleton that owns two AudioSources, one for music and one shared by every
 * one-shot effect, plus a name-keyed table of clips that loadSoundsInFolder must fill before any
 * play call can find them. Each looping sound gets its own AudioSource on the owner's object and
 * is tracked by sound name, so starting a loop replaces any running loop of that name. Effect and
 * loop volumes are multiplied by the stored effects volume when a sound starts or its volume is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

// Music, one-shot effects and looping sounds attached to objects. Clips come from Resources by name.
public class MGSoundManager : MonoBehaviour
{
	private static MGSoundManager _instance;
	/// <summary>
	/// Adding the component runs Awake at once, which sets _instance, so the getter can return it
	/// right after creating the object.
	/// </summary>
	public static MGSoundManager instance { get {
		if (_instance == null) {
			GameObject go = new GameObject("MGSoundManager");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			go.AddComponent<MGSoundManager>();
		}
		return _instance;
	}}

	public float _audioSoundVolume = 1f;
	public float _audioMusicVolume = 1f;
	// The music's id while it plays, null when stopped.
	public string currentMusic;

	private Dictionary<string, MGSoundObj> _sounds = new Dictionary<string, MGSoundObj>();
	private Dictionary<string, AudioSource> _loops = new Dictionary<string, AudioSource>();
	private AudioSource _music;
	private AudioSource _effects;
	/// <summary>
	/// The last music id played; unlike currentMusic it survives stopMusic, so resumeMusic can
	/// restart that track.
	/// </summary>
	private string _musicID;

	void Awake() {
		_instance = this;
		_music = gameObject.AddComponent<AudioSource>();
		_effects = gameObject.AddComponent<AudioSource>();
	}

	public void loadSoundsInFolder(string folder) {
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>(folder)) {
			_sounds[clip.name] = new MGSoundObj(clip);
		}
	}

	public MGSoundObj getSoundObjByName(string name) {
		MGSoundObj s;
		if (!_sounds.TryGetValue(name, out s)) Debug.LogWarning("MGSoundManager: no sound " + name);
		return s;
	}

	// Music
	public void setMusic(string id, bool loop) {
		// Asking for the music that is already playing does not restart it.
		if (id == currentMusic) return;
		MGSoundObj s = getSoundObjByName(id);
		if (s == null) return;
		_musicID = id;
		_music.clip = s.aClip;
		_music.loop = loop;
		_music.volume = _audioMusicVolume;
		_music.Play();
		currentMusic = id;
	}

	public void stopMusic() {
		_music.Stop();
		currentMusic = null;
	}

	// Plays the last music again if it was stopped and the music is not muted.
	public void resumeMusic() {
		if (_musicID == null || currentMusic != null || _audioMusicVolume <= 0f) return;
		_music.Play();
		currentMusic = _musicID;
	}

	public void ChangeMusicVolume(float vol) {
		_audioMusicVolume = vol;
		_music.volume = vol;
	}

	// Effects
	public void ChangeVolume(float vol) {
		// Only stored: it scales later one-shots and loop starts, while loops already running keep
		// their volume until setSoundVolByName.
		_audioSoundVolume = vol;
	}

	public void playSoundByName(string name, float volume = 1f, float pitch = 1f) {
		if (_audioSoundVolume <= 0f) return;
		MGSoundObj s = getSoundObjByName(name);
		if (s == null) return;
		_effects.pitch = pitch;
		_effects.PlayOneShot(s.aClip, volume * _audioSoundVolume);
	}

	// A looping sound on the owner's object, so it follows it and ends with it.
	public void startAttachedLoop(MGBaseObject owner, MGSoundObj sound, float vol) {
		stopLoopByName(sound.soundName);
		AudioSource src = owner.gameObject.AddComponent<AudioSource>();
		src.clip = sound.aClip;
		src.loop = true;
		src.volume = vol * _audioSoundVolume;
		src.Play();
		_loops[sound.soundName] = src;
	}

	public bool loopIsActive(string soundName) {
		AudioSource src;
		return _loops.TryGetValue(soundName, out src) && src != null && src.isPlaying;
	}

	public void stopLoopByName(string soundName) {
		AudioSource src;
		if (!_loops.TryGetValue(soundName, out src)) return;
		// Removed before the null check, so entries whose owner object was destroyed are dropped
		// as well.
		_loops.Remove(soundName);
		if (src != null) {
			src.Stop();
			Destroy(src);
		}
	}

	public void setSoundVolByName(string soundName, float vol) {
		AudioSource src;
		if (_loops.TryGetValue(soundName, out src) && src != null) src.volume = vol * _audioSoundVolume;
	}
}
