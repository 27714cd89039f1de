/*
 * Pools AudioSource components on child objects that survive scene loads. Each Play call gets a
 * source that is not playing, and the pool grows when every source is busy. A single instance is
 * kept: the static Instance property finds or creates one on first access, and Awake destroys any
 * later duplicate object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AudioManager : MonoBehaviour {
	
	List<AudioSource> audioSources;

	public int initialObjectCount = 5;

	IEnumerable<AudioSource> freeAudioSourceQuery;

	/// <summary>
	/// The Where query is built once but runs again on every read, so it always sees the current
	/// list and each source's current play state.
	/// </summary>
	AudioSource NextFree {
		get {
			if(freeAudioSourceQuery == null) {
				freeAudioSourceQuery = audioSources.Where((item) => {
					return !item.isPlaying;
				});
			}
			AudioSource src = freeAudioSourceQuery.FirstOrDefault();
			if(src == null) src = CreateAudioSource();

			return src;
		}
	}

	Transform t;

	static AudioManager instance;
	public static AudioManager Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				if(instance == null) {
					instance = new GameObject("AudioManager").AddComponent<AudioManager>();
				}
			}

			return instance;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			Destroy(gameObject);
			return;
		}
		
		t = transform;
		
		audioSources = new List<AudioSource>(initialObjectCount);
		for(int i = 0; i < initialObjectCount; i++) {
			CreateAudioSource();
		}
	}

	/// <summary>
	/// Sources still playing keep their clip and settings across a level load; idle ones are reset
	/// to defaults so a later Play starts from a known state.
	/// </summary>
	void OnLevelWasLoaded(int levelIdx) {
		if(audioSources == null) return;

		for(int i = 0; i < audioSources.Count; i++) {
			AudioSource src = audioSources[i];
			if(!src.isPlaying) {
				src.clip = null;
				src.loop = false;
				src.volume = 1f;
				src.pitch = 1f;
			}
		}
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}
	
	AudioSource CreateAudioSource() {
		GameObject obj = new GameObject("audioSrc");
		DontDestroyOnLoad(obj);
		
		AudioSource src = obj.AddComponent<AudioSource>();
		src.playOnAwake = false;
		src.loop = false;
		
		audioSources.Add(src);
		src.transform.parent = t;

		return src;
	}

	public AudioSource Play(AudioClip clip, float volume = 1, float pitch = 1, bool loop = false) {
		AudioSource src = NextFree;
		src.clip = clip;
		src.loop = loop;
		src.volume = volume;
		src.pitch = pitch;
		src.Play();

		return src;
	}

}
