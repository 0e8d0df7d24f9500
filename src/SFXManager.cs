using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Singleton audio manager that lives across scene loads. Callout IDs from the XML map to banks,
/// and each bank holds one or more clip variants picked at random.
/// </summary>
public class SFXManager : MonoBehaviour
{
	#region data
	/// <summary>
	/// Size of the pooled SFX AudioSource array. When all of them are playing, PlaySFX drops the
	/// request instead of stealing a source.
	/// </summary>
	private const int MAX_SFX_OBJ = 32;
	public enum MUSIC_TYPE
	{
		MAIN_MENU,
		HILLBILLY_BACK_YARD,
		SWAMP,
		MUD_RALLY,
		NASCAR,
		CIRCUS,
		YACHT
	}

	public struct SoundEffect
	{
		public AudioClip m_Clip;
		public float m_DefaultVol;
	}

	/// <summary>
	/// Indexed by the int stored in m_Indexer. The order of banks must match the order in which
	/// Awake registers the IDs.
	/// </summary>
	private List<AudioBank> m_AudioClips = new List<AudioBank>();

	private class AudioBank
	{
		public List<SoundEffect> m_BankList = new List<SoundEffect>();
	}

	private static SFXManager s_Instance;

	private List<AmbientObject> m_AmbientObjects = new List<AmbientObject>();

	private AudioSource m_MusicSource;
	private float m_MusicFade;
	private bool m_FadeDown;
	private bool m_IsFading;

	private AudioSource m_DialogSource;
	private bool m_DialogIsPaused;

	private bool m_IsMutedSFX;
	private float m_SFXMasterVolume = 0.5f;

	private bool m_IsPausedSFX;
	private bool m_IsPausedMUS;

	private float m_MUSMasterVolume = 0.5f;

	/// <summary>
	/// Callout ID to bank index. A duplicate CalloutID in the XML makes Dictionary.Add throw
	/// partway through Awake.
	/// </summary>
	private Dictionary<string,int> m_Indexer = new Dictionary<string,int>();

	private AudioSource[] m_SoundObjects;
	/// <summary>
	/// Parallel to m_SoundObjects. Each entry records which sources PauseSFX paused, so only those
	/// are resumed.
	/// </summary>
	private bool[] m_PausedSounds;
	/// <summary>
	/// Round-robin cursor into the pool. The search for a free source starts here, not at zero.
	/// </summary>
	private int m_CurrentSound = 0;

	/// <summary>
	/// Count of banks registered so far, which also serves as the next bank's index.
	/// </summary>
	private int TOTAL_SOUNDS;

	// this editor variable should be changed only when the xml file name or folder their in changes
	public string m_XMLPath = "_XML/SFX";

	float m_MusicFadeTime = 1.0f;
	#endregion

	#region instance/initialization

	static GameObject go_Instance = null;
	/// <summary>
	/// Finds or creates the "MAN_SFXManager" object and reuses its component if one exists, so a
	/// scene-placed manager and lazy callers share one instance.
	/// </summary>
	public static SFXManager Instance()
	{
		if(s_Instance == null)
		{
			if(go_Instance == null)
			{
				go_Instance = GameObject.Find("MAN_SFXManager");
				if(go_Instance == null)
					go_Instance = new GameObject("MAN_SFXManager");
			}

			if(go_Instance.GetComponent<SFXManager>() == null)	// If we don't have the SFXManager, we add it
			{
				s_Instance = go_Instance.AddComponent<SFXManager>();
			}
			else
			{
				s_Instance = go_Instance.GetComponent<SFXManager>();	// otherwise use the existing one
			}

			// keeps the sfx manager alive for engine persistance
			DontDestroyOnLoad(go_Instance);
		}

		return s_Instance;
	}

	/// <summary>
	/// Looping and delayed pool sounds would otherwise carry over into the new scene, because the
	/// sources are DontDestroyOnLoad.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		foreach(AudioSource obj in m_SoundObjects)	// stop all registered sounds
		{
			obj.Stop();
		}

