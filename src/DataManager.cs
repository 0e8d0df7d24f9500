/*
 * Loads the game's static XML data once per run and exposes it through a lazily created singleton.
 * Instance() finds or creates the MAN_DataManager object, attaches this component and keeps it
 * across scene loads. When Unity adds the component it runs Awake, so a newly added instance reads
 * each collection from Resources before Instance() returns it. The zoom properties combine this
 * data with SaveData's current world and level to give per-level camera settings.
 */
using UnityEngine;

public class DataManager : MonoBehaviour 
{
	/// <summary>
	/// Cached component; while it is null, Instance() rebuilds it from go_Instance.
	/// </summary>
	private static DataManager s_Instance;
	
	/// <summary>
	/// Resources-relative paths without extension, each loaded as a TextAsset in Awake.
	/// </summary>
	public string m_WorldsFilePath = "_XML/Worlds";
	public string m_ShopFilePath = "_XML/Shop";
	public string m_AirTrickFilePath = "_XML/TricksAir";
	public string m_GroundTrickFilePath = "_XML/TricksGround";
	public string m_SocialFilePath = "_XML/Social";

	private SocialPostCollection m_SocialData;
	private WorldsCollection m_Worlds;
	private ShopCollection m_Shop;
	private TrickCollection m_AirTricks;
	private TrickCollection m_GroundTricks;
	
	private static GameObject go_Instance = null;
	
	/// <summary>
	/// Reuses an existing MAN_DataManager object in the scene before creating one, and reuses its
	/// DataManager component if present, so repeated calls never attach a second component.
	/// DontDestroyOnLoad keeps the object, and the data it loaded, alive across scene changes.
	/// </summary>
	public static DataManager Instance() 
	{
		if ( s_Instance == null )
		{
			if ( go_Instance == null )
			{
				go_Instance = GameObject.Find( "MAN_DataManager" );
				if( go_Instance == null )
				{
					go_Instance = new GameObject( "MAN_DataManager" );
				}	
			}

			if ( go_Instance.GetComponent<DataManager>() == null )
			{
				s_Instance = go_Instance.AddComponent<DataManager>();
			}
			else
			{
				s_Instance = go_Instance.GetComponent<DataManager>();	
			}
			DontDestroyOnLoad( go_Instance );
		}
		
		return s_Instance;
	}
	
	public SocialPostCollection SocialData
	{
		get { return m_SocialData; }
	}
	
	public WorldsCollection Worlds
	{
		get { return m_Worlds; }	
	}
	
	public ShopCollection Shop
	{
		get { return m_Shop; }	
	}
	
	public TrickCollection AirTricks
	{
		get { return m_AirTricks; }	
	}
	
	public TrickCollection GroundTricks
	{
		get { return m_GroundTricks; }	
	}
	
	void Awake()
	{
		//LOAD SOCIAL DATA
		m_SocialData = new SocialPostCollection();
		// The collection is created empty first, so a missing file leaves an empty collection in
		// place and only logs an error; each file below follows the same pattern.
		if( Resources.Load( m_SocialFilePath) != null )
		{
			m_SocialData = m_SocialData.DeserializeFromString( (Resources.Load( m_SocialFilePath ) as TextAsset).text );
		}
		else
		{
			Debug.LogError( "[DataManager] Social xml path returned null" );
		}
		
		//LOAD WORLDS
		m_Worlds = new WorldsCollection();
		if( Resources.Load( m_WorldsFilePath) != null )
		{
			m_Worlds = m_Worlds.DeserializeFromString( (Resources.Load( m_WorldsFilePath ) as TextAsset).text );
		}
		else
		{
			Debug.LogError( "[DataManager] Worlds xml path returned null" );
		}
		
		//LOAD SHOP
		m_Shop = new ShopCollection();
		if( Resources.Load( m_ShopFilePath) != null )
		{
			m_Shop = m_Shop.DeserializeFromString( (Resources.Load( m_ShopFilePath ) as TextAsset).text );
		}
		else
		{
			Debug.LogError( "[DataManager] Shop xml path returned null" );
		}
		
		//LOAD AIR TRICKS
		m_AirTricks = new TrickCollection();
		if( Resources.Load( m_AirTrickFilePath ) != null )
		{
			m_AirTricks = m_AirTricks.DeserializeFromString( (Resources.Load( m_AirTrickFilePath ) as TextAsset).text );
		}
		else
		{
			Debug.LogError( "[DataManager] Shop xml path returned null" );
		}
		
		//LOAD GROUND TRICKS
		m_GroundTricks = new TrickCollection();
		if( Resources.Load( m_GroundTrickFilePath ) != null )
		{
			m_GroundTricks = m_GroundTricks.DeserializeFromString( (Resources.Load( m_GroundTrickFilePath ) as TextAsset).text );
		}
		else
		{
			Debug.LogError( "[DataManager] Shop xml path returned null" );
		}
	}
	
	public float CurrMaxZoom
	{
		// CurrentWorld is 1-based while WorldList is 0-based, so world 2 reads WorldList[1]. The
		// level is matched by its ID rather than its position, and SaveData is read again on every
		// get.
		get { return Worlds.WorldList[ SaveData.Instance().CurrentWorld - 1].GetLevelByID( SaveData.Instance().CurrentLevel ).MaxZoomDist; }
	}
	
	public float CurrMinZoom
	{
		get { return Worlds.WorldList[ SaveData.Instance().CurrentWorld - 1].GetLevelByID( SaveData.Instance().CurrentLevel ).MinZoomDist; }
	}
	
	public float CurrZoomSpeed
	{
		get { return Worlds.WorldList[ SaveData.Instance().CurrentWorld - 1].GetLevelByID( SaveData.Instance().CurrentLevel ).ZoomSpeed; }
	}
	
	void Update ()
	{
		
	}
}
