using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton over the Google in-app billing plug-in. It starts billing once, then hands the
/// plug-in's answers, which come on a later frame, to the registered buy and query delegates.
/// </summary>
public class InAppBilling : MonoBehaviour
{
	/// <summary>
	/// error is null on success; purchase is null on failure.
	/// </summary>
	public delegate void BuyDelegate( string error, GooglePurchase purchase );

	/// <summary>
	/// error is null on success; both lists are null on failure.
	/// </summary>
	public delegate void QueryDelegate( string error, List<GooglePurchase> purchases, List<GoogleSkuInfo> skus );

	static InAppBilling s_Instance = null;
	static GameObject go_Instance = null;

	BuyDelegate m_BuyDelegate;
	QueryDelegate m_QueryDelegate;

	bool m_IsInitialized = false;

	/// <summary>
	/// Finds or creates the MAN_InAppBilling object, reuses its component if there is one, and
	/// keeps it across scene loads.
	/// </summary>
	public static InAppBilling Instance()
	{
		if ( s_Instance == null )
		{
			if ( go_Instance == null )
			{
				go_Instance = GameObject.Find( "MAN_InAppBilling" );
				if ( go_Instance == null )
				{
					go_Instance = new GameObject( "MAN_InAppBilling" );
				}
			}

			if ( go_Instance.GetComponent<InAppBilling>() == null )
			{
				s_Instance = go_Instance.AddComponent<InAppBilling>();
			}
			else
			{
				s_Instance = go_Instance.GetComponent<InAppBilling>();
			}

			DontDestroyOnLoad( go_Instance );
		}

		return s_Instance;
	}

	/// <summary>
	/// True once the store has answered that billing is supported.
	/// </summary>
	public bool IsInitialized
	{
		get { return m_IsInitialized; }
	}

	void Awake()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;

		// No licence key is kept in the code, so billing starts with an empty one.
		GoogleIAB.init( string.Empty );
	}

	/// <summary>
	/// The plug-in's events are static, so a destroyed manager must let go of them.
	/// </summary>
	void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	public void AddBuyDelegate( BuyDelegate del )
	{
		m_BuyDelegate += del;
	}

	public void RemoveBuyDelegate( BuyDelegate del )
	{
		m_BuyDelegate -= del;
	}

	public void AddQueryDelegate( QueryDelegate del )
	{
		m_QueryDelegate += del;
	}

	public void RemoveQueryDelegate( QueryDelegate del )
	{
		m_QueryDelegate -= del;
	}

	/// <summary>
	/// Asks the store for these products and the player's purchases; the query delegates get the
	/// answer.
	/// </summary>
	public void InitializeInventory( string[] skus )
	{
		GoogleIAB.queryInventory( skus );
	}

	/// <summary>
	/// Starts the store's purchase of one product; the buy delegates get the outcome.
	/// </summary>
	public void TryPurchase( string sku )
	{
		GoogleIAB.purchaseProduct( sku );
	}

	void OnBillingSupported()
	{
		m_IsInitialized = true;
	}

	void OnBillingNotSupported( string error )
	{
		Debug.Log( "[InAppBilling] Billing not supported: " + error );
		m_IsInitialized = false;
	}

	void OnQueryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		if ( m_QueryDelegate != null )
		{
			m_QueryDelegate( null, purchases, skus );
		}
	}

	void OnQueryInventoryFailed( string error )
	{
		if ( m_QueryDelegate != null )
		{
			m_QueryDelegate( error, null, null );
		}
	}

	void OnPurchaseSucceeded( GooglePurchase purchase )
	{
		if ( purchase.productId == "full.game.purchase" )
		{
			SaveData.Instance().SetHasBoughtGame( true );
		}

		if ( m_BuyDelegate != null )
		{
			m_BuyDelegate( null, purchase );
		}
	}

	void OnPurchaseFailed( string error )
	{
		if ( m_BuyDelegate != null )
		{
			m_BuyDelegate( error, null );
		}
	}
}
