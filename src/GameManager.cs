/*
 * Per-scene game manager, reached through a lazily created singleton. It holds the player
 * reference, the score and the pause flag, and tells subscribers about pause changes through
 * delegates. Awake picks a cutscene clip name from the screen aspect ratio. Start then plays the
 * world's music and ambience, and may start an intro cutscene that keeps the game paused until it
 * ends. ToNextLevel moves the SaveData world/level to the next level and fades to that scene.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public delegate void OnPauseDelegate();
	/// <summary>
	/// Multicast delegate, invoked only when the pause state turns on; AddPauseDelegate combines
	/// subscribers.
	/// </summary>
	private OnPauseDelegate PauseDelegate;
	
	public delegate void OnUnpauseDelegate();
	private OnUnpauseDelegate UnpauseDelegate;
			
	void Start()
	{
        // World and level are 1-based; GetStars and ToNextLevel index lists with value - 1.
        int world = SaveData.Instance().CurrentWorld;
        int cLevel = SaveData.Instance().CurrentLevel;
		// World 2 plays "World2Music".
		string music = "World"+world;
		if(Application.loadedLevelName != "FrontEnd")
		{
			SFXManager.Instance().PlayMusic(music + "Music", 0.5f);
			
			if(Application.loadedLevelName != "Credits")
            {
                if (world == 4)
                {
                    SFXManager.Instance().AddAmbient("NascarAnnouncer", 15, 3, 14, 1.0f);
                    SFXManager.Instance().AddAmbient("NascarCars", 10, 4, 0, 0.13f);
                    SFXManager.Instance().PlaySFX("CrowdAmbience", Vector3.zero, 0, true, 0, 0, 0, Random.Range(0.2f, 0.3f));
                }

                // ToNextLevel resets CurrCamPanPos to Vector3.one, so this holds on a level
                // entered from there. The prefab for world 2, level 3 is
                // "_Prefabs/_Cutscenes/OBJ_Cutscene2-3".
                if (SaveData.Instance().CurrCamPanPos == Vector3.one && Resources.Load("_Prefabs/_Cutscenes/OBJ_Cutscene"+world+"-"+cLevel) != null)
                {
                    mCutscene = Instantiate(Resources.Load("_Prefabs/_Cutscenes/OBJ_Cutscene" + world + "-" + cLevel)) as GameObject;
                    // The clip name comes from CUTSCENE_RATIO, which Awake sets before Start runs.
                    mCutscene.animation.Play(CUTSCENE_RATIO);

                    mCutscene.transform.FindChild("OBJ_SkipCutscene").GetComponent<UIButton>().scriptWithMethodToInvoke = this;
                    Camera cam = GameObject.Find("CAM_GUI").camera;
                    // Left edge of the GUI camera's view (x minus orthoSize * aspect), plus 1.1
                    // times the skip button's half-width; y likewise sits below the top edge. With
                    // camera x 0, size 10, aspect 1.5 and extents.x 2, the left edge is -15 and x
                    // is -12.8.
                    float x = (cam.transform.position.x - ((cam.orthographicSize * cam.aspect) - (mCutscene.transform.FindChild("OBJ_SkipCutscene").renderer.bounds.extents.x * 1.1f)));
                    float y = (cam.transform.position.y + (cam.orthographicSize - (mCutscene.transform.FindChild("OBJ_SkipCutscene").renderer.bounds.extents.y * 1.1f)));
                    float z = (mCutscene.transform.FindChild("OBJ_SkipCutscene").transform.position.z);

                    mCutscene.transform.FindChild("OBJ_SkipCutscene").transform.position = new Vector3(x, y, z);
                    // SetPause calls into mHillBill, so SetPlayerReference must already have been
                    // called.
                    SetPause(true);
                }
            }
		}
	}
	
	public void AddPauseDelegate(OnPauseDelegate del)
	{
		PauseDelegate += del;
	}
	
	public void AddUnpauseDelegate(OnUnpauseDelegate del)
	{
		UnpauseDelegate += del;
	}
	
	#region Singleton:GameManager
    static GameObject go_Instance;
    static GameManager s_Instance;


    /// <summary>
    /// Finds or creates "MAN_GameManager", reuses its component or adds one, and caches both in
    /// statics.
    /// </summary>
    public static GameManager Instance( )
    {
        if( s_Instance == null )
        {
            if (go_Instance == null)
            {
                go_Instance = GameObject.Find("MAN_GameManager");
                if (go_Instance == null)
                {
                    go_Instance = new GameObject("MAN_GameManager");
                }
            }

            if( go_Instance.GetComponent<GameManager>() == null )
            {
                s_Instance = go_Instance.AddComponent<GameManager>();   
            }
            else
            {
                s_Instance = go_Instance.GetComponent<GameManager>();
            }
        }

        return s_Instance;
    }
	#endregion
	
	void Update()
	{
		// Freezes the cutscene clip while a fade runs. When the clip stops playing, it ends the
		// cutscene; SkipCutscene nulls mCutscene, so this happens once.
		if(mCutscene != null && mCutscene.activeSelf)
		{
            if (!TransitionManager.Instance().IsFading)
            {
                mCutscene.animation[CUTSCENE_RATIO].speed = 1;
            }
            else
            {
                mCutscene.animation[CUTSCENE_RATIO].speed = 0;
            }

			if(!mCutscene.animation.isPlaying)
			{
				SkipCutscene();
			}	
		}
	}

    public void SetPlayerReference( PlayerController player )
    {
        mHillBill = player;
    }
    public PlayerController GetPlayerReference()
    {
        return mHillBill;
    }

    public int GetCurrentLevel()
    {
		return SaveData.Instance().CurrentLevel;
    }

    public void AddScore( int points )
    {
        mCurrentScore += points;
        ScoreTracker.ScoreChanged();
    }

    public int GetScore()
    {
        return mCurrentScore;
    }

    public void SetScore(int score)
    {
        mCurrentScore = score;
        ScoreTracker.ScoreChanged();
    }

    public bool IsMouse()
    {
        // True in the editor and in the Flash, desktop and desktop web players.
        return (Application.isEditor || Application.platform == RuntimePlatform.FlashPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer );
    }

    public bool IsPaused()
    {
        return mPauseMenu;
    }

    /// <summary>
    /// Only a real change calls the player and the delegates; repeating the current value only
    /// stores the flag again.
    /// </summary>
    public void SetPause( bool pause )
    {
        if( pause && !mPauseMenu )
        {
            mHillBill.PausePlayer();
			if(PauseDelegate != null)
			{
				PauseDelegate();
			}
        }
        else if( !pause && mPauseMenu )
        {
            mHillBill.UnpausePlayer();
			if(UnpauseDelegate != null)
			{
				UnpauseDelegate();
			}
        }

        mPauseMenu = pause;
    }

    // returns how many stars the current score earns on the current level
    public int GetStars()
    {
        int returnVal = 0;
        // Counts thresholds met, in any order: thresholds [100, 200, 300] with a score of 250 give
        // 2 stars.
        int[] levelScores = DataManager.Instance().Worlds.WorldList[SaveData.Instance().CurrentWorld-1].Levels[SaveData.Instance().CurrentLevel-1].Scores.ToArray();
        foreach( int score in levelScores )
        {
            if( mCurrentScore >= score )
            {
                returnVal++;
            }
        }

        return returnVal;
    }

	/// <summary>
	/// Does nothing during a fade. Past a world's last level it moves to level 1 of the next world;
	/// past the last world it fades to Credits. With 5 levels in world 1, finishing level 5 loads
	/// "LVL_2-1".
	/// </summary>
	public void ToNextLevel()
	{
        if (TransitionManager.Instance().IsFading)
        {
            return;
        }

        int world = SaveData.Instance().CurrentWorld;
        if (SaveData.Instance().CurrentLevel + 1 > DataManager.Instance().Worlds.WorldList[world - 1].Levels.Count )
        {
            if (SaveData.Instance().CurrentWorld + 1 <= DataManager.Instance().Worlds.WorldList.Count )
            {
                SaveData.Instance().CurrentWorld += 1;
                SaveData.Instance().CurrentLevel = 1;
            }
            else
            {
                TransitionManager.Instance().FadeToScene("Credits", 0.0f, ( 0.667f), 0.667f , 0 ,false );
                SaveData.Instance().CurrLevelPlacement = Vector3.one;
                SaveData.Instance().CurrCamPanPos = Vector3.one;
                SaveData.Instance().CurrLevelOrthoSize = 45f;
                return;
            }
        }
        else
        {
            SaveData.Instance().CurrentLevel += 1;
        }

        // Resets the placement, camera pan and ortho size for the new level; the pan reset is what
        // lets Start play that level's cutscene.
        SaveData.Instance().CurrLevelPlacement = Vector3.one;
        SaveData.Instance().CurrCamPanPos = Vector3.one;
        SaveData.Instance().CurrLevelOrthoSize = 45f;

        TransitionManager.Instance().FadeToScene("LVL_" + SaveData.Instance().CurrentWorld + "-" + SaveData.Instance().CurrentLevel, 0.0f, (0.667f), 0.667f, 0,false);
	}

    /// <summary>
    /// Static clip name shared by every instance; it stays empty until an Awake has run.
    /// </summary>
    static string CUTSCENE_RATIO = "";
    public static string CutsceneAnimName
    {
        get
        {
            return CUTSCENE_RATIO;
        }
    }
    /// <summary>
    /// 1-based; an out-of-range number returns an error text instead of throwing.
    /// </summary>
    string GetWorldFromNum(int i)
    {
        if(i > 0 && i <= DataManager.Instance().Worlds.WorldList.Count)
        {
            return DataManager.Instance().Worlds.WorldList[i-1].Name;
        }
        return "ERROR: The world number was out of bounds";
    }
	void Awake()
	{
			// Above 1.5 picks "16:9", above 4:3 up to 1.5 picks "3:2", and the rest get "4:3". So
			// 1920x1080 (1.78) gives "16:9", 960x640 (exactly 1.5) gives "3:2", and 1024x768 gives
			// "4:3".
			if((float)Screen.width/Screen.height > 1.5f)
			{
                CUTSCENE_RATIO = "16:9";
            }
            else if ((float)Screen.width / Screen.height > 1.3333334f)
            {
                CUTSCENE_RATIO = "3:2";
            }
            else
            {
                CUTSCENE_RATIO = "4:3";
            }
	}
	
	/// <summary>
	/// Brings in the background panel with a one-off transition callback, and drops mCutscene so
	/// Update stops checking it.
	/// </summary>
	void SkipCutscene()
	{
        GameObject backGround = mCutscene.transform.FindChild("OBJ_Background").gameObject;
        UIPanel panel = backGround.GetComponent<UIPanel>();
        panel.AddTempTransitionDelegate(FadeOutCutsceneBG);
        panel.BringIn();
        mCutscene = null;
	}

    /// <summary>
    /// Detaches the panel before the cutscene root is deactivated, so hiding the parent does not
    /// hide the panel. It then dismisses the panel, disables its collider and unpauses the game.
    /// </summary>
    void FadeOutCutsceneBG( UIPanelBase panelBase , EZTransition transition )
    {
        GameObject parent = panelBase.transform.parent.gameObject;
        panelBase.transform.parent = null;
        panelBase.Dismiss();
        panelBase.collider.enabled = false;
        parent.SetActive(false);
        SetPause(false);

    }

	void DeactivatePanel(UIPanelBase panelBase , EZTransition transition )
	{
		panelBase.gameObject.SetActive(false);
	}

	GameObject mCutscene;
	private PlayerController mHillBill;
	bool mPauseMenu = false;
	
	private int mCurrentLevel = 1;
	int mCurrentScore	= 0;
}
