/*
 * Drives the in-level HUD: the altitude slider, the rev meter needle, the gesture arrow, the pause
 * menu with its browsable trick list, and the buttons that start, pause, reload or leave a level.
 * Awake picks the left or right rev meter from the handedness setting and finds the ramp x
 * positions that bound the altitude slider. Start builds the trick list from unlocked ground and
 * air tricks, and the first Update shows the skip panel and selects the first browsable trick. The
 * start of a level then runs from the skip panel through SkipPan to the placement panel, and on to
 * StartTrackMode and the rev meter.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour
{
	/// <summary>
	/// Minimum and maximum distances passed to PlaySFX for the crowd boo in TrackFailParticle.
	/// </summary>
	public float m_MinCrowdSFXDistance = 100;
	public float m_MaxCrowdSFXDistance = 400;
	
	/// <summary>
	/// float.MaxValue marks a ramp position not found yet; Awake sets start from the first Up ramp
	/// and end from the first Down ramp.
	/// </summary>
	private float m_AltitudeTrackerStart =  float.MaxValue;
	private float m_AltitudeTrackerEnd =  float.MaxValue;
	private Transform m_2DCam, m_PlayerTransform;
	private UIPanel m_StartPanel, m_SkipPanel, m_AltitudePanel;
	private UISlider m_AltitudeSlider;
	private Transform m_MenuParent;    
	private UIPanel m_MenuBG;
	private GameObject m_SoundX;
	private GameObject m_MusicX;
	
	private UIPanel m_RevMeterPanel;
	private Transform m_RevArrowTran;
	/// <summary>
	/// Z angles in degrees of the rev needle at zero and full speed; RotateRev interpolates between
	/// them through their midpoint, 349.
	/// </summary>
	private float m_ZeroSpeedRot = 242;
	private float m_MaxSpeedRot = 456;
	
	private UIPanel m_GesturePanel;
	
	private ParticleSystem m_TrackFailParticle, m_TrackWinParticle;
	// particle system for track fail.
	
	private UIScrollList m_TrickList;
	
	/// <summary>
	/// Index in m_TrickList of the trick shown in the pause menu; index 0 holds the wheelie item,
	/// and browsing stays within 1 to Count - 1.
	/// </summary>
	private int m_CurrentTrick;
	
	private SpriteText m_TrickTitle;
	
	private SpriteText m_TrickType;
	
	private GameObject m_PrevArrow;
	
	private GameObject m_NextArrow;
	
	/// <summary>
	/// Lets Update run its setup once, after Start has filled the trick list.
	/// </summary>
	bool firstUpdate = true;
	
	void Awake()
	{
		m_2DCam = GameObject.Find("CAM_GUI").transform;
		
		m_AltitudePanel = m_2DCam.FindChild( "OBJ_Altitude" ).GetComponent<UIPanel>();
		m_AltitudeSlider = m_AltitudePanel.transform.FindChild( "AltitudeSlider" ).GetComponent<UISlider>();
		
		// Left-handed play uses the left rev meter and mirrors every Translate animation of the
		// altitude panel by negating the x of both vectors, so its slide runs in the opposite
		// horizontal direction.
		if ( SaveData.Instance().LeftHanded == true )
		{
			m_RevMeterPanel = m_2DCam.FindChild( "OBJ_LRevMeter" ).GetComponent<UIPanel>();
			m_RevArrowTran = m_RevMeterPanel.transform.FindChild("RevBG").FindChild("RevArrow");

			foreach ( EZTransition et in m_AltitudePanel.Transitions.list )
			{
				for ( int i = 0; i < et.animParams.Length; ++i )
				{
					if ( et.animationTypes[i] == EZAnimation.ANIM_TYPE.Translate )
					{
						et.animParams[i].vec = new Vector3( -et.animParams[i].vec.x, et.animParams[i].vec.y, et.animParams[i].vec.z );
						et.animParams[i].vec2 = new Vector3( -et.animParams[i].vec2.x, et.animParams[i].vec2.y, et.animParams[i].vec2.z );
					}
				}
			}
		}
		else
		{
			m_RevMeterPanel = m_2DCam.FindChild( "OBJ_RRevMeter" ).GetComponent<UIPanel>();
			m_RevArrowTran = m_RevMeterPanel.transform.FindChild("RevBG").FindChild("RevArrow");
		}
		
		m_GesturePanel = m_2DCam.FindChild( "OBJ_GesturePanel" ).GetComponent<UIPanel>();
		
		m_StartPanel = m_2DCam.FindChild( "OBJ_ConfirmPlacement" ).GetComponent<UIPanel>();
		
		m_SkipPanel = m_2DCam.FindChild( "OBJ_SkipPan" ).GetComponent<UIPanel>();
		
		m_TrackFailParticle = m_2DCam.FindChild( "PTL_TrackFail" ).particleSystem;
		
		m_TrackWinParticle = m_2DCam.FindChild( "PTL_TrackWin" ).particleSystem;
		
		m_MenuParent = m_2DCam.FindChild( "OBJ_PauseMenu" );
		
		m_MenuBG =  m_2DCam.FindChild( "OBJ_PauseMenuVignette" ).GetComponent<UIPanel>();
		
		// The first child of each button is its X overlay, shown while that channel is muted.
		m_SoundX = m_MenuParent.FindChild( "SFXButton" ).GetChild( 0 ).gameObject;

		m_SoundX.SetActive( SFXManager.Instance().IsMutedSFX() );

		m_MusicX = m_MenuParent.FindChild( "MusicButton" ).GetChild( 0 ).gameObject;

		m_MusicX.SetActive( SFXManager.Instance().IsMutedMUS() );
		
		// Only the first Ramp-tagged object whose name contains Down and the first whose name
		// contains Up are used; the loop stops as soon as both are set.
		foreach( GameObject go in GameObject.FindGameObjectsWithTag( "Ramp" ) )
		{
			if ( m_AltitudeTrackerEnd == float.MaxValue && go.name.Contains( "Down" ) )
			{
				m_AltitudeTrackerEnd = go.transform.position.x;
				
				if ( m_AltitudeTrackerStart != float.MaxValue )
				{
					break;
				}
			}
			else if ( m_AltitudeTrackerStart == float.MaxValue && go.name.Contains( "Up" ) )
			{
				m_AltitudeTrackerStart = go.transform.position.x;
				
				if ( m_AltitudeTrackerEnd != float.MaxValue )
				{
					break;
				}
			}
		}
		
		// Shows the saved score for this level and a world-level title such as 2-3.
		m_2DCam.transform.FindChild( "OBJ_ScoreArea" ).FindChild( "TXT_HighScore" ).GetComponent<SpriteText>().Text = SaveData.Instance().GetScore( SaveData.Instance().CurrentWorld, SaveData.Instance().CurrentLevel ).ToString();
		m_2DCam.FindChild( "TXT_LevelTitle" ).GetComponent<SpriteText>().Text = SaveData.Instance().CurrentWorld.ToString() + "-" + SaveData.Instance().CurrentLevel.ToString();
	}
	// Use this for initialization
	void Start() 
	{
		m_PlayerTransform = GameManager.Instance().GetPlayerReference().transform;
		m_TrickList = m_2DCam.transform.FindChild( "OBJ_PauseMenu" ).FindChild( "TrickListParent" ).FindChild( "TrickScrollList" ).GetComponent<UIScrollList>();
		// The wheelie item is added first, so it sits at index 0 ahead of every unlocked trick.
		m_TrickList.AddItem( Instantiate( Resources.Load( "_Prefabs/_HUD/_HUD_Assets/_TrickList/TrickViewWheelie" ) ) as GameObject );
		foreach ( TrickData td in DataManager.Instance().GroundTricks.TrickList )
		{
			// A trick is listed once its required world and level are completed. Its prefab is
			// named TrickView plus the trick name without spaces, so a name like Back Flip loads
			// TrickViewBackFlip, and a missing prefab only logs a warning.
			if ( SaveData.Instance().HasCompletedLevel( td.WorldReq, td.LevelReq ) > 0 )
			{
				
				if ( Resources.Load( "_Prefabs/_HUD/_HUD_Assets/_TrickList/TrickView" + td.Name.Replace( " ", string.Empty ) ) != null )
				{
					GameObject go = Instantiate( Resources.Load( "_Prefabs/_HUD/_HUD_Assets/_TrickList/TrickView" + td.Name.Replace( " ", string.Empty ) ) ) as GameObject;
					// Data carries a one-letter type prefix before the upper-cased name, here G
					// for ground, which UpdateTrickList reads back.
					go.GetComponent<UIListItemContainer>().Data = "G" + td.Name.ToUpper();
					m_TrickList.AddItem( go );
				}
				else 
				{
					Debug.LogWarning( "[GUIControl] Could not find TrickView" + td.Name.Replace( " ", string.Empty ) + " in the resourses." );
				}
			}
		}
		
		foreach ( TrickData td in DataManager.Instance().AirTricks.TrickList )
		{
			if ( SaveData.Instance().HasCompletedLevel( td.WorldReq, td.LevelReq ) > 0 )
			{
				
				if ( Resources.Load( "_Prefabs/_HUD/_HUD_Assets/_TrickList/TrickView" + td.Name.Replace( " ", string.Empty ) ) != null )
				{
					GameObject go = Instantiate( Resources.Load( "_Prefabs/_HUD/_HUD_Assets/_TrickList/TrickView" + td.Name.Replace( " ", string.Empty ) ) ) as GameObject;
					// A marks air tricks in the same prefix scheme.
					go.GetComponent<UIListItemContainer>().Data = "A" + td.Name.ToUpper();
					m_TrickList.AddItem( go );
				}
				else 
				{
					Debug.LogWarning( "[GUIControl] Could not find TrickView" + td.Name.Replace( " ", string.Empty ) + " in the resourses." );
				}
			}
		}
		
		m_TrickTitle = m_TrickList.transform.parent.FindChild( "TXT_TrickTitle" ).GetComponent<SpriteText>();
		
		m_TrickType= m_TrickList.transform.parent.FindChild( "TXT_TrickType" ).GetComponent<SpriteText>();
		
		m_PrevArrow = m_TrickList.transform.parent.FindChild( "LeftTrick" ).gameObject;
		
		m_NextArrow = m_TrickList.transform.parent.FindChild( "RightTrick" ).gameObject;
		
		// This runs before m_CurrentTrick is set to 1, so it tests index 0. The previous arrow is
		// always hidden. The next arrow hides when browsing starts on the last entry, or the list
		// holds just the wheelie.
		if ( m_CurrentTrick == 0 )
		{
			m_PrevArrow.SetActive( false );
		}
		if ( m_TrickList.Count <= 2 )
		{
			m_NextArrow.SetActive( false );
		}
		
		m_CurrentTrick = 1;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if ( firstUpdate == true )
		{
			firstUpdate = false;
			
			m_SkipPanel.BringIn();
			
			// Index 1 must exist before it can be shown, so a list holding only the wheelie is not
			// scrolled.
			if ( m_TrickList.Count > 1 )
			{
				UpdateTrickList();
			}
		}

	}
	
	public void UpdateAltitude()
	{
		if ( m_AltitudeSlider != null )
		{
			// Fraction of the way from the Up ramp x to the Down ramp x, clamped to 0..1; with
			// start 100, end 500 and the player at 300 the slider reads 0.5.
			m_AltitudeSlider.Value = Mathf.Clamp01( ( m_PlayerTransform.position.x - m_AltitudeTrackerStart) / ( m_AltitudeTrackerEnd - m_AltitudeTrackerStart ) );
		}
	}
	
	void ButtonClick()
	{
		SFXManager.Instance().PlaySFX( "ButtonClick", Vector3.zero, 0, false, 0, 0, 0, 0.65f );
	}
	
	/// <summary>
	/// Scrolls to m_CurrentTrick and splits its Data: the first character picks the type label, and
	/// any character other than G shows AIR. The rest of the string is the title, so GBACK FLIP
	/// shows BACK FLIP and (GROUND).
	/// </summary>
	void UpdateTrickList()
	{
		m_TrickList.ScrollToItem( m_CurrentTrick, 0.01f);
	
		UIListItemContainer item = m_TrickList.GetItem( m_CurrentTrick ) as UIListItemContainer;
	
		if ( item.Data.ToString()[ 0 ] == 'G' )
		{
			m_TrickType.Text = "(GROUND)";
		}
		else 
		{
			m_TrickType.Text = "(AIR)";
		}
	
		m_TrickTitle.Text = item.Data.ToString().Remove( 0, 1 );
	}
	
	/// <summary>
	/// The 214 degree sweep from 242 to 456 is split at the midpoint 349 into two 107 degree
	/// slerps, because a single Slerp would take the shorter 146 degree way round. Each half maps
	/// its half of percentage onto 0..1: 0.75 gives t 0.5 between 349 and 456, about 402.5 degrees.
	/// The needle's current x and y angles are kept.
	/// </summary>
	public void RotateRev( float percentage )
	{		
		if ( percentage > 0.5f )
		{
			m_RevArrowTran.localRotation = Quaternion.Slerp( Quaternion.Euler( new Vector3( m_RevArrowTran.localEulerAngles.x, m_RevArrowTran.localEulerAngles.y, ( m_MaxSpeedRot + m_ZeroSpeedRot ) * 0.5f) ), Quaternion.Euler( new Vector3( m_RevArrowTran.localEulerAngles.x, m_RevArrowTran.localEulerAngles.y, m_MaxSpeedRot ) ), ( ( percentage - 0.5f ) * 2 ) );
		}
		else 
		{
			m_RevArrowTran.localRotation = Quaternion.Slerp( Quaternion.Euler( new Vector3( m_RevArrowTran.localEulerAngles.x, m_RevArrowTran.localEulerAngles.y, m_ZeroSpeedRot ) ), Quaternion.Euler( new Vector3( m_RevArrowTran.localEulerAngles.x, m_RevArrowTran.localEulerAngles.y, ( m_MaxSpeedRot + m_ZeroSpeedRot ) * 0.5f ) ), ( percentage * 2 ) );
		}
	}
	
	public void BringInRev()
	{
		m_RevMeterPanel.BringIn();
	}
	
	public void DismissRev()
	{
		m_RevMeterPanel.Dismiss();
	}
	
	public void BringInGesture( int rotation )
	{
		m_GesturePanel.BringIn();
		
		// The arrow's z angle is 90 minus the rotation reduced modulo 360, so rotation 90 points
		// it at 0 and rotation 0 at 90; C# keeps the sign, so -90 gives 180.
		m_GesturePanel.transform.FindChild( "GestureArrow" ).eulerAngles = new Vector3( 0, 0, 90 - ( rotation % 360 ) );
	}
	
	public void DismissGesture()
	{
		m_GesturePanel.Dismiss();
	}
	
	public void TrackFailParticle( Vector3 playerPos )
	{
		m_TrackFailParticle.Play( true );
		
		SFXManager.Instance().PlaySFX( "CrowdBoo", playerPos, 0, false, m_MinCrowdSFXDistance, m_MaxCrowdSFXDistance, 0, 1 );
	}
	
	public void StartAltitude()
	{
	}
	
	public void EndAltitude()
	{
	}
	
	/// <summary>
	/// Hides the rev meter in the same way as DismissRev.
	/// </summary>
	public void RemoveGas()
	{
		m_RevMeterPanel.Dismiss();
	}
	
	public void TrackWinParticle( Vector3 playerPos )
	{
		m_TrackWinParticle.Play( true );
	}
	
	/// <summary>
	/// Moves forward only while a later item exists and shows the previous arrow again; the next
	/// arrow is hidden on reaching the last index.
	/// </summary>
	void NextTrick()
	{
		if ( m_CurrentTrick < m_TrickList.Count - 1 )
		{
			++m_CurrentTrick;
			
			UpdateTrickList();
			
			if ( !m_PrevArrow.activeSelf )
			{
				m_PrevArrow.SetActive( true );
			}
		}
		
		if ( m_CurrentTrick == m_TrickList.Count - 1 )
		{
			m_NextArrow.SetActive( false );
		}
	}
	
	/// <summary>
	/// Stops at index 1, so browsing never selects the wheelie at index 0.
	/// </summary>
	void PrevTrick()
	{
		if ( m_CurrentTrick > 1 )
		{
			--m_CurrentTrick;
			
			UpdateTrickList();
			
			if ( !m_NextArrow.activeSelf )
			{
				m_NextArrow.SetActive( true );
			}
		}
		
		if ( m_CurrentTrick == 1 )
		{
			m_PrevArrow.SetActive( false );
		}
	}
	
	void MuteMusic()
	{
		SFXManager.Instance().MuteMusic();
		
		// Re-reads the mute state after toggling so the X overlay matches it.
		m_MusicX.SetActive( SFXManager.Instance().IsMutedMUS() );

		ButtonClick();
	}
	
	void MuteSound()
	{
		SFXManager.Instance().MuteSFX();
		
		m_SoundX.SetActive( SFXManager.Instance().IsMutedSFX() );
	}
	
	/// <summary>
	/// With a mouse the finger id passed is -1. On touch, only the first touch that began this
	/// frame is passed, and nothing happens if none began.
	/// </summary>
	void GoButton()
	{
		if ( GameManager.Instance().IsMouse() == true )
		{
			m_PlayerTransform.GetComponent<PlayerController>().GoButtonPressed( -1 );
		}
		else
		{
			for ( int i = 0; i < Input.touchCount; ++i )
			{
				if ( Input.touches[i].phase == TouchPhase.Began )
				{
					m_PlayerTransform.GetComponent<PlayerController>().GoButtonPressed( Input.touches[i].fingerId );
					break;
				}
			}
		}
	}
	
	void StartTrackMode()
	{
		// Ignored while the opening camera pan runs; otherwise the player enters track mode and
		// the rev meter replaces the placement panel.
		if ( Camera.main.GetComponent<CameraController>().StartingCamPanActive == false )
		{
			m_PlayerTransform.GetComponent<PlayerController>().StartTrackMode();
			
			m_RevMeterPanel.BringIn();
			
			m_StartPanel.Dismiss();
			ButtonClick();
		}
	}
	
	/// <summary>
	/// Speeds up the camera pan and swaps the skip panel for the placement confirmation panel,
	/// which StartTrackMode later dismisses.
	/// </summary>
	public void SkipPan()
	{
		CameraController.DoubleSpeed();
		
		m_SkipPanel.Dismiss();
		
		m_StartPanel.BringIn();
		
		ButtonClick();
	}
	
	void PauseMenuIn()
	{
		// Ignored during a scene fade. The trick list is refreshed before the menu panels come in,
		// then the game is paused and PauseSFX is called.
		if (TransitionManager.Instance().IsFading == false)
		{
			if ( m_TrickList.Count > 1 )
			{
				UpdateTrickList();
			}
			foreach( Transform t in m_MenuParent )
			{
				t.GetComponent<UIPanel>().BringIn();
			}
			m_MenuBG.BringIn();
		
			GameManager.Instance().SetPause( true );
		
			SFXManager.Instance().PauseSFX(  );
		
			ButtonClick();
		}
	}
	
	void PauseMenuOut()
	{
		if (TransitionManager.Instance().IsFading == false)
		{
			foreach( Transform t in m_MenuParent )
			{
			
				t.GetComponent<UIPanel>().Dismiss();
			
				// Only children whose name contains Exit get OnMenuDismissComplete attached as a
				// temporary transition delegate.
				if ( t.name.Contains( "Exit" ) )
				{
					t.GetComponent<UIPanel>().AddTempTransitionDelegate( OnMenuDismissComplete );
				}
			}
		
			m_MenuBG.Dismiss();
		
			GameManager.Instance().SetPause( false );
		
			SFXManager.Instance().PauseSFX(  );
		
			ButtonClick();
		}
	}
	
	void ReloadLevel()
	{
		if ( TransitionManager.Instance().IsFading == false )
		{
			ButtonClick();
			// Fades back into the scene already loaded, which restarts the level.
			TransitionManager.Instance().FadeToScene( Application.loadedLevelName, 0, 0.66f, 0.66f, 0, false );
		}
	}

	public void FlipSpeedometer()
	{
		// Rotates the rev meter 180 degrees about the vertical axis through the GUI camera's x and
		// y, which moves it to the mirrored side of the screen. The needle's parent is then turned
		// a further 180 degrees about y, with its x and z set to zero.
		m_RevMeterPanel.transform.RotateAround( new Vector3( m_2DCam.transform.position.x, m_2DCam.transform.position.y, m_RevMeterPanel.transform.position.z ), Vector3.up, 180 );
		
		m_RevArrowTran.parent.eulerAngles = new Vector3( 0, m_RevArrowTran.parent.eulerAngles.y + 180, 0 );
	}
	
	void BackToFrontEnd()
	{
		if (TransitionManager.Instance().IsFading == false)
		{
			// NEXT_MODEL is set before the fade starts, so it is already in place when the
			// FrontEnd scene loads.
			FrontEnd.NEXT_MODEL = FrontEnd.eStartingModel.LEVELS;
			TransitionManager.Instance().FadeToScene( "FrontEnd", 0, 0.667f, 0.667f ,0, false );
			ButtonClick();
		}
	}
	
	void BackToShop()
	{
		if (TransitionManager.Instance().IsFading == false)
		{
			FrontEnd.NEXT_MODEL = FrontEnd.eStartingModel.SHOP;
			TransitionManager.Instance().FadeToScene( "FrontEnd", 0, 0.667f, 0.667f ,0, false );
			ButtonClick();
		}
	}
	
	void NextLevel()
	{
		GameManager.Instance().ToNextLevel();
		
		ButtonClick();
	}
	
	void OnMenuDismissComplete( UIPanelBase panel, EZTransition transition )
	{

		if (TransitionManager.Instance().IsFading == false)
		{
		}
	}
} // end of class GUIControl
