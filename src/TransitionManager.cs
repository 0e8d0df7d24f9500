/*
 * Fades a full-screen loading image in, loads the requested scene, then fades the image back out.
 * FadeToScene records the target and starts the sequence. Update advances the shared fade value
 * through the delay, fade-out, load and fade-in phases, and OnGUI draws the background and logo
 * using that value as alpha. Scenes load asynchronously through the LoadScene coroutine when
 * render textures are supported, and synchronously otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

public class TransitionManager : MonoBehaviour
{
	static TransitionManager s_Instance;
	static GameObject go_Instance = null;
	public static TransitionManager Instance() 
	{
		if (s_Instance == null)
		{
			if(go_Instance == null)
			{
				go_Instance = GameObject.Find("MAN_TransitionManager");
				
				if (go_Instance == null) 
				{
					go_Instance = new GameObject("MAN_TransitionManager");
				}
			}
			
			if (go_Instance.GetComponent<TransitionManager>() == null)
			{
				s_Instance = go_Instance.AddComponent<TransitionManager>();
			}
			else
			{
				s_Instance = go_Instance.GetComponent<TransitionManager>();
			}
											
			DontDestroyOnLoad(go_Instance);
		}

		return s_Instance;
	}
	
	void OnLevelWasLoaded(int level)
	{
		
	}

	/// <summary>
	/// Counts loading backgrounds by probing TEX_LoadingBG_00, _01 and so on until one fails to
	/// load; if 00 to 02 exist, the count is 3. Logos are loaded for the same indices.
	/// </summary>
	void Awake()
	{
		while (Resources.Load("_Textures/_LoadingScreens/TEX_LoadingBG_" + m_TextureCount.ToString("00")) != null)
		{
			m_TextureCount++;	
		}
		
		m_LoadingBGs = 	new Texture2D[m_TextureCount];
		m_LoadingLogo = new Texture2D[m_TextureCount];
		
		for (int i = 0; i < m_TextureCount; i++)
		{		
			m_LoadingBGs[i]    = Resources.Load("_Textures/_LoadingScreens/TEX_LoadingBG_" + 	i.ToString("00")) as Texture2D;
			m_LoadingLogo[i]   = Resources.Load("_Textures/_LoadingScreens/TEX_LoadingHead_" + i.ToString("00")) as Texture2D;	
		}
	}
	
	void Start () {
		
	}
	
		
	void Update () {
	
		
		if (m_IsFading)
		{
			// Check for delay first
			if (m_DelayTimer < m_TargetDelay)
			{
				m_DelayTimer += Time.deltaTime;	
			}
			else
			{
				// Handle Fade out / load
				if (m_FadeOut)
				{					
					// With fadeOutTime 0.5 and a 0.02 s frame, the fade rises 0.04 per frame and
					// reaches full opacity after about 25 frames. The clamp holds the alpha at 1.
					if(m_CurrFade < 1)		
					{
						m_CurrFade += (Time.deltaTime /	m_FadeOutTime);

						if (m_CurrFade > 1)
						{
							m_CurrFade = 1;
						}
					}
					else if(SystemInfo.supportsRenderTextures)
					{
						// StartCoroutine runs LoadScene up to its first yield immediately, so
						// m_AsyncOperation is already set when the next Update reads isDone.
						StartCoroutine("LoadScene");	
						m_FadeOut = false;
					}
					else
					{
						m_FadeOut = false;
						Application.LoadLevel(m_SceneName);	
					}
				}
				else if (SystemInfo.supportsRenderTextures == false || m_AsyncOperation.isDone == true)
				{
					if (m_CurrFade > 0)
					{	
						m_CurrFade -= (Time.deltaTime / m_FadeInTime);
					
						if (m_CurrFade < 0)
						{
							m_CurrFade = 0;
						}
					}
					else
					{
						// Stop fading
						m_IsFading = false;	
					}
				}				
			}					
		}
		
	}
	
	IEnumerator LoadScene()
	{
		m_AsyncOperation = Application.LoadLevelAsync(m_SceneName); 
		
		while (m_AsyncOperation.isDone == false)
		{
			yield return 0;	
		}
	}
	
	void OnGUI()
	{
		if (m_IsFading)
		{
			GUI.color = new Color(1,1,1,m_CurrFade);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_LoadingBGs[m_CurrTexture]);
			
			// The logo is 23% of screen width and centered. On a 1280x720 screen it is 294x294,
			// drawn at (493, 213).
			int logoWidth  = (int)(Screen.width * m_LogoXToScreenRatio);
			int logoHeight = (int)(logoWidth * m_LogoAspect);
			GUI.DrawTexture(new Rect((int)((Screen.width  - logoWidth) * .5f),  (int)((Screen.height - logoHeight) * .5f), logoWidth, logoHeight), m_LoadingLogo[m_CurrTexture]);						
		}
	}
	
	Texture2D[] m_LoadingBGs;
	Texture2D[] m_LoadingLogo;
	
	int m_TextureCount = 0;
	int m_CurrTexture = 0;
	
	public int TextureCount
	{
		get { return m_TextureCount; }	
	}
	
	bool m_IsFading = false;
	public bool IsFading { get { return m_IsFading; } }

	float m_LogoXToScreenRatio = .2300f;
	float m_LogoAspect = 1.0f;
	
	float m_FadeInTime  = 1.0f;
	float m_FadeOutTime = 1.0f;
	
	bool  m_FadeOut = true;
	float m_CurrFade = 0;	
	
	string m_SceneName = string.Empty;
	string m_LastSceneName = string.Empty;
	public string LastScene { get { return m_LastSceneName; } }
	
	AsyncOperation m_AsyncOperation;
	
	float m_TargetDelay = 0;
	float m_DelayTimer = 0;
			
	public bool FadeToScene(string sceneName, float delay, float fadeOutTime, float fadeInTime, int loadScreenIndex = 0, bool showProgress = false)
	{
		
		if (m_IsFading)
		{
			return false;	
		}
		
		m_LastSceneName = m_SceneName;
		
		m_SceneName = sceneName;
		
		// Fade times are clamped to at least Epsilon so the divisions in Update never divide by
		// zero.
		m_TargetDelay = Mathf.Max(delay, 0);
		
		m_FadeOutTime = Mathf.Max(fadeOutTime, System.Single.Epsilon);
		m_FadeInTime  = Mathf.Max(fadeInTime,  System.Single.Epsilon);
		m_CurrTexture = loadScreenIndex;
		
		m_DelayTimer = 0;
		
		m_IsFading = true;
		m_FadeOut = true;

		return true;
	}
}
