/*
 * Runs the front-end menu scene. Start builds the world, level and shop screens from DataManager
 * and SaveData, and the first Update picks the opening screen from the static NEXT_MODEL. After
 * that, the class only responds to button callbacks. Buttons reach it in two ways: by name through
 * methodToInvoke (transition and action methods), or through value-changed delegates that store
 * the clicked number in m_WorldNumber, m_LevelNumber, m_BikeNumber or m_CostumeNumber for the
 * named method to read. m_CurrentPanel tracks which panel to dismiss next. Purchases, the
 * full-game unlock through Google Play billing and the Facebook reward write to SaveData, and
 * several flows reload this same scene so every screen is rebuilt from the saved state.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class FrontEnd : MonoBehaviour
{
    #region DATA
    private const float BASE_ASPECT = 1.0f;

    /// <summary>
    /// Choices for the opening screen; Update reads NEXT_MODEL once, on the first frame, to pick
    /// one of these.
    /// </summary>
    public enum eStartingModel
    { 
       MAIN,
       LEVELS,
       SHOP
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads. Nothing in this class sets it; it is
    /// written through BeatLastLevel and read only on a SHOP start, to step the shown level
    /// forward.
    /// </summary>
    private static bool BEAT_LAST_LEVEL;
    /// <summary>
    /// Set to true only in LoginFacebook, the first time the Facebike is granted, and never set
    /// back to false in this class.
    /// </summary>
    private static bool FIRST_LIKEBIKE = false;
    public static bool GainedLikeBike
    {
        get { return FIRST_LIKEBIKE; }
    }
    /// <summary>
    /// Set by ConfirmFacebook and cleared by DenyFacebook, and false until either runs.
    /// PurchaseCurrent posts a purchase only while this is true and a Facebook session is valid.
    /// </summary>
    private static bool CAN_FACEBOOK;
    public static bool BeatLastLevel
    {
        get { return BEAT_LAST_LEVEL; }
        set { BEAT_LAST_LEVEL = value; }
    }
    public static bool CanFacebook
    {
        get { return CAN_FACEBOOK; }
    }
    #endregion

    #region DATA
    private UIPanel m_MainPanel;

    private UIPanel m_WorldsPanel;

    private UIPanel m_LevelsPanel;

    private UIPanel m_OptionsPanel;

    private UIPanel m_StorePanel;

    /// <summary>
    /// The panel most recently brought in by a transition method; null until the first one runs.
    /// ReturnToMain dismisses it but leaves this field pointing at it.
    /// </summary>
    private UIPanel m_CurrentPanel;

    /// <summary>
    /// 1-based world number, as used by SaveData and in scene names. It is set in Start from
    /// SaveData, by OnWorldClick, by the first-update SHOP advance and by the promo methods.
    /// </summary>
    private int m_WorldNumber;

    /// <summary>
    /// 1-based level number within m_WorldNumber. It is set from SaveData, by OnLevelClick and by
    /// the promo methods, and PlayLevel reads it.
    /// </summary>
    private int m_LevelNumber;

    /// <summary>
    /// ID of the bike previewed in the shop. IDs start at 1, and a shop list position is ID minus
    /// one.
    /// </summary>
    private int m_BikeNumber;

    private int m_CostumeNumber;

    /// <summary>
    /// Chooses whether PurchaseCurrent and EquipCurrent act on the bike or the costume. Starts true
    /// because the shop opens on bikes; ActivateBikeShop and ActivateCostumeShop flip it.
    /// </summary>
    private bool m_IsSelectingBike = true;

    private GameObject m_BuyButton;

    private GameObject m_EquipButton;

    private GameObject m_BikeShopButton;

    private GameObject m_CostumeShopButton;

    private UIScrollList m_BikeList;

    private UIScrollList m_CostumeList;

    /// <summary>
    /// Tint applied to locked world items and locked level buttons; FULL_COLOR restores unlocked
    /// level sprites.
    /// </summary>
    private readonly Color GREYED_OUT = new Color(0.25f, 0.25f, 0.25f, 1f);

    private readonly Color FULL_COLOR = Color.white;

    private SpriteText m_LevelTitle;

    private SpriteText m_ShopTitle;

    private Transform m_LevelButtonsParent;

    /// <summary>
    /// Defaults to MAIN. Start plays the greeting sound only for MAIN, and Update uses this value
    /// once to choose the first screen.
    /// </summary>
    public static eStartingModel NEXT_MODEL;

    /// <summary>
    /// Makes the screen choice in Update run only on the first frame, after every Start has
    /// finished.
    /// </summary>
    private bool m_FirstUpdate = true;

    private NumberInterpolator m_CurrentMoney;

    private GameObject m_HandednessL;

    private GameObject m_HandednessR;

    private GameObject m_MutedSounds;

    private GameObject m_MutedMusics;

    /// <summary>
    /// Materials worn by the rider model. Their textures follow the equipped IDs, while the two
    /// showcase materials follow whichever item is being previewed.
    /// </summary>
    private Material m_BikeMat;

    private Material m_BodyMat;

    private Material m_ShowcaseBikeMat;

    private Material m_ShowcaseBodyMat;

    private UIPanel m_FacebookPanel;

    /// <summary>
    /// Shared dimming background behind both the Facebook prompt and the delete-save prompt.
    /// </summary>
    private UIPanel m_PromptBG;

    private UIPanel m_ResetSavePanel;

    /// <summary>
    /// Restore/buy panel for the full game; m_RetrievalText reports each step of the query or
    /// purchase.
    /// </summary>
    private UIPanel m_PurchaseRetrievePanel;

    private SpriteText m_RetrievalText;

    private UIButton m_BuyGameButton;

    private UIPanel m_Extras;
    #endregion

    #region Init

    /// <summary>
    /// Runs before Start. It starts the analytics session and creates the billing singleton, whose
    /// IsInitialized flag BringInSync checks later.
    /// </summary>
    void Awake()
    {
        FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");

        //This is for initialization
        InAppBilling.Instance();
    }

    // Use this for initialization
    void Start()
    {
        //Starting up Spangled Buck data for new game (No longer a thing since it's purchaseable)
        if (SaveData.Instance().HasCompletedLevel(0, 10) == 0)
        {
            // Level 10 of world 0 acts as a marker. The world lock test below treats world N as
            // reachable when level 10 of world N-1 is complete, so marking it keeps world 1 open.
            // This block runs only while the marker is unset, so the balance is zeroed once, on a
            // fresh save.
            SaveData.Instance().SetLevelCompletion(0, 10, 1);
            SaveData.Instance().SpangledBucks = 0;
        }

        GoalTracker.Instance.Check();

        SocialNetworking.Instance();

        //Load bike and costume materials
        m_BikeMat = Resources.Load("_FBXImports/Materials/MAT_Bike") as Material;
        m_BodyMat = Resources.Load("_FBXImports/Materials/MAT_Costume") as Material;

        //If the game hasn't been bought yet
        if (SaveData.Instance().CurrentWorld > 2 && !SaveData.Instance().HasBoughtGame())
        {
            //Go back to the premium button world
            SaveData.Instance().CurrentWorld = 2;
            // Without the full game only worlds 1 and 2 are playable, so any saved position past
            // them is pulled back. For example, a save at world 4 level 3 becomes world 2 level
            // 10.
            SaveData.Instance().CurrentLevel = 10;
        }

        //Assign world and level numbers
        m_WorldNumber = SaveData.Instance().CurrentWorld;
        m_LevelNumber = SaveData.Instance().CurrentLevel;

        //Assign panel objects
        m_MainPanel = transform.FindChild("OBJ_MainPanel").GetComponent<UIPanel>();
        m_OptionsPanel = transform.FindChild("OBJ_OptionsPanel").GetComponent<UIPanel>();
        m_StorePanel = transform.FindChild("OBJ_StorePanel").GetComponent<UIPanel>();
        m_WorldsPanel = transform.FindChild("OBJ_WorldsPanel").GetComponent<UIPanel>();
        m_LevelsPanel = transform.FindChild("OBJ_LevelsPanel").GetComponent<UIPanel>();
        // Extras is a sub-panel of the main panel; its game-services button is hidden right away.
        m_Extras = m_MainPanel.transform.FindChild("OBJ_Extras").GetComponent<UIPanel>();
        m_Extras.transform.FindChild("OBJ_Gamecenter").gameObject.SetActive(false);

        m_PurchaseRetrievePanel = transform.FindChild("OBJ_RetrievalPanel").GetComponent<UIPanel>();
        m_RetrievalText = m_PurchaseRetrievePanel.transform.FindChild("TXT_Description").GetComponent<SpriteText>();
        m_BuyGameButton = m_PurchaseRetrievePanel.transform.FindChild("OBJ_BuyFull").GetComponent<UIButton>();

        //Set showcased title
        m_ShopTitle = m_StorePanel.transform.FindChild("OBJ_Title").GetComponent<SpriteText>();
        // The title starts on the equipped bike's name because the shop opens on the bike tab.
        m_ShopTitle.Text = DataManager.Instance().Shop.Bikes.GetBikeByID(SaveData.Instance().CurrBikeID).Name;

        //Grab up to all 5 worlds buttons
        UIScrollList worlds = m_WorldsPanel.transform.FindChild("OBJ_WorldList").GetComponent<UIScrollList>();
        // Each world list item i gets button Data i+1, the 1-based world number OnWorldClick
        // stores. Items past the end of WorldList get no handlers; only their lock icon is hidden.
        for (int i = 0; i < worlds.Count; ++i)
        {
            UIButton newButton = worlds.GetItem(i).transform.FindChild("OBJ_ButtonReciever").GetComponent<UIButton>();
            newButton.Data = i + 1;

            //If there is actually a world at that place
            if (i < DataManager.Instance().Worlds.WorldList.Count)
            {
                newButton.scriptWithMethodToInvoke = this;
                // One click runs both OnWorldClick, which stores the world number, and the named
                // ToLevels, which reads it to fill the level screen.
                newButton.methodToInvoke = "ToLevels";
                newButton.AddValueChangedDelegate(OnWorldClick);

                //Count stars
                int numberstars = 0;
                // Sums the per-level counts for levels 1 to 10 of world i+1. For example, ten
                // levels with two stars each shows "20", and a total of 7 prints as "07".
                for(int j = 0; j < 10; j++)
                {
                    numberstars += SaveData.Instance().HasCompletedLevel(i+1, j+1);
                }
                //Assign correct value to star text
                (worlds.GetItem(i).transform.FindChild("OBJ_WorldStars").GetComponent<SpriteText>()).Text = numberstars.ToString("00"); 

                //If it's a locked world (are you are on the last world and not bought)
                if ((numberstars == 0 && SaveData.Instance().HasCompletedLevel(i, 10) == 0) ||
                    (i >= 2 && !SaveData.Instance().HasBoughtGame()))
                {
                    //Grey out everything but the lock
                    for (int j = 0; j < worlds.GetItem(i).transform.childCount; ++j)
                    {
                        // A world is locked when it has no stars and level 10 of the previous
                        // world (1-based number i) is incomplete, or when it is world 3 or later
                        // without the full game. Locked items tint every child except OBJ_Lock. A
                        // child with neither a PackedSprite nor a UIButton keeps its color.
                        if (worlds.GetItem(i).transform.GetChild(j).name != "OBJ_Lock")
                        {
                            if (worlds.GetItem(i).transform.GetChild(j).GetComponent<PackedSprite>() != null)
                            {
                                worlds.GetItem(i).transform.GetChild(j).GetComponent<PackedSprite>().SetColor(GREYED_OUT);
                            }

                            else if (worlds.GetItem(i).transform.GetChild(j).GetComponent<UIButton>() != null)
                            {
                                worlds.GetItem(i).transform.GetChild(j).GetComponent<UIButton>().SetColor(GREYED_OUT);
                            }
                        }
                    }
                }

                //If it's the first world or unlocked
                else
                {
                    // Unlocked worlds just hide the lock icon; they are never tinted here.
                    worlds.GetItem(i).transform.FindChild("OBJ_Lock").gameObject.SetActive(false);
                }
            }

            //If it's a world that doesn't exist yet
            else
            {
                //Turn off locks
                worlds.GetItem(i).transform.FindChild("OBJ_Lock").gameObject.SetActive(false);
            }
        }
        // Scrolled to item 1 here; the first Update scrolls the list back to item 0.
        worlds.ScrollToItem(1, 0.01f);

        //Grab up to 10 levels buttons 
        m_LevelTitle = m_LevelsPanel.transform.FindChild("OBJ_LevelTitle").GetComponent<SpriteText>();
        m_LevelButtonsParent = m_LevelsPanel.transform.FindChild("OBJ_LevelsParent");
        // Buttons are found by name, OBJ_LevelButton1 to OBJ_LevelButtonN, where N is the parent's
        // child count. Every child must therefore be a level button named in that sequence.
        for (int i = 1; i <= m_LevelButtonsParent.childCount; ++i)
        {
            UIButton newButton = m_LevelButtonsParent.FindChild("OBJ_LevelButton" + i).GetComponent<UIButton>();
            newButton.Data = i;
            // PlayLevel reads m_LevelNumber, which OnLevelClick sets from this Data value when the
            // button is pressed.
            newButton.methodToInvoke = "PlayLevel";
            newButton.scriptWithMethodToInvoke = this;
            newButton.AddValueChangedDelegate(OnLevelClick);
        }

        //Find the purchasing buttons
        m_BuyButton = m_StorePanel.transform.FindChild("OBJ_Buy").gameObject;
        m_EquipButton = m_StorePanel.transform.FindChild("OBJ_Equip").gameObject;
        // Both stay hidden until a shop item is clicked; OnBikeClick and OnCostumeClick then show
        // exactly one of them.
        m_BuyButton.SetActive(false);
        m_EquipButton.SetActive(false);

        //Find Shop Buttons
        m_BikeShopButton = m_StorePanel.transform.FindChild("OBJ_ShopBG").FindChild("OBJ_BikeShop").gameObject;
        m_CostumeShopButton = m_StorePanel.transform.FindChild("OBJ_ShopBG").FindChild("OBJ_CostumeShop").gameObject;
        // On the active tab's button the renderer is shown but the collider is off, so it takes no
        // clicks. The other tab's button is clickable but hidden. ActivateBikeShop and
        // ActivateCostumeShop swap these four flags.
        m_BikeShopButton.collider.enabled = false;
        m_BikeShopButton.renderer.enabled = true;
        m_CostumeShopButton.collider.enabled = true;
        m_CostumeShopButton.renderer.enabled = false;

        //Set showcased materials
        m_ShowcaseBikeMat = Resources.Load("_FBXImports/Materials/MAT_ShowcaseBike") as Material;
        m_ShowcaseBodyMat = Resources.Load("_FBXImports/Materials/MAT_ShowcaseCostume") as Material;

        //Assign starting bike and costume numbers
        m_BikeNumber = SaveData.Instance().CurrBikeID;
        m_CostumeNumber = SaveData.Instance().CurrCostumeID;

        //Assign showcase materials
        m_ShowcaseBikeMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_B_" + DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name.Replace(" ", string.Empty)) as Texture2D;
        m_ShowcaseBodyMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_C_" + DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name.Replace(" ", string.Empty)) as Texture2D;

        //Assign showcased materials
        m_BikeMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_B_" + DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name.Replace(" ", string.Empty)) as Texture2D;
        m_BodyMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_C_" + DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name.Replace(" ", string.Empty)) as Texture2D;
        // The active category's showcase material is drawn at 0.5 grey and the inactive one at a
        // dimmer 0.2; the Activate methods swap these values.
        m_ShowcaseBikeMat.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        m_ShowcaseBodyMat.color = new Color(0.2f, 0.2f, 0.2f, 1f);

        //Acquire spangled bucks and display total
        m_CurrentMoney = m_StorePanel.transform.FindChild("OBJ_ShopBG").FindChild("OBJ_MoneyText").GetComponent<NumberInterpolator>();
        m_CurrentMoney.StringCode = string.Empty;
        m_CurrentMoney.InterpToNum(SaveData.Instance().SpangledBucks, SaveData.Instance().SpangledBucks);

        //Setup bikes in shop 
        m_BikeList = m_StorePanel.transform.FindChild("OBJ_ShopBG").FindChild("OBJ_BikeList").GetComponent<UIScrollList>();

        BikeData bikes = DataManager.Instance().Shop.Bikes;
        // Bike ID i+1 maps to a prefab with a two-digit suffix, e.g. ID 3 loads
        // OBJ_BikeShopObject03, and a missing prefab skips that bike. LoginFacebook and
        // PurchaseCurrent look entries up with GetItem(ID - 1), which matches only when a prefab
        // exists for every ID from 01 upward.
        for (int i = 0; i < bikes.BikeList.Count; ++i)
        {
            //If our resource path for the bike object is valid
            if(Resources.Load("_Prefabs/_FrontEnd/OBJ_BikeShopObject" + (i+1).ToString("00")) != null)
            {
                //Instantiate from the generated resource path file
                GameObject newObj = Instantiate(Resources.Load("_Prefabs/_FrontEnd/OBJ_BikeShopObject" + (i+1).ToString("00"))) as GameObject;

                //Add all button additions
                UIButton shopButt = newObj.transform.FindChild("OBJ_ButtonTrigger").GetComponent<UIButton>();
                // The bike ID stored here is what OnBikeClick reads back.
                shopButt.Data = (i+1);
                shopButt.AddValueChangedDelegate(OnBikeClick);


                //If we own the bike, show owned, otherwise add the bike price
                if (SaveData.Instance().GetOwnsBike(i+1))
                {
                    // Owned bikes read OWNED, and unowned bikes show their Cost. A negative cost
                    // leaves the prefab's own text, and PurchaseCurrent also refuses negative
                    // costs.
                    newObj.transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = "OWNED";
                }

                else if (bikes.GetBikeByID(i+1).Cost >= 0)
                {
                    newObj.transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = bikes.GetBikeByID(i + 1).Cost.ToString();
                }

                //Add to list
                m_BikeList.AddItem(newObj);
            }
        }

        //Setup costumes in shop 
        m_CostumeList = m_StorePanel.transform.FindChild("OBJ_ShopBG").FindChild("OBJ_CostumeList").GetComponent<UIScrollList>();

        CostumeData costumes = DataManager.Instance().Shop.Costumes;
        // Builds the costume list the same way as the bikes: ID i+1, a two-digit prefab suffix,
        // OWNED or the cost. The list is then hidden until the costume tab is chosen.
        for (int i = 0; i < costumes.CostumeList.Count; ++i)
        {
            //If our resource path for the bike object is valid
            if (Resources.Load("_Prefabs/_FrontEnd/OBJ_CostumeShopObject" + (i+1).ToString("00")) != null)
            {
                //Instantiate from the generated resource path file
                GameObject newObj = Instantiate(Resources.Load("_Prefabs/_FrontEnd/OBJ_CostumeShopObject" + (i+1).ToString("00"))) as GameObject;

                //Add all button additions
                UIButton shopButt = newObj.transform.FindChild("OBJ_ButtonTrigger").GetComponent<UIButton>();
                shopButt.Data = (i + 1);
                shopButt.AddValueChangedDelegate(OnCostumeClick);


                //If we own the costume, show owned, otherwise add the bike price
                if (SaveData.Instance().GetOwnsCostume(i + 1))
                {
                    newObj.transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = "OWNED";
                }

                else if (costumes.GetCostumeByID(i + 1).Cost >= 0)
                {
                    newObj.transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = costumes.GetCostumeByID(i + 1).Cost.ToString();
                }

                //Add to list
                m_CostumeList.AddItem(newObj);
            }
        }

        //Turn off list temporarily since bikes appear first
        m_CostumeList.gameObject.SetActive(false);

        //Obtain Handedness
        m_HandednessL = m_OptionsPanel.transform.FindChild("OBJ_FlipHandLeft").gameObject;
        m_HandednessR = m_OptionsPanel.transform.FindChild("OBJ_FlipHandRight").gameObject;
        // The visible button is the handedness a press switches to: a left-handed save hides
        // FlipHandLeft and shows FlipHandRight. FlipHand keeps this pairing.
        if (SaveData.Instance().LeftHanded)
        {
            m_HandednessL.SetActive(false);
        }

        else
        {
            m_HandednessR.SetActive(false);
        }

        // The first child of each mute button is its muted indicator, shown while that channel is
        // muted.
        m_MutedSounds = m_OptionsPanel.transform.FindChild("OBJ_MuteSound").GetChild(0).gameObject;
        m_MutedMusics = m_OptionsPanel.transform.FindChild("OBJ_MuteMusic").GetChild(0).gameObject;
        m_MutedSounds.SetActive(SFXManager.Instance().IsMutedSFX());
        m_MutedMusics.SetActive(SFXManager.Instance().IsMutedMUS());

        m_PromptBG = transform.FindChild("OBJ_FacebookPrompt").FindChild("OBJ_Background").GetComponent<UIPanel>();
        m_FacebookPanel = transform.FindChild("OBJ_FacebookPrompt").FindChild("OBJ_PanelBG").GetComponent<UIPanel>();
        m_ResetSavePanel = transform.FindChild("OBJ_DeleteSave").GetComponent<UIPanel>();

        // Music is restarted unless the previous scene was Credits.
        if (TransitionManager.Instance().LastScene != "Credits")
            SFXManager.Instance().PlayMusic("MenuMusic", 0.5f);

        if (NEXT_MODEL == eStartingModel.MAIN)
            SFXManager.Instance().PlaySFX("Yeehaa", Vector3.zero, 0.2f);

        //Drop both logo and bill
        transform.FindChild("OBJ_MainPanel").FindChild("FBX_FrontEndBill").GetComponent<UIPanel>().BringIn();
        transform.FindChild("OBJ_MainPanel").FindChild("OBJ_LogoHill").GetComponent<UIPanel>().BringIn();
        // AnimateFEBill is registered as a temporary transition delegate on the logo hill; it
        // plays the front-end bill model's animation.
        transform.FindChild("OBJ_MainPanel").FindChild("OBJ_LogoHill").GetComponent<UIPanel>().AddTempTransitionDelegate(AnimateFEBill);
        transform.FindChild("OBJ_MainPanel").FindChild("OBJ_LogoBill").GetComponent<UIPanel>().BringIn();
    }

    #endregion

    #region Main Update
    void Update()
    {
        //If it's the first update
        if (m_FirstUpdate)
        {
            //If we started at the main menu 
            if (NEXT_MODEL == eStartingModel.MAIN)
            {
                // Main start: only the main panel is brought in, and m_CurrentPanel stays null.
                m_MainPanel.BringIn();
            }

            //If we started at the world select
            else if (NEXT_MODEL == eStartingModel.LEVELS)
            {
                // Opens the level screen for the world and level loaded in Start. Because
                // m_CurrentPanel is still null, ToLevels skips its dismiss.
                ToLevels();
            }

            //If we started at the shop (finished beating a level and the shop option is chosen)
            else if (NEXT_MODEL == eStartingModel.SHOP)
            {
                //Move everything off
                m_MainPanel.transform.position = m_MainPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).animParams[0].vec;
                // Places the main and worlds panels at the first position of their DismissBack
                // transitions, so they are already out of view when the shop opens directly.
                m_WorldsPanel.transform.position = m_WorldsPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).animParams[0].vec;

                // After the levels panel's next transition, ResetStoreButton points the shop's
                // back button at ReturnToMain again, undoing the ToLevels route set below.
                m_LevelsPanel.AddTempTransitionDelegate(ResetStoreButton);

                //If we just beat a level, increment level / world pointers to match what we're showing
                if (BEAT_LAST_LEVEL)
                {
                    // Moves to the next level, or to level 1 of the next world after the last
                    // level. For example, finishing level 10 of a 10-level world 1 gives world 2
                    // level 1. Finishing world 2 advances only with the full game; otherwise it
                    // stays at world 2 level 10. After the last world the numbers stay unchanged.
                    if(m_LevelNumber + 1 > DataManager.Instance().Worlds.WorldList[m_WorldNumber - 1].Levels.Count)
                    {
                        if(m_WorldNumber + 1 <= DataManager.Instance().Worlds.WorldList.Count)
                        {
                            if(m_WorldNumber == 2)
                            {
                                //If we can play more worlds, then unlock world 3
                                if(SaveData.Instance().HasBoughtGame())
                                {
                                    ++m_WorldNumber;
                                    m_LevelNumber = 1;
                                }
                            }
                            else
                            {
                                ++m_WorldNumber;
                                m_LevelNumber = 1;
                            }
                        }
                    }
                    else
                    {
                        ++m_LevelNumber;
                    }
                }

                // From the shop after a level, the back button returns to that world's level
                // screen instead of the main menu.
                m_StorePanel.transform.FindChild("OBJ_BackToMain").GetComponent<UIButton>().methodToInvoke = "ToLevels";

                ToStores();
            }

            //Scroll the world list back to the start
            m_WorldsPanel.transform.FindChild("OBJ_WorldList").GetComponent<UIScrollList>().ScrollToItem(
                0, 0.01f);

            // Cleared so the screen choice and the scroll run only once per scene load.
            m_FirstUpdate = false;
        }
    }

    #endregion

    #region SFX / Quit Methods
    /// <summary>
    /// Shared click sound; most transition and shop handlers call it after their work.
    /// </summary>
    private void ButtonClick()
    {
        SFXManager.Instance().PlaySFX("ButtonClick", Vector3.zero, 0f, false,0f,0f,0f,0.65f);
    }

    private void Quit()
    {
        Application.Quit();
    }
    #endregion

    /// <summary>
    /// Returns a world string from the number passed in
    /// </summary>
    private string GetWorldFromNum(int i)
    {
        // World numbers are 1-based: 1 maps to WorldList[0]. A value of 0, or one past the list,
        // returns the error text, which ToLevels then shows as the title.
        if (i > 0 && i <= DataManager.Instance().Worlds.WorldList.Count)
        {
            return DataManager.Instance().Worlds.WorldList[i - 1].Name;
        }

        else
        {
            return "ERROR: The world number was out of bounds";
        }
    }

    private void LoginFacebook()
    {

        // Without a valid session it logs in and asks for publish rights; with one, it only
        // requests the publish permissions again.
        if (!SocialNetworking.Instance().FBIsSessionValid())
        {
            SocialNetworking.Instance().FBLoginWithPublishingPrompt(new string[] { "email" }, new string[] { "publish_stream", "publish_actions" }, FacebookSessionDefaultAudience.Friends);
        }
        else
        {
            SocialNetworking.Instance().FBReauthorizeWithPublishPermissions(new string[] { "publish_stream", "publish_actions" }, 
                FacebookSessionDefaultAudience.Friends); 
        }
      
        // The Facebike is granted right after the request above, without checking its result, and
        // only if it is not already owned.
        if (!SaveData.Instance().GetOwnsBike(DataManager.Instance().Shop.Bikes.GetBikeByName("Facebike").ID))
        {
            SaveData.Instance().SetOwnsBike(DataManager.Instance().Shop.Bikes.GetBikeByName("Facebike").ID, true);

            //If we are on the store panel, enable equip button, disable buy button and make the text say equip
            if (m_CurrentPanel == m_StorePanel && m_BikeNumber == DataManager.Instance().Shop.Bikes.GetBikeByName("Facebike").ID)
            {
                m_BuyButton.SetActive(false);
                m_EquipButton.SetActive(true);
                EquipCurrent();
            }

            // Finds the list entry by ID minus one, the same position rule used when the shop was
            // built.
            m_BikeList.GetItem(DataManager.Instance().Shop.Bikes.GetBikeByName("Facebike").ID -1)
                .transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = "NEW";

            FIRST_LIKEBIKE = true;
        }
    }

    #region In-App Billing and Post-Purchase Checker

    /// <summary>
    /// Callback for AttemptGameBuy; a null error means success. Either way it unregisters itself
    /// and reloads this scene, so every screen is rebuilt from the saved purchase state.
    /// </summary>
    private void BuyDel(string error, GooglePurchase gp)
    {
        if (error == null)
        {
            m_RetrievalText.Text = "You've now bought the Full Hill Bill Game, thanks for playing!"; 
            m_BuyGameButton.gameObject.SetActive(false);
        }
        else
        {
            m_RetrievalText.Text = "Purchase failed with error: " + error;
        }

        InAppBilling.Instance().RemoveBuyDelegate(BuyDel);

        TransitionManager.Instance().FadeToScene("FrontEnd", 0, 0.667f, 0.667f);
    }

    private void QueryStatus(string error, List<GooglePurchase> p, List<GoogleSkuInfo> s)
    {
        // Unregisters first so this callback handles only one inventory reply per SyncPurchase
        // call.
        InAppBilling.Instance().RemoveQueryDelegate(QueryStatus);

        if (error != null)
        {
            m_RetrievalText.Text = "Attempt to grab your google play purchase records failed with error: " + error;
        }

        else
        {
            //If the list is empty, tell the user that nothing was found and ask if they want to purchase
            if (p.Count == 0)
            {
                // The wording depends on where the check started: from the options panel it
                // reports a failed restore, elsewhere it is a plain offer. Both show the buy
                // button.
                if (m_CurrentPanel == m_OptionsPanel)
                {
                    m_RetrievalText.Text = "No successful purchases were found. Would you like to buy Hill Bill now?";
                }
                else
                {
                    m_RetrievalText.Text = "Would you like to buy the full Hill Bill game?";
                }
                m_BuyGameButton.gameObject.SetActive(true);
            }

            else
            {
                //Parse through possible purchase results
                foreach (GooglePurchase gp in p)
                {
                    // Only the full-game product decides the outcome, and the first match ends the
                    // method. The Purchased state records the unlock and reloads the scene; any
                    // other state offers the buy button.
                    if (gp.productId == "full.game.purchase")
                    {
                        if (gp.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                        {
                            if (m_CurrentPanel == m_OptionsPanel)
                            {
                                m_RetrievalText.Text = "Purchase successfully found! Reloading...";
                            }

                            else
                            {
                                m_RetrievalText.Text = "You're previous purchase has been found! Reloading...";
                            }
                            SaveData.Instance().SetHasBoughtGame(true);
                            TransitionManager.Instance().FadeToScene("FrontEnd", 0, 0.667f, 0.667f);
                        }
                        else
                        {
                            m_RetrievalText.Text = "You have not purchased or have refunded/canceled Hill Bill. Buy now?";
                            m_BuyGameButton.gameObject.SetActive(true);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the panel to its waiting text and unregisters QueryStatus, so a reply that arrives
    /// after closing changes nothing.
    /// </summary>
    private void CloseRetrieval()
    {
        m_BuyGameButton.gameObject.SetActive(false);
        m_PurchaseRetrievePanel.Dismiss();
        m_RetrievalText.Text = "PLEASE WAIT WHILE WE CHECK FOR YOUR PURCHASE INFORMATION";
        InAppBilling.Instance().RemoveQueryDelegate(QueryStatus);
    }

    /// <summary>
    /// Shows the panel first, so its text reports either the billing start-up failure or the query
    /// progress.
    /// </summary>
    private void BringInSync()
    {
        m_PurchaseRetrievePanel.BringIn();
        if (!InAppBilling.Instance().IsInitialized)
        {
            m_RetrievalText.Text = "Attempt to grab your purchase record failed because GoogleIAB could not initialize";
        }

        else
        {
            SyncPurchase();
        }
    }

    private void SyncPurchase()
    {
        // An already-bought save skips the store query. Otherwise QueryStatus is registered before
        // InitializeInventory is asked for the single full-game product, so the reply is caught.
        if (SaveData.Instance().HasBoughtGame())
        {
            m_RetrievalText.Text = "You already have a full active version of Hill Bill";
        }

        else
        {
            //Give status
            InAppBilling.Instance().AddQueryDelegate(QueryStatus);

            //Only make the product ids we're purchasing
            InAppBilling.Instance().InitializeInventory(new string[] { "full.game.purchase" });
        }
    }

    private void AttemptGameBuy()
    {
        // BuyDel is added after TryPurchase and removes itself once it has handled the purchase
        // result.
        InAppBilling.Instance().TryPurchase("full.game.purchase");
        InAppBilling.Instance().AddBuyDelegate(BuyDel);
        Debug.Log("[FrontEnd] - Purchase of Full Game Attempt");
    }

    #endregion

    private void PromptReset()
    {
        // The reset prompt reuses the shared background; KeepSave dismisses both panels.
        m_PromptBG.BringIn();
        m_ResetSavePanel.BringIn();
    }

    private void DeleteSave()
    {
        // The IsFading guard stops repeated presses from deleting and reloading again while the
        // fade is running.
        if (!TransitionManager.Instance().IsFading)
        {
            SaveData.Instance().DeleteSaveData();
            TransitionManager.Instance().FadeToScene("FrontEnd", 0, 0.667f, 0.667f);
        }
    }

    private void KeepSave()
    {
        m_PromptBG.Dismiss();
        m_ResetSavePanel.Dismiss();
    }

    #region Transition Methods
    private void ToOptions()
    {
        // Forward transitions dismiss the main panel and record the new panel in m_CurrentPanel
        // for the back transitions.
        m_MainPanel.Dismiss();
        m_CurrentPanel = m_OptionsPanel;
        m_CurrentPanel.BringIn();
        ButtonClick();
    }

    private void ToWorlds()
    {
        m_MainPanel.Dismiss();
        m_CurrentPanel = m_WorldsPanel;
        m_CurrentPanel.BringIn();
        ButtonClick();
    }

    private void ToLevels()
    {
        //If this isn't the default starting level
        if (m_CurrentPanel != null) { m_CurrentPanel.Dismiss(); }
        // Reached from the world button (after OnWorldClick), from a LEVELS start, or from the
        // shop back button after a level.
        m_CurrentPanel = m_LevelsPanel;
        m_CurrentPanel.BringIn();
        ButtonClick();

        //Set world title at top of panel
        m_LevelTitle.Text = GetWorldFromNum(m_WorldNumber);

        Transform levelsParent = m_LevelsPanel.transform.FindChild("OBJ_LevelsParent");
        Transform levelButton;
        // starsCount carries the previous level's count into the next loop pass, so a level
        // unlocks once the level before it has at least one star; it starts at 1 to keep level 1
        // open. Example: counts 3, 1, 0 for levels 1 to 3 leave levels 1 to 3 open and lock level
        // 4 onward.
        int starsCount = 1;
        for (int j = 0; j < levelsParent.childCount; ++j)
        {
            levelButton = levelsParent.FindChild("OBJ_LevelButton" + (j + 1));
            if (starsCount > 0)
            {
                for (int k = 0; k < levelButton.childCount; ++k)
                {
                    if (levelButton.GetChild(k).GetComponent<PackedSprite>() != null)
                    {
                        levelButton.GetChild(k).GetComponent<PackedSprite>().SetColor(FULL_COLOR);
                        levelButton.GetChild(k).renderer.enabled = true;
                    }
                }
                // Unlocked: show the number, hide the lock and disable the blocker's collider so
                // the button receives clicks.
                levelButton.FindChild("OBJ_LevelText").renderer.enabled = true;
                levelButton.FindChild("OBJ_Lock").renderer.enabled = false;
                levelButton.FindChild("OBJ_Blocker").collider.enabled = false;
            }
            else
            {
                for (int k = 0; k < levelButton.childCount; ++k)
                {
                    if (levelButton.GetChild(k).GetComponent<PackedSprite>() != null)
                    {
                        levelButton.GetChild(k).GetComponent<PackedSprite>().SetColor(GREYED_OUT);
                        levelButton.GetChild(k).renderer.enabled = true;
                        levelButton.GetChild(k).renderer.Render(0);
                    }
                }
                levelButton.FindChild("OBJ_LevelText").renderer.enabled = false;
                levelButton.FindChild("OBJ_Lock").renderer.enabled = true;
                // Locked: the blocker's collider is enabled and the lock is shown at full color
                // over the greyed sprites.
                levelButton.FindChild("OBJ_Blocker").collider.enabled = true;
                levelButton.FindChild("OBJ_Lock").GetComponent<PackedSprite>().SetColor(FULL_COLOR);
            }
            // Reads this level's own count, which sets its star icons and the next level's lock.
            // At most three icons exist, so a count above 3 shows all three.
            starsCount = SaveData.Instance().HasCompletedLevel(m_WorldNumber, j + 1);
            for (int k = 0; k < 3; ++k)
            {
                if (k < starsCount)
                {
                    levelButton.FindChild("OBJ_Star" + (k + 1)).renderer.enabled = true;
                }
                else
                {
                    levelButton.FindChild("OBJ_Star" + (k + 1)).renderer.enabled = false;
                }
            }
        }
    }

    private void ToStores()
    {
        m_MainPanel.Dismiss();
        m_CurrentPanel = m_StorePanel;
        m_CurrentPanel.BringIn();
        ButtonClick();
    }

    private void BackToWorlds()
    {
        if (!TransitionManager.Instance().IsFading)
        {
            // Back transitions use the DismissBack and BringInBack modes for the reverse slide.
            // The IsFading guard ignores presses during a scene fade.
            m_CurrentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
            m_CurrentPanel = m_WorldsPanel;
            m_CurrentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
            ButtonClick();
        }
    }

    private void BackToStores()
    {
        m_CurrentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        m_CurrentPanel = m_StorePanel;
        m_CurrentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
        ButtonClick();
    }

    private void ReturnToMain()
    {
        // Brings the main panel back without changing m_CurrentPanel.
        m_CurrentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        m_MainPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
        ButtonClick();
    }

    private void PlayLevel()
    {
        if (!TransitionManager.Instance().IsFading)
        {
            //Store current world and level into SaveData as pertinent information to play it
            SaveData.Instance().CurrentWorld = m_WorldNumber;
            SaveData.Instance().CurrentLevel = m_LevelNumber;
            // Placement, camera pan and orthographic size are reset to fixed start values before
            // loading. The scene name joins both numbers, e.g. world 2 level 7 loads LVL_2-7.
            SaveData.Instance().CurrLevelPlacement = Vector3.one;
            SaveData.Instance().CurrCamPanPos = Vector3.one;
            SaveData.Instance().CurrLevelOrthoSize = 45f;

            //Play the current level
            TransitionManager.Instance().FadeToScene("LVL_" + m_WorldNumber + "-" + m_LevelNumber, 0, 0.667f, 0.667f);
            ButtonClick();
        }
    }
    #endregion

    #region Play Settings
    private void MuteSound()
    {
		SFXManager.Instance().MuteSFX();
		// After the toggle, the indicator follows the saved mute flag.
		m_MutedSounds.SetActive(SaveData.Instance().MutedSFX);
        ButtonClick();
    }

    private void MuteMusic()
    {
		SFXManager.Instance().MuteMusic();
		m_MutedMusics.SetActive(SaveData.Instance().MutedMusic);
        ButtonClick();
    }

    private void FlipHand()
    {
        // Swaps the visible hand button and the saved flag together; the guard ignores presses
        // during a fade.
        if (!TransitionManager.Instance().IsFading)
        {
            //Set handedness
            if (SaveData.Instance().LeftHanded)
            {
                m_HandednessL.SetActive(true);
                m_HandednessR.SetActive(false);
                SaveData.Instance().LeftHanded = false;
            }

            else
            {
                m_HandednessL.SetActive(false);
                m_HandednessR.SetActive(true);
                SaveData.Instance().LeftHanded = true;
            }
            ButtonClick();
        }
    }
    #endregion

    #region Shop Methods
    private void PurchaseCurrent()
    {
        Bike tempBike;
        Costume tempCostume;
        //Check if it's bike or not (and apply texture!)
        if (m_IsSelectingBike)
        {
            tempBike = DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber);
            // A purchase needs the balance to cover a non-negative cost. Example: a balance of 500
            // and a cost of 300 leave 200, and the item is marked owned, shown as NEW and
            // equipped; a cost of 600 plays the buzz instead.
            if (SaveData.Instance().SpangledBucks >= tempBike.Cost && tempBike.Cost >= 0)
            {
                //Deduct spangled bucks (subtract shop)
                SaveData.Instance().SpangledBucks = SaveData.Instance().SpangledBucks - tempBike.Cost;

                //Save bike as bought
                SaveData.Instance().SetOwnsBike(m_BikeNumber, true);

                //Update text
                m_CurrentMoney.InterpToNum(SaveData.Instance().SpangledBucks, SaveData.Instance().SpangledBucks);

                //Turn off buy button, turn on equip
                m_BuyButton.SetActive(false);
                m_EquipButton.SetActive(true);

                //Remove cost text and add "New"
                m_BikeList.GetItem(m_BikeNumber - 1).transform.FindChild("OBJ_MoneyText").GetComponent <SpriteText>().Text = "NEW";

                EquipCurrent();

                ButtonClick();

                FlurryAgent.Instance.logEvent("Shop - Bike - " + tempBike.Name);

                // The post text replaces the XXXX placeholder in the Bike message with the bike's
                // name.
                if (CAN_FACEBOOK && SocialNetworking.Instance().FBIsSessionValid())
                {
                    SocialNetworking.Instance().FBPostLinkWithLinkToImageAndDescription(
                        DataManager.Instance().SocialData.GetPostInfo("Bike").Message.Replace("XXXX", tempBike.Name),
                        "https://studio.example/facebook", "Hill Bill",
                        DataManager.Instance().SocialData.GetPostInfo("Bike").ImageLink);
                }

            }

            else if (m_BikeNumber == DataManager.Instance().Shop.Bikes.GetBikeByName("Facebike").ID 
             && !SocialNetworking.Instance().FBIsSessionValid())
            {
                // When the Facebike can't be bought with currency and there is no valid session,
                // the Facebook prompt opens instead; accepting it grants the bike through
                // LoginFacebook.
                FlurryAgent.Instance.logEvent("Shop - Bike - " + tempBike.Name);
                ButtonClick();
                FacebookButton();
                FlurryManager.logEvent("Facebook Prompt Through Shop");
            }

            else //Not enough Spangled Bucks
            {
                SFXManager.Instance().PlaySFX("Buzz", Vector3.zero, 0f, false,0f,0f,0f,0.45f);
            }
        }
        else
        {
            tempCostume = DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber);
            // Costumes follow the same purchase rule as bikes but have no Facebook-prompt branch.
            if (SaveData.Instance().SpangledBucks >= tempCostume.Cost && tempCostume.Cost >= 0)
            {
                //Deduct spangled bucks (subtract shop)
                SaveData.Instance().SpangledBucks = SaveData.Instance().SpangledBucks - tempCostume.Cost;

                //Save costume as bought
                SaveData.Instance().SetOwnsCostume(m_CostumeNumber, true);

                //Update text
                m_CurrentMoney.InterpToNum(SaveData.Instance().SpangledBucks, SaveData.Instance().SpangledBucks);

                //Turn off buy button, turn on equip
                m_BuyButton.SetActive(false);
                m_EquipButton.SetActive(true);

                //Remove cost text and add "New"
                m_CostumeList.GetItem(m_CostumeNumber - 1).transform.FindChild("OBJ_MoneyText").GetComponent<SpriteText>().Text = "NEW";

                EquipCurrent();

                ButtonClick();

                // Same placeholder swap as for bikes, using the Costume post message.
                FlurryAgent.Instance.logEvent("Shop - Costume - " + tempCostume.Name);

                if (CAN_FACEBOOK && SocialNetworking.Instance().FBIsSessionValid())
                {
                    SocialNetworking.Instance().FBPostLinkWithLinkToImageAndDescription(
                        DataManager.Instance().SocialData.GetPostInfo("Costume").Message.Replace("XXXX", tempCostume.Name),
                        "https://studio.example/facebook", "Hill Bill",
                        DataManager.Instance().SocialData.GetPostInfo("Costume").ImageLink);
                }
            }

            else //Not enough Spangled Bucks
            {
                SFXManager.Instance().PlaySFX("Buzz", Vector3.zero, 0f, false,0f,0f,0f,0.3f);
            }
        }
    }

    /// <summary>
    /// Applies currently selected costume in shop (requires bought, either freshly or bought earlier)
    /// </summary>
    private void EquipCurrent()
    {
        //Apply and save new costume/bike (do this in the bike and costume texture selector)
        if (m_IsSelectingBike)
        {
            // Saves the equipped ID and swaps the worn material's texture using the same
            // space-stripped name path as Start.
            SaveData.Instance().CurrBikeID = m_BikeNumber;
            m_BikeMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_B_" + DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name.Replace(" ", string.Empty)) as Texture2D;
        }

        else
        {
            SaveData.Instance().CurrCostumeID = m_CostumeNumber;
            m_BodyMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_C_" + DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name.Replace(" ", string.Empty)) as Texture2D;
        }

        ButtonClick();
    }

    private void ActivateBikeShop()
    {
        //Turn On and Off Shop Buttons
        m_BikeShopButton.collider.enabled = false;
        // Makes the bike tab active: its button stops taking clicks, the costume button becomes
        // clickable, and the lists and showcase brightness follow.
        m_BikeShopButton.renderer.enabled = true;
        m_CostumeShopButton.collider.enabled = true;
        m_CostumeShopButton.renderer.enabled = false;

        //Turn on and off UI lists
        m_BikeList.gameObject.SetActive(true);
        m_CostumeList.gameObject.SetActive(false);

        //Lower and raise material colors
        m_ShowcaseBikeMat.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        m_ShowcaseBodyMat.color = new Color(0.2f, 0.2f, 0.2f, 1f);

        //Show name of showcased item
        m_ShopTitle.Text = DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name;

        m_IsSelectingBike = true;

        ButtonClick();
    }

    private void ActivateCostumeShop()
    {
        //Turn On and Off Shop Buttons
        m_BikeShopButton.collider.enabled = true;
        // Mirror of ActivateBikeShop for the costume tab.
        m_BikeShopButton.renderer.enabled = false;
        m_CostumeShopButton.collider.enabled = false;
        m_CostumeShopButton.renderer.enabled = true;

        //Turn on and off UI lists
        m_BikeList.gameObject.SetActive(false);
        m_CostumeList.gameObject.SetActive(true);

        //Lower and raise material colors
        m_ShowcaseBikeMat.color = new Color(0.2f, 0.2f, 0.2f, 1f);
        m_ShowcaseBodyMat.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        //Show name of showcased item
        m_ShopTitle.Text = DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name;

        m_IsSelectingBike = false;

        ButtonClick();
    }
    #endregion

    #region Credits and Links

    private void ToCredits()
    {

        // The guard ignores presses while a fade is already running.
        if (!TransitionManager.Instance().IsFading)
        {
            FlurryAgent.Instance.logEvent("Clicked Credits Button");
            TransitionManager.Instance().FadeToScene("Credits", 0, 0.667f, 0.667f);
            ButtonClick();
        }
    }

    private void FacebookButton()
    {
        // Opened from the menu or from PurchaseCurrent's Facebike branch; ConfirmFacebook or
        // DenyFacebook dismisses both panels.
        m_PromptBG.BringIn();
        m_FacebookPanel.BringIn();
        FlurryAgent.Instance.logEvent("Clicked Facebook Button");
    }

    private void ConfirmFacebook()
    {
        // Both branches log the same event, differing only in the Already Logged In flag, before
        // LoginFacebook runs.
        CAN_FACEBOOK = true;
        Dictionary<string, string> flurryDatum = new Dictionary<string, string>();
        if (SocialNetworking.Instance().FBIsSessionValid())
        {
            flurryDatum.Add("Already Logged In", "true");
            FlurryAgent.Instance.logEvent("Facebook - Accepted", flurryDatum);
        }

        else
        {
            flurryDatum.Add("Already Logged In", "false");
            FlurryAgent.Instance.logEvent("Facebook - Accepted", flurryDatum);
        }
        LoginFacebook();
        m_PromptBG.Dismiss();
        m_FacebookPanel.Dismiss();
    }

    private void DenyFacebook()
    {
        CAN_FACEBOOK = false;
        FlurryAgent.Instance.logEvent("Facebook - Denied by User");
        m_PromptBG.Dismiss();
        m_FacebookPanel.Dismiss();
    }

    private void TwitterButton()
    {
        // Opens an external link in the browser and logs the click.
        Application.OpenURL("https://studio.example/twitter");
        FlurryAgent.Instance.logEvent("Clicked Twitter Button");
    }

    private void GameCenter()
    {
        // Does nothing when the service is unavailable. A player who isn't signed in is asked to
        // authenticate; a signed-in player sees the leaderboards.
        if (GoalTracker.Instance.ServiceIsAvailable())
        {
            if(!GoalTracker.Instance.IsPlayerAuthenticated())
            {
                GoalTracker.Instance.AuthenticatePlayer();
                Dictionary<string, string> flurryDatum = new Dictionary<string, string>();
                flurryDatum.Add("Already Logged In", "false");
                FlurryAgent.Instance.logEvent("Clicked Game Services Button", flurryDatum);
            }
            else
            {
                Dictionary<string, string> flurryDatum = new Dictionary<string, string>();
                flurryDatum.Add("Already Logged In", "true");
                FlurryAgent.Instance.logEvent("Clicked Game Services Button", flurryDatum);
                GoalTracker.Instance.ShowLeaderboards();
            }
        }
    }

    private void Extras()
    {
        //if is off screen
        if(m_Extras.transform.localPosition.y < m_Extras.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).animParams[0].vec.y)
        {
            // The toggle compares the panel's local y with the first animation vector of its
            // BringInForward transition. Below it, the panel is brought in; otherwise it is
            // dismissed.
            m_Extras.BringIn();
            FlurryAgent.Instance.logEvent("Clicked Extras Button");
        }
        else
        {
            m_Extras.Dismiss();
        }
    }
    #endregion

    #region Easter Eggs Methods
    private void Promo1()
    {
        // Shortcuts that set a fixed world and level and go through PlayLevel, so the fade guard
        // applies; this one loads LVL_1-10.
        m_WorldNumber = 1;
        m_LevelNumber = 10;
        PlayLevel();
    }

    private void Promo2()
    {
        m_WorldNumber = 2;
        m_LevelNumber = 7;
        PlayLevel();
    }

    private void Promo3()
    {
        m_WorldNumber = 5;
        m_LevelNumber = 4;
        PlayLevel();
    }
    #endregion

    #region Event Methods

    private void AnimateFEBill(UIPanelBase panel, EZTransition transition)
    {
        // Runs from the temporary delegate added in Start and plays the bill model's animation.
        transform.FindChild("OBJ_MainPanel").FindChild("FBX_FrontEndBill").animation.Play();
    }

    private void OnWorldClick(IUIObject obj)
    {
        // Data holds the 1-based world number set in Start; ToLevels reads it when the same click
        // runs the named method.
        m_WorldNumber = (int)(((UIButton)obj).Data);
        ButtonClick();
    }

    private void OnLevelClick(IUIObject obj)
    {
        // Ignored during a fade so the level number can't change while PlayLevel's scene load is
        // running.
        if (!TransitionManager.Instance().IsFading)
        {
            m_LevelNumber = (int)(((UIButton)obj).Data);
            ButtonClick();
        }
    }

    private void OnBikeClick(IUIObject obj)
    {
        // Owned items show Equip and unowned ones show Buy. The ID is then stored and the showcase
        // retextured, so PurchaseCurrent and EquipCurrent act on this bike.
        if(SaveData.Instance().GetOwnsBike((int)(((UIButton)obj).Data)))
        {
            m_BuyButton.SetActive(false);
            m_EquipButton.SetActive(true);
        }
        else
        {
            m_BuyButton.SetActive(true);
            m_EquipButton.SetActive(false);
        }

        m_BikeNumber = (int)(((UIButton)obj).Data);
        m_ShowcaseBikeMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_B_" + DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name.Replace(" ", string.Empty)) as Texture2D;

        m_ShopTitle.Text = DataManager.Instance().Shop.Bikes.GetBikeByID(m_BikeNumber).Name;

        ButtonClick();
    }

    private void OnCostumeClick(IUIObject obj)
    {
        // Mirror of OnBikeClick for costumes, retexturing the showcase body material.
        if (SaveData.Instance().GetOwnsCostume((int)(((UIButton)obj).Data)))
        {
            m_BuyButton.SetActive(false);
            m_EquipButton.SetActive(true);
        }
        else
        {
            m_BuyButton.SetActive(true);
            m_EquipButton.SetActive(false);
        }

        m_CostumeNumber = (int)(((UIButton)obj).Data);
        m_ShowcaseBodyMat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_C_" + DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name.Replace(" ", string.Empty)) as Texture2D;

        m_ShopTitle.Text = DataManager.Instance().Shop.Costumes.GetCostumeByID(m_CostumeNumber).Name;

        ButtonClick();
    }

    #endregion

    private void ResetStoreButton(UIPanelBase panelBase, EZTransition transition)
    {
        // Restores the shop's back button to the main menu after the one-time ToLevels route used
        // on a SHOP start.
        m_StorePanel.transform.FindChild("OBJ_BackToMain").GetComponent<UIButton>().methodToInvoke = "ReturnToMain";
    }
}
