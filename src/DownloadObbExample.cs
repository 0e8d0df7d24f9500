/*
 * Android-only start screen that makes sure the main expansion (OBB) file exists, loads it as an
 * asset bundle through WWW, then switches to the next scene. Update runs every frame. Off Android,
 * or with no external storage, it shows a message and a Quit button. Otherwise it resolves the OBB
 * paths. If the main file already exists, the first frame starts loadLevel. If it is missing, the
 * screen keeps prompting until the player confirms, and AttemptDownload then requests the file and
 * starts the same polling coroutine. The buttons call methods on this script by name, through
 * scriptWithMethodToInvoke set in Start.
 */
using UnityEngine;
using System;
using System.Collections;

public class DownloadObbExample : MonoBehaviour
{
	/// <summary>
	/// Expansion directory, re-read every Update; loadLevel reads it while polling for the main
	/// file.
	/// </summary>
	private string expPath;
	private string logtxt;
	/// <summary>
	/// Makes the path logging and the first loadLevel start happen once, instead of starting a new
	/// coroutine every frame.
	/// </summary>
	private bool alreadyLogged = false;
	private string nextScene = "FrontEnd";

    public SpriteText m_VisualText;
    public UIButton m_Confirm;
    public UIButton m_Deny;
    /// <summary>
    /// Keeps a second loadLevel coroutine (for example one from Update and one from
    /// AttemptDownload) from also running the WWW load; it is cleared on error so a retry can get
    /// through.
    /// </summary>
    private bool downloadStarted = false;
    /// <summary>
    /// Set by AttemptDownload; from then on Update stops putting the download prompt back.
    /// </summary>
    private bool downloadRequested = false;

	/// <summary>
	/// Debug-only log: appended to logtxt and printed to the console, never shown on screen.
	/// </summary>
	void log(string t) {
		logtxt += t + "\n";
		print("[OBB Downloader] - " + t);
	}

    /// <summary>
    /// On-screen message; replace overwrites the text, otherwise t is appended on a new line.
    /// </summary>
    void PublicLog(String t, bool replace)
    {
        if (replace)
        {
            m_VisualText.Text = t;
        }
        else
        {
            m_VisualText.Text += Environment.NewLine + t;
        }
    }
		
    /// <summary>
    /// Deny is bound to Quit for good; Confirm only gets its method name later, from Update's
    /// prompt or from the error branch in loadLevel.
    /// </summary>
    void Start()
    {
        if (m_Confirm != null)
        {
            m_Confirm.scriptWithMethodToInvoke = this;
        }
        if (m_Deny != null)
        {
            m_Deny.scriptWithMethodToInvoke = this;
            m_Deny.methodToInvoke = "Quit";
        }
    }

	void Update() {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            PublicLog("Use GooglePlayDownloader only on Android device! Go to https://www.studio.example/support to submit this bug", true);
            if (m_Deny != null)
            {
                m_Deny.gameObject.SetActive(true);
                m_Deny.methodToInvoke = "Quit";
                // Shifts the button by minus its current x, which puts it at x = 0 when its axes
                // are unrotated, so the lone Quit button sits centred.
                m_Deny.transform.Translate(-m_Deny.transform.position.x, 0, 0);
            }
            else
            {
                Quit();
            }
            // Skips the path lookup, which only works on Android.
            return;
        }
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            PublicLog("External storage is not available!", true);
            if (m_Deny != null)
            {
                m_Deny.gameObject.SetActive(true);
                m_Deny.methodToInvoke = "Quit";
                m_Deny.transform.Translate(-m_Deny.transform.position.x, 0, 0);
            }
            else
            {
                Quit();
            }
        }
        else
        {
            String mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            String patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            if (!alreadyLogged)
            {
                alreadyLogged = true;
                log("expPath = " + expPath);
                log("Main = " + mainPath);
                if (mainPath != null)
                    log("Main = " + mainPath.Substring(expPath.Length));
                if (mainPath != null)
                {
                    // The file is already present, so loading starts with no prompt; this sits
                    // inside the alreadyLogged block and runs only once.
                    StartCoroutine(loadLevel());
                }
            }

            // Still missing: re-shows the prompt each frame until the player picks Confirm or
            // Deny; after Confirm the wait message stays.
            if (mainPath == null && !downloadRequested)
            {
                PublicLog("Hill Bill requires a download of around 82MB of game content. It's recommanded to use a WIFI connexion.", true);

                m_Confirm.gameObject.SetActive(true);
                m_Deny.gameObject.SetActive(true);
                m_Confirm.methodToInvoke = "AttemptDownload";
                m_Deny.methodToInvoke = "Quit";
            }
        }
	}

	/// <summary>
	/// Polls every 0.5 s until GetMainOBBPath returns a path, so even when the file exists it waits
	/// one half-second first. Then, if no load is running, it loads the file as a bundle. On
	/// success it loads nextScene; on error it re-arms Confirm for a retry.
	/// </summary>
	protected IEnumerator loadLevel() {

		string mainPath = null;
		while( mainPath == null) {
			yield return new WaitForSeconds(.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			log("waiting mainPath " + mainPath);
		}
		if( !downloadStarted) {
			downloadStarted = true;
			string uri = "file://" + mainPath;
			log("downloading " + uri);
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;
			// On error downloadStarted is cleared and the checkmark retries through AttemptDownload.
			if(www.error!=null){
                downloadStarted = false;
                m_Confirm.methodToInvoke = "AttemptDownload";
                PublicLog("Download returned www error: " + www.error + ". Go to https://www.studio.example/support to contact support or hit the checkmark to retry.", true);
                m_Deny.gameObject.SetActive(true);
                m_Confirm.gameObject.SetActive(true);
            }
				else {
				AssetBundle ab = www.assetBundle;
				if(ab==null) {
					log("wwww.assetBundle == null");
				} else {
					log("Loading assetBundle");
					ab.LoadAll();
				}
				// The scene is loaded even when the bundle came back null; only the log differs.
				Application.LoadLevel(nextScene);
			}
		}
	}

    void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Invoked by name from Confirm. It hides both buttons, asks the downloader to fetch the file,
    /// and starts polling. On a retry after an error, downloadStarted is false again, so the new
    /// coroutine can load.
    /// </summary>
    void AttemptDownload()
    {
        downloadRequested = true;
        PublicLog("Please Wait...", true);
        m_Confirm.gameObject.SetActive(false);
        m_Deny.gameObject.SetActive(false);
        GooglePlayDownloader.FetchOBB();
        StartCoroutine(loadLevel());
    }
}
