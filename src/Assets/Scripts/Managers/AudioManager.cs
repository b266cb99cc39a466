using UnityEngine;

public class AudioManager : MonoBehaviour {
	public static AudioManager instance;
	public AudioSource levelMusicSource;

	private const int CONCURRENT_SOUNDS = 2;

	public bool mute = false;
	public float volumeMaster = 1f;

	private GameObject[] concurrentSources = new GameObject[CONCURRENT_SOUNDS];
	private int lastPos = 0;

	public void Awake () {
		instance = this;
	}

	public void Start () {
		if(mute) {
			levelMusicSource.volume = 0f;
		}
		else {
			// Volume control - Range limits checked
			if(volumeMaster < 0) {
				volumeMaster = 0f;
			}
			if(volumeMaster > 1){
				volumeMaster = 1f;
			}
			// Scales the volume set on the source instead of replacing it: 0.8 with a master of
			// 0.5 plays at 0.4.
			levelMusicSource.volume *= volumeMaster;
		}
	}


	public AudioSource Play(AudioClip clip, Transform emitter) {
		return Play(clip, emitter, 1f, 1f);
	}

	public AudioSource Play(AudioClip clip, Transform emitter, float volume) {
		return Play(clip, emitter, volume, 1f);
	}

	// Play arbitrary sounds from targets or positions
	public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch) {

		// Create empty game object and attach it
		GameObject soundObj = new GameObject("Audio: " + clip.name);
		// Slots rotate through CONCURRENT_SOUNDS, so with 2 the index goes 1, 0, 1, ... A third
		// overlapping emitter sound destroys the oldest one early. Point sounds never enter this
		// ring.
		lastPos = (lastPos + 1) % CONCURRENT_SOUNDS;

		if(concurrentSources[lastPos])
			Destroy (concurrentSources[lastPos]);

		concurrentSources[lastPos] = soundObj;
		soundObj.transform.position = emitter.position;
		// Parented so the sound follows the emitter. Destroying the emitter also removes the sound
		// object with it.
		soundObj.transform.parent = emitter;


		if(mute) {
			volume = 0;
		}
		else {
			// Volume control - Range limits checked
			if(volumeMaster < 0) {
				volumeMaster = 0f;
			}
			if(volumeMaster > 1){
				volumeMaster = 1f;
			}
			volume *= volumeMaster;
		}

		// add audio length to remove it from game world
		AudioSource source = soundObj.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();

		// The object is removed after clip.length seconds, whether or not something else still
		// holds the returned source.
		Destroy(soundObj, clip.length);
		return source;
	}

	public AudioSource Play(AudioClip clip, Vector3 point) {
		return Play(clip, point, 1f, 1f);
	}
	
	public AudioSource Play(AudioClip clip, Vector3 point, float volume) {
		return Play(clip, point, volume, 1f);
	}
	
	public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch) {
		// Create empty game object and attach it
		GameObject soundObj = new GameObject ("Audio: " + clip.name); 
		soundObj.transform.position = point;

		if(!mute) {
			// Volume control - Range limits checked
			if(volumeMaster < 0) {
				volumeMaster = 0f;
			}
			if(volumeMaster > 1){
				volumeMaster = 1f;
			}
			volume *= volumeMaster;
		} else {
			volume = 0f;
		}
		
		// add audio length to remove it from game world
		AudioSource source = soundObj.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		
		Destroy(soundObj, clip.length);
		return source;
	}
}
