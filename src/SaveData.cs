/*
 * Stores player progress and settings in PreviewLabs PlayerPrefs under string keys. They are
 * reached through one component on a persistent GameObject that Instance finds or creates.
 * Ownership, selections, currency, per-level scores and stars, camera and character placement and
 * option flags each map to keys, some built from ids such as OwnsBike3. Reads fall back to the
 * given defaults when a key is absent. Flush is called after leaving a level scene, on quit, on
 * request and after deleting everything.
 */
using System;
using PreviewLabs;
using UnityEngine;
using System.Xml.Serialization;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SaveData : MonoBehaviour {
    // Cache Access
    private static SaveData s_Instance;
    public SaveData() {}
    private static GameObject go_Instance = null;

    /// <summary>
    /// Resolves lazily. It reuses a GameObject named MAN_SaveData if one exists, otherwise creates
    /// it, and marks it to survive scene loads. It then takes that object's SaveData or adds one,
    /// and later calls return the cached reference.
    /// </summary>
    public static SaveData Instance() {
        if (s_Instance == null) {
            if (go_Instance == null) {
                go_Instance = GameObject.Find("MAN_SaveData");
                if (go_Instance == null) {
                    go_Instance = new GameObject("MAN_SaveData");
                }
            }
            DontDestroyOnLoad(go_Instance);
            if(go_Instance.GetComponent<SaveData>() == null) {
                s_Instance = go_Instance.AddComponent<SaveData>();
            }
            else {
                s_Instance = go_Instance.GetComponent<SaveData>();
            }
        }
        return s_Instance;
    }
	
	/// <summary>
	/// Runs whenever this component is created, so bike 1 and costume 1 are marked owned again each
	/// time, matching the default of 1 for CurrBikeID and CurrCostumeID.
	/// </summary>
	void Awake () {
        //Unlock default bike and costume as they are not available in store
        SetOwnsBike(1, true);
        SetOwnsCostume(1, true);
        
	}

    void OnLevelWasLoaded()
    {
        // Flushes only when TransitionManager's LastScene contains LVL, so values written during a
        // level are flushed once the player leaves it.
        if (TransitionManager.Instance().LastScene.Contains("LVL"))
        {
            PlayerPrefs.Flush();
        }
    }

    void OnApplicationQuit()
    {
        
        FlurryAgent.Instance.onEndSession();
        
        PlayerPrefs.Flush();
    }

    public void SendSavesToFile()
    {
        PlayerPrefs.Flush();
    }

    /// <summary>
    /// Removes every key and then flushes, so afterwards every getter returns its default until
    /// values are set again.
    /// </summary>
    public void DeleteSaveData()
    {
        
            PlayerPrefs.SetInt("DELETE SAVE", 1);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Flush();

        

    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing ends the FlurryAgent session and resuming starts a new one, so both pause and
        // quit close it.
        if (pauseStatus == true)
        {
            FlurryAgent.Instance.onEndSession();
        }
        else
        {
            FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
        }
    }

    public void SetHasBoughtGame(bool has)
    {
        // Booleans are stored as 1 or 0, and the getters treat any nonzero value as true.
        if(has)
            PlayerPrefs.SetInt("BoughtGame", 1);
        else
            PlayerPrefs.SetInt("BoughtGame", 0);
    }
    public bool HasBoughtGame()
    {
        if (PlayerPrefs.GetInt("BoughtGame", 0) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each id gets its own key, so id 3 is OwnsBike3, and an unset key reads as not owned.
    /// </summary>
    public void SetOwnsBike(int id, bool has)
    {
        if(has)
            PlayerPrefs.SetInt("OwnsBike" + id, 1);
        else
            PlayerPrefs.SetInt("OwnsBike" + id, 0);
    }
    public bool GetOwnsBike(int id)
    {
        if (PlayerPrefs.GetInt("OwnsBike" + id, 0) != 0)
        {
            return true;
        }
        return false;

    }

    public void SetOwnsCostume(int id, bool has)
    {
        if(has)
            PlayerPrefs.SetInt("OwnsCostume" + id, 1);
        else
            PlayerPrefs.SetInt("OwnsCostume" + id, 0);
    }
    public bool GetOwnsCostume(int id)
    {
        if (PlayerPrefs.GetInt("OwnsCostume" + id, 0) != 0)
        {
            return true;
        }
        return false;
    }

    public int CurrCostumeID
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentCostume", 1);
        }
        set
        {
            PlayerPrefs.SetInt("CurrentCostume", value);
        }
    }
    public int CurrBikeID
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentBike", 1);
        }
        set
        {
            PlayerPrefs.SetInt("CurrentBike", value);
        }
    }
    public int SpangledBucks
    {
        get
        {
            return PlayerPrefs.GetInt("SpangledBucks", 0);
        }
        set
        {
            PlayerPrefs.SetInt("SpangledBucks", value);
        }
    }

	//World Info
	public int GetScore(int world, int level){ return PlayerPrefs.GetInt("LevelScore" + world + "-" + level, 0);}
	/// <summary>
	/// Keys join world and level with a dash, so world 2 level 5 is LevelScore2-5, and levels never
	/// scored read 0.
	/// </summary>
	public void SetScore(int world, int level, int score){ PlayerPrefs.SetInt("LevelScore" + world + "-" + level, score); }

    /// <summary>
    /// Returns the star count stored by SetLevelCompletion for that world and level, or 0 when none
    /// is stored.
    /// </summary>
    public int HasCompletedLevel(int world, int level) { return PlayerPrefs.GetInt("LevelCompleted" + world + "-" + level, 0);}
    public void SetLevelCompletion(int world, int level, int stars) { PlayerPrefs.SetInt("LevelCompleted" + world + "-" + level, stars); }
	
	// Level Back End Data
	// Camera
	public Vector3 CurrCamPanPos
	{ 
		// Each axis has its own key defaulting to 1, so an unsaved position reads as (1, 1, 1).
		get {return new Vector3(PlayerPrefs.GetFloat("CamPosX",1), PlayerPrefs.GetFloat("CamPosY",1), PlayerPrefs.GetFloat("CamPosZ",1));}
		set
		{	PlayerPrefs.SetFloat("CamPosX",value.x);
			PlayerPrefs.SetFloat("CamPosY",value.y);
			PlayerPrefs.SetFloat("CamPosZ",value.z);
		}
	}
	public float CurrLevelOrthoSize
	{ 	get {return PlayerPrefs.GetFloat("OrthoSize",45f);}
		set	{	PlayerPrefs.SetFloat("OrthoSize",value);}
	}
	
	// Character
	public Vector3 CurrLevelPlacement
	{ 
		get {return new Vector3(PlayerPrefs.GetFloat("PlacementX",1), PlayerPrefs.GetFloat("PlacementY",1), PlayerPrefs.GetFloat("PlacementZ",1));}
		set
		{	PlayerPrefs.SetFloat("PlacementX",value.x);
			PlayerPrefs.SetFloat("PlacementY",value.y);
			PlayerPrefs.SetFloat("PlacementZ",value.z);
		}
	}
	
	// Level
    public int CurrentLevel { get { return PlayerPrefs.GetInt("CurrentLevel", 1); } set { if (value > 0) PlayerPrefs.SetInt("CurrentLevel", value); } }
    /// <summary>
    /// Both setters ignore zero or negative values and leave the stored number unchanged, and reads
    /// default to 1.
    /// </summary>
    public int CurrentWorld { get { return PlayerPrefs.GetInt("CurrentWorld", 1); } set { if (value > 0) PlayerPrefs.SetInt("CurrentWorld", value); } }
	
	
	public bool LeftHanded
	{ 
		get 
		{
            if (PlayerPrefs.GetInt("LeftHanded", 0) == 0) return false;
            
            return true;
		}
		set
		{
			if(!value) {PlayerPrefs.SetInt("LeftHanded",0); }
			else {PlayerPrefs.SetInt("LeftHanded",1); }
			
		}
	}
	
	public bool MutedSFX
	{
		get
		{
			if(PlayerPrefs.GetInt("MutedSFX",0) == 0) return false;
			
			return true;
		}
		set
		{
			if(!value) {PlayerPrefs.SetInt("MutedSFX",0); }
			else {PlayerPrefs.SetInt("MutedSFX",1); }
			
		}
	}
	
	public bool MutedMusic
	{
		get
		{
			// Music uses the key MutedMUS rather than the property name.
			if(PlayerPrefs.GetInt("MutedMUS",0) == 0) return false;
			
			return true;
		}
		set
		{
			if(!value) {PlayerPrefs.SetInt("MutedMUS",0); }
			else {PlayerPrefs.SetInt("MutedMUS",1); }
			
		}
	}
}
