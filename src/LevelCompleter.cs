/*
 * Runs the end-of-level result screen. Start finds the named child panels and hides the stars, the
 * next-level button and the purchase button. Whichever of ActivateWin or ActivateCrash runs first
 * shows either the non-FAIL or the non-WIN children and sets m_Activated, which makes every later
 * call do nothing. A starred win awards money per star, saves stars and best score, reports
 * achievements and leaderboard totals, and chooses between a next-level button and a purchase
 * prompt. Update then counts the reward up on screen and finally replaces it with the total
 * balance, while the remaining private methods run the purchase retrieval panel through
 * InAppBilling callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCompleter : MonoBehaviour
{
    /// <summary>
    /// Number of star objects; ActivateWin indexes m_Star by GameManager's star count.
    /// </summary>
    private const int MAX_STARS = 3;

    /// <summary>
    /// Seconds after a win before the money counter starts.
    /// </summary>
    private float m_MoneyDelay = 1.0f;
    /// <summary>
    /// Seconds the counter takes to climb from 0 to the full reward.
    /// </summary>
    public float m_TimeForCashToMax = 1.2f;
    /// <summary>
    /// Seconds the full reward is held before the total balance replaces it.
    /// </summary>
    public float m_ShowFullMoneyDelay = 1.0f;

    private bool m_Activated = false;

    private GameObject[] m_Star = new GameObject[MAX_STARS];
    private SpriteText m_ScoreValue = null;
    private SpriteText m_MoneyText = null;
    private GameObject m_NextLevel = null;

    private Transform m_BaseParent = null;

    private float m_MoneyTimer = 0.0f;
    /// <summary>
    /// Also a state flag for Update: 0 means nothing to show, a positive value is a reward being
    /// counted, and -1 means counting has finished.
    /// </summary>
    private int m_MoneyAmount = 0;
    private int m_CurrentMoney = 0;
    private float m_MoneyIncreaseTimer = 0.0f;
    private float m_FinaleTimer = 0.0f;

    /// <summary>
    /// These purchase retrieval fields are looked up only at world 2, level 10; elsewhere they stay
    /// null.
    /// </summary>
    private UIPanel m_PurchaseRetrievePanel = null;
    private SpriteText m_RetrievalText = null;
    private UIButton m_BuyGameButton = null;
    private GameObject m_StartPurchaseButton = null;

	// Use this for initialization
	void Start () 
    {
        m_BaseParent = transform;
        
        for (int i = 0; i < MAX_STARS; ++i )
        {
            // Stars are found as OBJ_StarFill1 to OBJ_StarFill3 under OBJ_StarPanel and stay
            // hidden until ActivateWin reveals the earned ones.
            m_Star[i] = m_BaseParent.FindChild("OBJ_StarPanel").FindChild("OBJ_StarFill" + (i+1).ToString()).gameObject;
            m_Star[i].SetActive(false);
        }

        m_ScoreValue = m_BaseParent.FindChild("OBJ_ScorePanelWIN").FindChild("OBJ_ScoreValue").GetComponent<SpriteText>();
        m_MoneyText = m_BaseParent.FindChild("OBJ_MoneyPanelWIN").FindChild("OBJ_GainedMoney").GetComponent<SpriteText>();
        m_NextLevel = m_BaseParent.FindChild("OBJ_NextLevel").gameObject;
        m_NextLevel.SetActive(false);
        m_StartPurchaseButton = m_BaseParent.FindChild("OBJ_PurchaseGame").gameObject;
        m_StartPurchaseButton.SetActive(false);

        if (SaveData.Instance().CurrentWorld == 2 && SaveData.Instance().CurrentLevel == 10)
        {
            m_PurchaseRetrievePanel = GameObject.Find("OBJ_RetrievalPanel").GetComponent<UIPanel>();
            m_RetrievalText = m_PurchaseRetrievePanel.transform.FindChild("TXT_Description").GetComponent<SpriteText>();
            m_BuyGameButton = m_PurchaseRetrievePanel.transform.FindChild("OBJ_BuyFull").GetComponent<UIButton>();
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The counter is frozen while a screen transition is fading.
        if (!TransitionManager.Instance().IsFading)
        {
            // Money update.
            if (m_MoneyAmount > 0)
            {
                // Three phases in order: wait m_MoneyDelay, count up over m_TimeForCashToMax, hold
                // for m_ShowFullMoneyDelay, then show the saved SpangledBucks total.
                if (m_MoneyTimer >= m_MoneyDelay)
                {
                    if (m_MoneyIncreaseTimer >= m_TimeForCashToMax)
                    {
                        if (m_FinaleTimer >= m_ShowFullMoneyDelay)
                        {
                            if (m_MoneyText.GetComponent<UIPanel>() != null)
                            {
                                m_MoneyText.GetComponent<UIPanel>().BringIn();
                            }
                            m_MoneyText.Text = SaveData.Instance().SpangledBucks.ToString();
                            // Setting -1 ends the money sequence because only positive amounts
                            // enter this branch.
                            m_MoneyAmount = -1;
                        }
                        else
                        {
                            m_FinaleTimer += Time.deltaTime;
                        }
                    }
                    else
                    {
                        m_MoneyIncreaseTimer += Time.deltaTime;

                        // On the frame that crosses the end, the display is set to the exact
                        // reward instead of a truncated fraction.
                        if (m_MoneyIncreaseTimer >= m_TimeForCashToMax)
                        {
                            if (m_MoneyText.GetComponent<UIPanel>() != null)
                            {
                                m_MoneyText.GetComponent<UIPanel>().BringIn();
                            }
                            m_CurrentMoney = m_MoneyAmount;
                        }
                        else
                        {
                            // Linear count-up with truncation; for example, a reward of 300 with
                            // 0.6 of 1.2 seconds elapsed shows "+ 150".
                            m_CurrentMoney = (int)(m_MoneyIncreaseTimer / m_TimeForCashToMax * m_MoneyAmount);
                        }
                        m_MoneyText.Text = "+ " + m_CurrentMoney.ToString(); 
                    }
                }
                else
                {
                    m_MoneyTimer += Time.deltaTime;
                }
            }   
        }
	}

    /// <summary>
    /// Plays "Cheer" or "Fail" on the given animation. A finish with zero stars is treated as a
    /// failure and passed to ActivateCrash.
    /// </summary>
    public void ActivateWin(Animation anim)
    {
        if (!m_Activated)
        {
            // World and level are 1-based, which is why world - 1 indexes WorldList.
            int world = SaveData.Instance().CurrentWorld;
            int level = SaveData.Instance().CurrentLevel;

            if (GameManager.Instance().GetStars() > 0)
            {
                for (int i = 0; i < m_BaseParent.childCount; ++i)
                {   
                    Transform child = m_BaseParent.GetChild(i);

                    // Children whose name contains FAIL are skipped, so only win and shared
                    // elements are brought in.
                    if (!child.gameObject.name.Contains("FAIL"))
                    {
                        if (child.GetComponent<UIPanel>() != null)
                        {
                            child.GetComponent<UIPanel>().BringIn();
                        }

                        if (child.particleSystem != null)
                        {
                            child.particleSystem.Play(true);
                        }
                    }
                }

                // The reward is the world's per-star reward times the stars; for example, 50 per
                // star and 3 stars gives 150. The saved balance rises at once, and Update only
                // animates the display.
                m_MoneyAmount = DataManager.Instance().Worlds.WorldList[world - 1].Rewards.Reward * GameManager.Instance().GetStars();
                SaveData.Instance().SpangledBucks += m_MoneyAmount;
                m_MoneyTimer = 0.0f;

                for (int i = 0; i < GameManager.Instance().GetStars(); ++i)
                {
                    m_Star[i].SetActive(true);
                    m_Star[i].GetComponent<UIPanel>().BringIn();
                    m_Star[i].transform.GetChild(0).particleSystem.Play();
                }

                // If more levels remain in this world, the next level is offered; after a world's
                // last level the world-change rules below apply, and after the last world the game
                // is complete.
                if (level < DataManager.Instance().Worlds.WorldList[world - 1].Levels.Count)
                {
                    m_NextLevel.SetActive(true);
                
                }
                else if (world < DataManager.Instance().Worlds.WorldList.Count)
                {
                    // Moving on from world 2 requires the full-game purchase; without it, the
                    // purchase button is shown instead of next level.
                    if (world == 2 ) 
                    {
                        if (SaveData.Instance().HasBoughtGame())
                        {
                            m_NextLevel.SetActive(true);
                        }
                        else
                        {
                            m_StartPurchaseButton.SetActive(true);
                        }
                    }
                    else
                    {
                        m_NextLevel.SetActive(true);
                    }
                    
                    if (GoalTracker.Instance.IsPlayerAuthenticated())
                    {
                        GoalTracker.Instance.AchievementUnlocked(GetAchievementFromWorld(world), true);
                    }

                    // HasCompletedLevel returns previously saved stars, so 0 means this is the
                    // first completion. The social post therefore happens only the first time,
                    // which depends on this check running before SetLevelCompletion below.
                    if (SaveData.Instance().HasCompletedLevel(world, level) == 0 && FrontEnd.CanFacebook && SocialNetworking.Instance().FBIsSessionValid())
                    {
                        SocialNetworking.Instance().FBPostLinkWithLinkToImageAndDescription(DataManager.Instance().SocialData.GetPostInfo("World" + world.ToString() + "Complete").Message, "https://www.facebook.com/ExampleStudioPage?ref=br_tf", "Hill Bill", DataManager.Instance().SocialData.GetPostInfo("World" + world.ToString() + "Complete").ImageLink);
                    }
                }
                else
                {
                    if (GoalTracker.Instance.IsPlayerAuthenticated())
                    {
                        GoalTracker.Instance.AchievementUnlocked(GetAchievementFromWorld(world), true);
                    }

                    m_NextLevel.SetActive(true);

                    if (SaveData.Instance().HasCompletedLevel(world, level) == 0 && FrontEnd.CanFacebook && SocialNetworking.Instance().FBIsSessionValid())
                    {
                        SocialNetworking.Instance().FBPostLinkWithLinkToImageAndDescription(DataManager.Instance().SocialData.GetPostInfo("GameComplete").Message, "https://www.facebook.com/ExampleStudioPage?ref=br_tf", "Hill Bill", DataManager.Instance().SocialData.GetPostInfo("GameComplete").ImageLink);
                    }
                }

                anim.Play("Cheer");

                // Analytics event named as "world - level Complete", carrying stars and score.
                Dictionary<string, string> flurryParams = new Dictionary<string, string>();
                flurryParams.Add("Stars", GameManager.Instance().GetStars().ToString());
                flurryParams.Add("Score", GameManager.Instance().GetScore().ToString());
                FlurryAgent.Instance.logEvent(world + " - " + level + " Complete", flurryParams);

                // Sound and setting.
                SFXManager.Instance().PlaySFX("Win", Vector3.zero, 0.15f, false, 0.0f, 0.0f, 0.0f, 1.0f);
                SFXManager.Instance().PlaySFX("PostRampWin", Vector3.zero, 4.15f, false, 0.0f, 0.0f, 0.0f, 1.0f);

                // Saved stars only go up; a worse result keeps the earlier count.
                if (SaveData.Instance().HasCompletedLevel(world, level) < GameManager.Instance().GetStars())
                {
                    SaveData.Instance().SetLevelCompletion(world, level, GameManager.Instance().GetStars());
                }

                // Leaderboards are reported only when this run beats the saved best for the level.
                if (SaveData.Instance().GetScore(world, level) < GameManager.Instance().GetScore())
                {
                    SaveData.Instance().SetScore(world, level, GameManager.Instance().GetScore());

                    if (GoalTracker.Instance.ServiceIsAvailable() && GoalTracker.Instance.IsPlayerAuthenticated())
                    {
                        int worldScore = 0;

                        // The world total sums the saved best scores of its levels, already
                        // including the new best saved just above.
                        foreach(Level curLevel in DataManager.Instance().Worlds.WorldList[world - 1].Levels)
                        {
                            worldScore += SaveData.Instance().GetScore(world, curLevel.ID);
                        }

                        GoalTracker.Instance.ReportScore(worldScore, 0, GetLeaderboardFromWorld(world));

                        worldScore = 0;

                        // Grand total over every level of every world, sent to the total
                        // leaderboard.
                        foreach(WorldData curWorld in DataManager.Instance().Worlds.WorldList)
                        {
                            foreach(Level curLevel in curWorld.Levels)
                            {
                                worldScore += SaveData.Instance().GetScore(curWorld.ID, curLevel.ID);
                            }
                        }

                        GoalTracker.Instance.ReportScore(worldScore, 0, "LEADERBOARD_ID_TOTAL");
                    }
                }

                // ActivateCrash and ActivateFall set this back to false.
                FrontEnd.BeatLastLevel = true;
            }
            else
            {
                ActivateCrash();
                anim.Play("Fail");
            }

            // The score is shown for both outcomes; m_Activated blocks repeated calls from
            // ActivateWin, ActivateCrash and ActivateFall.
            m_ScoreValue.Text = GameManager.Instance().GetScore().ToString();
            m_Activated = true;
        }
    }

    /// <summary>
    /// Shows every child without WIN in its name and plays the failure sounds. No money is awarded,
    /// so Update's counter stays idle.
    /// </summary>
    public void ActivateCrash()
    {
        if (!m_Activated)
        {
            for (int i = 0; i < m_BaseParent.childCount; ++i)
            {   
                Transform child = m_BaseParent.GetChild(i);

                if (!child.gameObject.name.Contains("WIN"))
                {
                    if (child.GetComponent<UIPanel>() != null)
                    {
                        child.GetComponent<UIPanel>().BringIn();
                    }

                    if (child.particleSystem != null)
                    {
                        child.particleSystem.Play(true);
                    }
                }
            }

            SFXManager.Instance().PlaySFX("Fail", Vector3.zero, 0.15f, false, 0.0f, 0.0f, 0.0f, 1.0f);
            SFXManager.Instance().PlaySFX("PostRampLoss", Vector3.zero, 4.15f, false, 0.0f, 0.0f, 0.0f, 1.0f);

            m_Activated = true;
            FrontEnd.BeatLastLevel = false;
        }
    }

    /// <summary>
    /// Gives the same result screen as a crash, unless a result has already been shown.
    /// </summary>
    public void ActivateFall()
    {
        if (!m_Activated)
        {
            ActivateCrash();
            FrontEnd.BeatLastLevel = false;
        }
    }

    private string GetFacebookWorldPost(int world)
    {
        return string.Empty;
    }

    /// <summary>
    /// Maps worlds 1 to 6 to achievement IDs; any other value gives "INVALID".
    /// </summary>
    private string GetAchievementFromWorld(int world)
    {
        if (world == 1)
        {
            return "ACHIEVEMENT_ID_WORLD_1";
        }
        else if (world == 2)
        {
            return "ACHIEVEMENT_ID_WORLD_2";
        }
        else if (world == 3)
        {
            return "ACHIEVEMENT_ID_WORLD_3";
        }
        else if (world == 4)
        {
            return "ACHIEVEMENT_ID_WORLD_4";
        }
        else if (world == 5)
        {
            return "ACHIEVEMENT_ID_WORLD_5";
        }
        else if (world == 6)
        {
            return "ACHIEVEMENT_ID_WORLD_6";
        }

        return "INVALID";
    }

    /// <summary>
    /// Maps worlds 1 to 6 to leaderboard IDs; any other value gives "INVALID".
    /// </summary>
    private string GetLeaderboardFromWorld(int world)
    {
        if (world == 1)
        {
            return "LEADERBOARD_ID_WORLD_1";
        }
        else if (world == 2)
        {
            return "LEADERBOARD_ID_WORLD_2";
        }
        else if (world == 3)
        {
            return "LEADERBOARD_ID_WORLD_3";
        }
        else if (world == 4)
        {
            return "LEADERBOARD_ID_WORLD_4";
        }
        else if (world == 5)
        {
            return "LEADERBOARD_ID_WORLD_5";
        }
        else if (world == 6)
        {
            return "LEADERBOARD_ID_WORLD_6";
        }

        return "INVALID";
    }

    /// <summary>
    /// Purchase callback: on success it hides the buy buttons and reveals next level, and on error
    /// it shows the message. It unregisters itself in both cases, so each registration handles one
    /// result.
    /// </summary>
    private void BuyDel(string error, GooglePurchase gp)
    {
        if (error == null)
        {
            m_RetrievalText.Text = "You've now bought the Full Hill Bill Game, thanks for playing!";
            m_BuyGameButton.gameObject.SetActive(false);
            m_StartPurchaseButton.SetActive(false);
            m_BuyGameButton.gameObject.SetActive(false);
            m_NextLevel.SetActive(true);
        }
        else
        {
            m_RetrievalText.Text = "Purchase failed with error: " + error;
        }

        InAppBilling.Instance().RemoveBuyDelegate(BuyDel);
    }

    /// <summary>
    /// Unregisters itself first so that it handles only one inventory result. An error or an empty
    /// purchase list offers the buy button. Otherwise it looks for the full-game product: Purchased
    /// saves the flag and advances, and any other state offers the buy button. If no entry matches,
    /// the panel is left as it is.
    /// </summary>
    private void QueryStatus(string error, List<GooglePurchase> p, List<GoogleSkuInfo> s)
    {
        InAppBilling.Instance().RemoveQueryDelegate(QueryStatus);

        if (error != null)
        {
            m_RetrievalText.Text = "Attempt to grab your google play purchase records failed with error: " + error;
            m_BuyGameButton.gameObject.SetActive(true);

            return;
        }
        else
        {
            if(p.Count == 0)
            {
                m_RetrievalText.Text = "You must buy Hill Bill to continue. Purchase Hill Bill?";
                m_BuyGameButton.gameObject.SetActive(true);

                return;
            }
            else
            {
                foreach(GooglePurchase curPurchase in p)
                {
                    if (curPurchase.productId == "full.game.purchase")
                    {
                        if (curPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                        {
                            m_RetrievalText.Text = "Purchase successfully found! Continuing...";
                            SaveData.Instance().SetHasBoughtGame(true);
                            GameManager.Instance().ToNextLevel();
                        
                            return;
                        }
                        else
                        {
                            m_RetrievalText.Text = "You have not purchased or have refunded/canceled Hill Bill. Buy now?";
                            m_BuyGameButton.gameObject.SetActive(true);

                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the panel text for its next opening and unregisters QueryStatus so a late result does
    /// not write to the dismissed panel.
    /// </summary>
    private void CloseRetrieval()
    {
        m_BuyGameButton.gameObject.SetActive(false);
        m_PurchaseRetrievePanel.Dismiss();
        m_RetrievalText.Text = "PLEASE WAIT WHILE WE CHECK FOR YOUR PURCHASE INFORMATION";
        InAppBilling.Instance().RemoveQueryDelegate(QueryStatus);
    }

    /// <summary>
    /// Shows the retrieval panel, then stops with a message if billing is not initialized;
    /// otherwise it starts the inventory query.
    /// </summary>
    private void BringInSync()
    {
        m_PurchaseRetrievePanel.BringIn();

        if (!InAppBilling.Instance().IsInitialized)
        {
            m_RetrievalText.Text = "Attempt to grab your purchase record failed because GoogleIAB could not initialize";
            return;
        }

        SyncPurchase();
    }

    /// <summary>
    /// If the game is already bought, it advances right away; the inventory query is still
    /// registered and requested afterward.
    /// </summary>
    private void SyncPurchase()
    {
        if (SaveData.Instance().HasBoughtGame())
        {
            m_RetrievalText.Text = "You already have a full active version of Hill Bill";
            GameManager.Instance().ToNextLevel();
        }

        InAppBilling.Instance().AddQueryDelegate(QueryStatus);
        InAppBilling.Instance().InitializeInventory(new string[] {"full.game.purchase"});
    }

    /// <summary>
    /// Starts the purchase and registers BuyDel to receive its result.
    /// </summary>
    private void AttemptGameBuy()
    {
        InAppBilling.Instance().TryPurchase("full.game.purchase");
        InAppBilling.Instance().AddBuyDelegate(BuyDel);

		Debug.Log("[FrontEnd] - Purchase of Full Game Attempt");
    }
}