		m_DialogSource.Stop();	// stop any dialog
		m_IsPausedSFX = false;	// the stopped sounds are no longer paused

		// Ambients are per level, so each level has to register its own again after loading.
		m_AmbientObjects.Clear();	// clear out all registered ambients for the previous level, gets ready for new ambients
	}

	void Awake()
	{
		// The path is relative to a Resources folder and has no extension.
		if(Resources.Load(m_XMLPath) != null)
		{
			// Load in the sound bank xml
			TextAsset textAsset = Resources.Load(m_XMLPath) as TextAsset;	// grab xml
			string xml = textAsset.text;	// dump the string w/ xml info

			// Deserialize the collection of sound banks
			SoundBankCollection collection = new SoundBankCollection().DeserializeFromString(xml);

			// Now we go through all banks
			foreach(SoundBank bank in collection.BankList)
			{
				// Instanstiate each struct so its sounds can be loaded
				AudioBank toAdd = new AudioBank();

				// The folder path is joined directly to the file name, so the XML value must end
				// with its own separator.
				string filePath = bank.FolderPath;

				// Now go through all SoundClips in each bank
				foreach(SoundClip clip in bank.SoundClips)
				{
					// Check if resource is valid
					if(Resources.Load(filePath + clip.FileName) != null)
					{
						// Load it in as a U3d SoundEffect
						SoundEffect toAppend = new SoundEffect();	// instantiate a new U3d SFX object
						toAppend.m_Clip = Resources.Load(filePath + clip.FileName) as AudioClip;	// register the audio clip to the u3d sfx object
						toAppend.m_DefaultVol = clip.DefaultVolume;	// register the default volume of the sfx

						toAdd.m_BankList.Add(toAppend);	// add U3d SFX object to an AudioBank placeholder, will be registered soon
					}
					else
					{
						Debug.LogWarning("[SFXManager] Audio clip: " + filePath + clip.FileName + " could not be loaded.");	// whoops, we couldn't load that resource file in resources
					}
				}

				// A bank whose clips all failed to load is left out, so play calls for its ID
				// report it as missing instead of indexing element 0 of an empty list.
				if(toAdd.m_BankList.Count > 0)
				{
					m_AudioClips.Add(toAdd);	// Ok, now we register the AudioBank to the Audio Clip collection
					// Registering the index at the same time as the Add keeps m_Indexer[id] equal to
					// the bank's position in m_AudioClips.
					m_Indexer.Add(bank.CalloutID, TOTAL_SOUNDS);	// Register the callout ID to the sound effect, which was just added to the array above
					TOTAL_SOUNDS++;	// basically just an index counter for the next AudioBank
				}
			}
		}
		else
		{
			Debug.LogError("[SFXManager] No valid file path to reach xml file was given");
		}

		// instantiate sound objects to play audio sources
		m_SoundObjects = new AudioSource[MAX_SFX_OBJ];
		m_PausedSounds = new bool[MAX_SFX_OBJ];
		// This parent is DontDestroyOnLoad, so the pooled sources keep their hierarchy across
		// scenes.
		Transform p = new GameObject("_AudioObjects").transform;
		DontDestroyOnLoad(p);
		for(int i = 0; i < MAX_SFX_OBJ; i++)
		{
			GameObject obj = new GameObject("AudioObject");
			m_SoundObjects[i] = obj.AddComponent<AudioSource>();
			
			// make audio objects children of the audio objects root
			obj.transform.parent = p;
			
			// keep these objects alive
			DontDestroyOnLoad(obj);
		}

		// Instantiate the Music AudioSource
		m_MusicSource = new GameObject("_MusicObject").AddComponent<AudioSource>();
		DontDestroyOnLoad(m_MusicSource.gameObject);

		// Instantiate the Dialog AudioSource
		m_DialogSource = new GameObject("_DialogObject").AddComponent<AudioSource>();
		DontDestroyOnLoad(m_DialogSource.gameObject);

		// Check if user has muted all sfx
		m_IsMutedSFX = SaveData.Instance().MutedSFX;
		// Restores the saved SFX mute before anything can play. Dialog shares the SFX mute, and
		// music has its own flag.
		foreach(AudioSource aud in m_SoundObjects)
		{
			aud.mute = m_IsMutedSFX;
		}
		m_DialogSource.mute = m_IsMutedSFX;

		// Check if user has muted music
		if(SaveData.Instance().MutedMusic)
			m_MusicSource.mute = true;
	}

	void Start()
	{
		// Trims spare list capacity, since no banks are added after Awake.
		m_AudioClips.Capacity = m_AudioClips.Count;
	}
	#endregion

	#region updates
	void Update()
	{

		// m_MusicFade is a 0..1 multiplier on the music master volume. At 1 s fade time and 60 fps
		// it changes by about 0.0167 per frame.
		if(m_IsFading && m_FadeDown)
		{
			// The fade direction comes from the current level: above 0 it fades down, at 0 it
			// fades up.
			if(m_MusicFade > 0)	// fade down music over time
			{
				m_MusicFade -= Time.deltaTime/m_MusicFadeTime;

				if(m_MusicFade < 0)
				{
					m_MusicFade = 0;
					m_IsFading = false;
				}

				m_MusicSource.volume = m_MUSMasterVolume * m_MusicFade;
			}
			else 	// else fade up music over time
			{
				m_MusicFade += Time.deltaTime/m_MusicFadeTime;

				if(m_MusicFade > 1)
				{
					m_MusicFade = 1;
					m_IsFading = false;
				}

				m_MusicSource.volume = m_MUSMasterVolume * m_MusicFade;
			}
		}

		// updates the ambient sounds while a level is running
		if(Application.loadedLevelName.Contains("LVL") && !GameManager.Instance().IsPaused())
		{
			foreach(AmbientObject ao in m_AmbientObjects)
			{
				ao.UpdateAmbient();
			}
		}
	}
	#endregion

	#region ambient
	/// <summary>
	/// Fires its callout repeatedly, every time ± randomness seconds. For example, time 10 and
	/// randomness 5 gives intervals between 5 and 15 s.
	/// </summary>
	private class AmbientObject
	{
		private float ambientTimer = 0;
		private float maxTime = 0;

		public string ID = String.Empty;
		public float randomness = 5;	// plus or minus from time provided below
		public float time = 10f;	// time between ambient sounds
		public float volumeMultiplier = 1.0f;

		public AmbientObject()
		{}

		public AmbientObject(float initialOffset)
		{
			// A negative offset delays the first fire. With maxTime 10 and an offset of -3, the
			// first sound comes at 13 s.
			ambientTimer = initialOffset;	// to avoid dynamic ambients firing always beginning with the level, a time offset is necessary
		}

		public void Recalculate()
		{
			maxTime = time + UnityEngine.Random.Range(-randomness, randomness);	// calculates when next ambient sound should fire
		}

		public void UpdateAmbient()
		{
			ambientTimer += Time.deltaTime;	// timer for the ambient sounds

			// The next interval is re-rolled on each fire, so spacing varies from one repetition
			// to the next.
			if(ambientTimer > maxTime)
			{
				maxTime = time + UnityEngine.Random.Range(-randomness, randomness);
				ambientTimer = 0;
				// Plays at the origin with both distances 0 and no pan, using the shared pool, so
				// ambients compete with other SFX for sources.
				SFXManager.Instance().PlaySFX(ID, Vector3.zero, 0, false, 0, 0,0, volumeMultiplier);
			}
		}
	}

	/// <summary>
	/// Unknown IDs are logged and ignored. Recalculate must run so the first interval uses the
	/// given time rather than 0.
	/// </summary>
	public void AddAmbient(string calloutID, float repetitionTime, float timeRandomness, float initialTimeOffset, float volMultiplier)
	{
		AmbientObject newObject = new AmbientObject(initialTimeOffset);

		if(m_Indexer.ContainsKey(calloutID))
			newObject.ID = calloutID;
		else
		{
			Debug.Log("[SFXManager] Given calloutID: " + calloutID + " does not exist.");
			return;
		}

		newObject.volumeMultiplier = volMultiplier;

		newObject.time = repetitionTime;
		newObject.randomness = timeRandomness;
		newObject.Recalculate();

		m_AmbientObjects.Add(newObject);
	}
	#endregion

	#region play sfx
	/// <summary>
	/// There is one dialog channel: a new line always cuts off the current one. Volume uses the SFX
	/// master, not the music master.
	/// </summary>
	public AudioSource PlayDialog(string calloutID, float delay = 0, float extraVolumeBias = 1)
	{
		m_DialogSource.Stop(); // stop any dialog that was playing
		int index = -1;

		// Check if the callout ID is valid
		if(m_Indexer.ContainsKey(calloutID))
			index = m_Indexer[calloutID];
		else
		{
			Debug.Log("[SFXManager] Given calloutID: " + calloutID + " does not exist.");
			return null;
		}

		int listIndex = 0;	//for playing a random sfx by index
		// Random.Range with int arguments excludes the upper bound, so every variant can be chosen
		// and the index stays in range.
		if(m_AudioClips[index].m_BankList.Count > 1)	// if this sound has random sounds for a clip
		{
			listIndex = UnityEngine.Random.Range(0, m_AudioClips[index].m_BankList.Count);	// choose a random clip to play
		}

		// send parameters to the chosen audio object
		m_DialogSource.clip = m_AudioClips[index].m_BankList[listIndex].m_Clip;
		m_DialogSource.volume = m_SFXMasterVolume * m_AudioClips[index].m_BankList[listIndex].m_DefaultVol * extraVolumeBias;
		m_DialogSource.loop = false;
		m_DialogSource.pitch = 1.0f;

		// if a delay is provided, we delay the playing of the source
		if(delay != 0)
		{
			// A negative delay also goes through PlayDelayed here, while PlaySFX treats delay <= 0
			// as immediate.
			m_DialogSource.PlayDelayed(delay);
		}
		else
		{
			m_DialogSource.Play();
		}

		return m_DialogSource;
	}

	public AudioSource GetDialogSource()
	{
		return m_DialogSource;
	}

	// plays music, automatically loops the given music
	public AudioSource PlayMusic(string calloutID, float extraVolumeBias)
	{
		int index = -1;

		// check if the given callout ID is valid
		if(m_Indexer.ContainsKey(calloutID))
		{
			index = m_Indexer[calloutID];
		}
		else
		{
			Debug.Log("[SFXManager] Given calloutID: " + calloutID + " does not exist.");
			return null;
		}

		int listIndex = 0;	//for playing a random sfx by index
		if(m_AudioClips[index].m_BankList.Count > 1)	// if this sound has random sounds for a clip
		{
			listIndex = UnityEngine.Random.Range(0, m_AudioClips[index].m_BankList.Count);	// choose a random clip to play
		}

		// send parameters to the chosen audio object
		m_MusicSource.clip = m_AudioClips[index].m_BankList[listIndex].m_Clip;
		m_MusicSource.volume = m_MUSMasterVolume * m_AudioClips[index].m_BankList[listIndex].m_DefaultVol * extraVolumeBias;
		m_MusicSource.loop = true;
		m_MusicSource.pitch = 1.0f;

		// no delay control, as music should not be delayed
		m_MusicSource.Play();

		return m_MusicSource;
	}

	public void StopMusic()
	{
		m_MusicSource.Stop();
		// Clearing the clip means a later PauseMusic resume plays nothing.
		m_MusicSource.clip = null;
	}

	// Plays a given SFX at its location/position, description are params provided
	public AudioSource PlaySFX(string calloutID, Vector3 pos, float delay, bool looping = false, float closeDistance = 0, float farDistance = 0, float panLR = 0, float extraVolumeBias = 1)
	{
		// Check if the given callout ID is valid
		int index = -1;
		if(m_Indexer.ContainsKey(calloutID))
			index = m_Indexer[calloutID];
		else
		{
			Debug.Log("[SFXManager] Given calloutID does not exist.");
			return null;
		}

		// Now, search for an unused AudioSource
		int limit = 0;
		// Scans at most MAX_SFX_OBJ sources from the cursor. A source scheduled with PlayDelayed
		// reports isPlaying, so it counts as busy.
		while(m_SoundObjects[m_CurrentSound].isPlaying)
		{
			m_CurrentSound++;
			if(m_CurrentSound >= MAX_SFX_OBJ)	// reset the counter, restart search from the beginning
			{
				m_CurrentSound = 0;
			}

			limit += 1;

			// Checked after the increment. If the last candidate is free but limit hits the cap,
			// the request is still rejected.
			if(limit == MAX_SFX_OBJ)	// no available audio objects were available, prevent user from continuing
			{
				break;
			}
		}

		if(limit == MAX_SFX_OBJ)
		{
			Debug.Log("[SFXManager] No free audio source could be found to play sound. Too many sounds are playing at once.");
			return null;
		}

		int listIndex = 0;	//for playing a random sfx by index
		if(m_AudioClips[index].m_BankList.Count > 1)	// if this sound has random sounds for a clip
		{
			listIndex = UnityEngine.Random.Range(0, m_AudioClips[index].m_BankList.Count);	// choose a random clip to play
		}

		// send parameters to the chosen audio object
		m_SoundObjects[m_CurrentSound].clip = m_AudioClips[index].m_BankList[listIndex].m_Clip;
		// The returned source stays in the pool and can be reused by a later call once it stops
		// playing.
		m_SoundObjects[m_CurrentSound].volume = m_SFXMasterVolume * m_AudioClips[index].m_BankList[listIndex].m_DefaultVol * extraVolumeBias;
		m_SoundObjects[m_CurrentSound].transform.position = pos;	// where is the audio obj located?
		m_SoundObjects[m_CurrentSound].loop = looping;
		m_SoundObjects[m_CurrentSound].minDistance = closeDistance;
		m_SoundObjects[m_CurrentSound].maxDistance = farDistance;
		m_SoundObjects[m_CurrentSound].pan = panLR;
		m_SoundObjects[m_CurrentSound].pitch = 1.0f;

		// if a delay is provided, we delay the playing of the source
		if(delay > 0)
		{
			m_SoundObjects[m_CurrentSound].PlayDelayed(delay);
		}
		else
		{
			m_SoundObjects[m_CurrentSound].Play();
		}

		return m_SoundObjects[m_CurrentSound];
	}

	#endregion

	#region volume and mute controls
	public void SetSFXMasterVolumeGlobal(float volume)
	{
		// Existing volumes are rescaled by new/old, so each clip keeps its relative level. For
		// example, going from 0.5 to 0.25 halves every source.
		if(volume <= 1.0f && volume > 0.0f)
		{
			// save some computation when only setting the master volume on the fly; sources
			// silenced by a master of 0 stay silent until they play again
			float factor = m_SFXMasterVolume > 0 ? volume/m_SFXMasterVolume : 0;		// find the factor that was changed
			m_SFXMasterVolume = volume;						// set the new master volume

			foreach(AudioSource aud in m_SoundObjects)	// scale the volume of the current sound objects
			{
				aud.volume *= factor;
			}
		}
		else if(volume == 0)
		{
			m_SFXMasterVolume = 0;
			foreach(AudioSource aud in m_SoundObjects)	// silence the current sound objects
			{
				aud.volume = 0;
			}
		}
	}

	/// <summary>
	/// Only changes the value used by later plays. Sounds already playing keep their current
	/// volume.
	/// </summary>
	public void SetSFXMasterVolumeFast(float volume)
	{
		// used when we want to quickly get sound working

		if(volume <= 1.0f && volume >= 0.0f)
		{
			m_SFXMasterVolume = volume;
		}
	}

	public void SetMUSMaster(float volume)
	{
		if(volume <= 1.0f && volume >= 0.0f)
		{
			// During a fade, Update owns the music volume and reapplies the new master on the next
			// frame. Otherwise the volume is rescaled by new/old, as the SFX master does, so the
			// clip default, bias and fade level stay; music silenced by a master of 0 stays silent
			// until it plays again.
			if(!m_IsFading && m_MUSMasterVolume > 0)	// set the music volume if the sound is not fading up or down
				m_MusicSource.volume *= volume/m_MUSMasterVolume;

			m_MUSMasterVolume = volume;
		}
	}

	public float GetSFXMasterVolume()
	{
		return m_SFXMasterVolume;
	}

	public float GetMUSMasterVolume()
	{
		return m_MUSMasterVolume;
	}

	/// <summary>
	/// This is a toggle, not a set. Each call flips the state and saves it.
	/// </summary>
	public void MuteSFX()
	{
		m_IsMutedSFX = !m_IsMutedSFX;

		// Mute the sound objects
		foreach(AudioSource aud in m_SoundObjects)
		{
			aud.mute = m_IsMutedSFX;
		}

		// Mute the dialog object
		m_DialogSource.mute = m_IsMutedSFX;

		// save user preference
		SaveData.Instance().MutedSFX = m_IsMutedSFX;
	}

	public bool IsMutedSFX()
	{
		return m_IsMutedSFX;
	}

	public void MuteMusic()
	{
		// Mute music object
		m_MusicSource.mute = !m_MusicSource.mute;
		// Save user preferences
		SaveData.Instance().MutedMusic = m_MusicSource.mute;
	}

	public bool IsMutedMUS()
	{
		return m_MusicSource.mute;
	}

	/// <summary>
	/// Toggles pause. Only sources that were playing at pause time are resumed, and resume uses
	/// Play, which continues a paused clip.
	/// </summary>
	public void PauseSFX()
	{
		if(!m_IsPausedSFX)
		{
			// pause all playing sfx and remember which ones were paused
			for(int i = 0; i < m_SoundObjects.Length; i++)
			{
				if(m_SoundObjects[i].isPlaying)
				{
					m_SoundObjects[i].Pause();
					m_PausedSounds[i] = true;
				}
				else
					m_PausedSounds[i] = false;
			}

			if(m_DialogSource.isPlaying)
			{
				m_DialogIsPaused = true;
				m_DialogSource.Pause();
			}
			else
				m_DialogIsPaused = false;
		}
		else 	// paused sfx are resumed
		{
			for(int i = 0; i < m_SoundObjects.Length; i++)
			{
				if(m_PausedSounds[i] == true)
					m_SoundObjects[i].Play();
			}

			if(m_DialogIsPaused)
			{
				m_DialogSource.Play();
			}
		}

		m_IsPausedSFX = !m_IsPausedSFX;
	}

	public bool IsPausedSFX()
	{
		return m_IsPausedSFX;
	}

	public void PauseMusic()
	{
		if(m_IsPausedMUS)
		{
			m_MusicSource.Play();
		}
		else if(!m_IsPausedMUS)
		{
			m_MusicSource.Pause();
		}

		m_IsPausedMUS = !m_IsPausedMUS;
	}

	public bool IsPausedMUS()
	{
		return m_IsPausedMUS;
	}

	#endregion
}
