/*
 * Runs the game's menus, audio settings, character shop, run lifecycle and ad prompts from one
 * MonoBehaviour. Start makes one inactive instance per character, activates the saved one and
 * raises PlayerSetUp_Event so SetPlayer caches its PlayerMovement. It then wires the menu buttons
 * and runs a loading pass that briefly shows the panels invisibly before hiding them. Screen
 * changes go through coroutines that fade CanvasGroup alpha or the vignette intensity, and
 * whichGuiIsOpen tracks the current screen so the Escape key can pause, resume, close or quit.
 * Rewarded ads report back through static events into RewardedCompleted, which reads
 * ads_SetUp.Last_AdButton to choose between granting consumables and reviving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;

/// <summary>
/// PlayerSetUp_Event and the ad managers' rewardedEvent are static, so every enabled instance of
/// this class adds its own handlers and each instance would react to the same event.
/// </summary>
public class Ui_Manager : MonoBehaviour {

    public delegate void PlayerSetUp(Transform player);
    /// <summary>
    /// Raised by LoadSelectedPlayer and Unlock_Selected with the newly active character, and
    /// SetPlayer (subscribed in OnEnable) stores it. Invoking it with no subscriber throws a
    /// NullReferenceException, so those callers rely on OnEnable having run first.
    /// </summary>
    public static event PlayerSetUp PlayerSetUp_Event;

    [Header("Google Stuff")]
    public ALManager alManager;

    [Header("Obstacle")]
    public bool maxed;
    public bool mined;
    public Material originalMaterial;
    public Material transparentMaterial;

    [Header("References")]
    public ParticleSystem consParticle;
    public Level_Manager level_Manager;
    public DeActivator_Follow deActivator_Follow;
    public CameraMovement cameraMovement;
    public VignetteAndChromaticAberration vignette;
    public PlayerPrefs_Players playerPrefs_Players;
    /// <summary>
    /// Filled in Start by PlayersSetUp with one entry per Players_SetUp element, in the same order;
    /// any contents assigned in the inspector are replaced.
    /// </summary>
    public PlayersValues[] Players_Values;
    /// <summary>
    /// Set only through SetPlayer; StartGame, MainMenu, OpenTutorial, Restart and Revive all act on
    /// whichever character it currently points to.
    /// </summary>
    PlayerMovement playerMovement;
    public ShareManager shareManager;

    [Header("Ads References")]
    public Chartboost_Manager chartboost_Manager;
    public AppLovin_Manager appLovin_Manager;
    public UnityAds_Manager unityAds_Manager;
    public Admob_Manager admob_Manager;

    [Header("Main Guis")]
    public Main_Gui main_Gui;
    public Game_Gui game_Gui;
    public Shop_Gui shop_Gui;
    public Pause_Gui pause_Gui;
    public Tutorial_Gui tutorial_Gui;
    public GameOver_Gui gameOver_Gui;
    public Animation_Gui animation_Gui;
    public Rate_Gui rate_Gui;
    public Loading_Gui loading_Gui;
    public Ads_SetUp ads_SetUp;

    /// <summary>
    /// Consumables and Score count only the current run. Start, MainMenu and Restart zero both, and
    /// Revive zeroes Consumables; Consumables reaches storage only in SaveGameOver.
    /// </summary>
    public int Consumables { get; set; }
    public int Score { get; set; }
    /// <summary>
    /// The selected character's object, assigned with playerMovement in SetPlayer and switched on
    /// or off when moving between the tutorial and the menu.
    /// </summary>
    GameObject currentPlayer { get; set; }
    [Header("Other Values")]
    public bool GetConsumables;
    /// <summary>
    /// Chooses the rating URL and gates Achievements and LeaderBoards; Not_Initialized and
    /// Amazon_Store are the only values those methods act on.
    /// </summary>
    public App_Stores whichStore;
    bool CanQuit;

    /// <summary>
    /// Read by Android_BackButton. Transition coroutines set Between when they start and the
    /// destination state when they end, so a back press in mid-transition is ignored.
    /// </summary>
    public WhichGuiIsOpen whichGuiIsOpen { get; set; }

    [Header("Audio Sources")]
    public AudioSource ColorChange_Audio;
    public AudioSource Consumables_Audio;
    public AudioSource Fail_Audio;
    public AudioSource MenuClick_Audio;
    public AudioSource Music_Audio;
    public AudioSource PlayerBuy_Audio;
    public AudioSource PlayerCancel_Audio;
    public AudioSource PlayerSelect_Audio;
    public AudioSource Speed_Audio;
    public AudioSource Propeller_Audio;

    /// <summary>
    /// Counts calls to Interstitial_AdLogic made while ads are allowed; it goes back to 0 each time
    /// an interstitial is scheduled.
    /// </summary>
    int roundsCounter;
    string AmazonUrlRate = "amzn://apps/android?p=com.bellara.rockets";
    string GoogleUrlRate = "market://details?id=com.bellara.rockets";



    /// <summary>
    /// The call order matters: PlayersSetUp must fill Players_Values before LoadSelectedPlayer
    /// searches it, and LoadSelectedPlayer raises the event that sets currentPlayer before
    /// CheckStartFromTutorial toggles it. InitToggles sets the toggles before CanvasInitialize
    /// attaches their listeners, so restoring the saved settings neither plays the click sound nor
    /// saves them again.
    /// </summary>
    void Start()
    {

        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
        PlayersSetUp();
        LoadSelectedPlayer();
        Sound_Music_Init();
        InitToggles();
        CanvasInitialize();
        CheckStartFromTutorial();
        Loading();

        Consumables = 0;
        Score = 0;

        // The revive ad is offered at most once per run; RewardedCompleted clears this and only
        // Start, Restart and MainMenu set it back.
        CanRevive = true;
    }

    /// <summary>
    /// Unity runs OnEnable before Start, so SetPlayer is already subscribed when Start's
    /// LoadSelectedPlayer raises the event.
    /// </summary>
    private void OnEnable()
    {
        PlayerSetUp_Event += SetPlayer;
        Chartboost_Manager.rewardedEvent += RewardedCompleted;
        UnityAds_Manager.rewardedEvent += RewardedCompleted;
    }

    /// <summary>
    /// Mirrors OnEnable so a disabled or destroyed manager no longer receives the static events.
    /// </summary>
    private void OnDisable()
    {
        PlayerSetUp_Event -= SetPlayer;
        Chartboost_Manager.rewardedEvent -= RewardedCompleted;
        UnityAds_Manager.rewardedEvent -= RewardedCompleted;
    }

    void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
            Android_BackButton();
    }

    void CheckStartFromTutorial()
    {
        // CloseTutorial clears this saved flag, so once the tutorial has been closed, later
        // launches take the menu branch.
        if (PlayerPrefs_Settings.LoadStartTutorial())
        {
            tutorial_Gui.tutorialParent.SetActive(true);
            tutorial_Gui.tutorialCanvas.SetActive(true);
            main_Gui.mainCanvas.SetActive(false);
            cameraMovement.gameObject.SetActive(false);
            deActivator_Follow.gameObject.SetActive(false);
            currentPlayer.SetActive(false);
        }
        else
        {
            tutorial_Gui.tutorialParent.SetActive(false);
            tutorial_Gui.tutorialCanvas.SetActive(false);
            main_Gui.mainCanvas.SetActive(true);
            cameraMovement.gameObject.SetActive(true);
            deActivator_Follow.gameObject.SetActive(true);
            currentPlayer.SetActive(true);
            // The menu branch also lays out the default level chunks, the same step
            // CloseTutorial_CR takes when it leaves the tutorial.
            level_Manager.DeFaultLevelChunks();
        }
    }

    void SetPlayer(Transform tempPlayer)
    {
        // The event passes the character's transform; the PlayerMovement on it is cached for the
        // run methods.
        playerMovement = tempPlayer.GetComponent<PlayerMovement>();
        currentPlayer = tempPlayer.gameObject;
    }

    void SetConsumablesTexts()
    {
        // Both labels show the stored total, not the run's Consumables.
        main_Gui.consumables_Txt.text = "" + PlayerPrefs_Saves.LoadConsumables();
        shop_Gui.consumables_Txt.text = "" + PlayerPrefs_Saves.LoadConsumables();
    }

    /// <summary>
    /// Listeners are added, not replaced, so each call of this method attaches another copy of
    /// every handler; Start calls it once.
    /// </summary>
    void CanvasInitialize()
    {
        SetConsumablesTexts();
        SetNoAdsButton_Initialize();
        main_Gui.anim.enabled = true;

        // Main Canvas
        main_Gui.continue_Btn.onClick.AddListener(() =>
        {
            StartGame();
            main_Gui.continue_Btn.gameObject.SetActive(false);
            Audio_MenuClick();
        });

        main_Gui.play_Btn.onClick.AddListener(() =>
        {
            StartGame();
            Audio_MenuClick();
        });

        main_Gui.achievements_Btn.onClick.AddListener(() =>
        {
            Achievements();
            Audio_MenuClick();
        });

        main_Gui.leaderBoard_Btn.onClick.AddListener(() =>
        {
            LeaderBoards();
            Audio_MenuClick();
        });

        main_Gui.shop_Btn.onClick.AddListener(() =>
        {
            OpenShop();
            Audio_MenuClick();
        });

        main_Gui.tutorial_Btn.onClick.AddListener(() =>
        {
            OpenTutorial();
            Audio_MenuClick();
        });

        // Toggle for Music
        main_Gui.music_Toggle.onValueChanged.AddListener((bool status) =>
        {
            HandleMusic(status);
            MenuClick_Audio.Play();
        });

        // Toggle for Sound
        main_Gui.sound_Toggle.onValueChanged.AddListener((bool status) =>
        {
            HandleSound(status);
            MenuClick_Audio.Play();
        });

        // Main - "Game" Canvas
        game_Gui.pause_Btn.onClick.AddListener(() =>
        {
            PauseGame();
            // Speed_Audio is paused rather than stopped so resuming continues the sound where it
            // left off; MainMenu stops it outright.
            Speed_Audio.Pause();
            Audio_MenuClick();
        });

        // Shop Logic

        shop_Gui.CloseDefault_Items();
        // Builds the character grid once, by cloning the template button btn1_Row1 for each entry.
        Shops_Initialize();

        shop_Gui.back_Btn.onClick.AddListener(() =>
        {
            CloseShop();
            Audio_MenuClick();
        });


        // Pause - "Game" Canvas
        pause_Gui.resume_Btn.onClick.AddListener(() =>
        {
            ReSumeGame();
            Speed_Audio.UnPause();
            Audio_MenuClick();
        });

        pause_Gui.menu_Btn.onClick.AddListener(() =>
        {
            MainMenu();
            Audio_MenuClick();
        });

        tutorial_Gui.ok_Btn.onClick.AddListener(() =>
        {
            CloseTutorial();
            Audio_MenuClick();
        });

        // Game Over - "GameOver" Canvas
        gameOver_Gui.restart_Btn.onClick.AddListener(() =>
        {
            Restart();
            Audio_MenuClick();
        });

        // Rate Button
        gameOver_Gui.rate_Btn.onClick.AddListener(() =>
        {
            Rate();
            Audio_MenuClick();
        });

        gameOver_Gui.revive_Btn.onClick.AddListener(() =>
        {
            // Records which reward the shared RewardedCompleted handler must grant once the ad
            // finishes.
            ads_SetUp.Last_AdButton = LastPressed_AdButton.Revive;
            AdLogic();
            Audio_MenuClick();
        });

        gameOver_Gui.consumables_Btn.onClick.AddListener(() =>
        {
            ads_SetUp.Last_AdButton = LastPressed_AdButton.EarnConsumable;
            AdLogic();
            Audio_MenuClick();
        });

        // Share Button
        gameOver_Gui.share_Btn.onClick.AddListener(() =>
        {
            shareManager.Share(Score);
            Audio_MenuClick();
        });


        // Rate PopUp GUI
        rate_Gui.rate_Btn.onClick.AddListener(() =>
        {
            RatePopUp_Rate();
            Audio_MenuClick();
        });

        rate_Gui.no_Btn.onClick.AddListener(() =>
        {
            // Declining also clears the saved flag, so OpenRatePopUp will not show the popup
            // again.
            PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
            CloseRatePopUp();
            Audio_MenuClick();
        });
    }

    void Sound_Music_Init()
    {
        // Music ignores AudioListener.volume. The sound toggle, which sets the listener volume,
        // therefore mutes every other AudioSource, while the music toggle controls only
        // Music_Audio.volume.
        Music_Audio.ignoreListenerVolume = true;
        Music_Audio.Play();

        bool tempSound = PlayerPrefs_Settings.LoadSoundSetUp();

        if (tempSound == true)
            AudioListener.volume = 1.0f;
        else
            AudioListener.volume = 0.0f;

        bool tempMusic = PlayerPrefs_Settings.LoadMusicSetUp();

        if (tempMusic == true)
            Music_Audio.volume = 1.0f;
        else
            Music_Audio.volume = 0.0f;
    }

    /// <summary>
    /// Only copies the saved settings into the toggles and their icons; Sound_Music_Init has
    /// already applied the volumes.
    /// </summary>
    void InitToggles()
    {
        bool tempSound = PlayerPrefs_Settings.LoadSoundSetUp();

        if (tempSound == true)
        {
            main_Gui.sound_Toggle.isOn = true;
            main_Gui.sound_Img.sprite = main_Gui.soundIsOn;
        }
        else
        {
            main_Gui.sound_Toggle.isOn = false;
            main_Gui.sound_Img.sprite = main_Gui.soundIsOff;
        }

        bool tempMusic = PlayerPrefs_Settings.LoadMusicSetUp();

        if (tempMusic == true)
        {
            main_Gui.music_Toggle.isOn = true;
            main_Gui.music_Img.sprite = main_Gui.musicIsOn;
        }
        else
        {
            main_Gui.music_Toggle.isOn = false;
            main_Gui.music_Img.sprite = main_Gui.musicIsOff;
        }
    }

    /// <summary>
    /// Sets the volume, swaps the icon and saves the setting in one step, so all three stay in
    /// agreement whenever the toggle changes.
    /// </summary>
    void HandleMusic(bool status)
    {
        if (status == true)
        {
            Music_Audio.volume = 1.0f;
            main_Gui.music_Img.sprite = main_Gui.musicIsOn;
            PlayerPrefs_Settings.SaveMusicSetUp(true);
        }
        else
        {
            Music_Audio.volume = 0.0f;
            main_Gui.music_Img.sprite = main_Gui.musicIsOff;
            PlayerPrefs_Settings.SaveMusicSetUp(false);
        }
    }

    /// <summary>
    /// Changing AudioListener.volume affects every AudioSource except Music_Audio, which
    /// Sound_Music_Init set to ignore it.
    /// </summary>
    void HandleSound(bool status)
    {
        if (status == true)
        {
            AudioListener.volume = 1.0f;
            PlayerPrefs_Settings.SaveSoundSetUp(true);
            main_Gui.sound_Img.sprite = main_Gui.soundIsOn;
        }
        else
        {
            AudioListener.volume = 0.0f;
            PlayerPrefs_Settings.SaveSoundSetUp(false);
            main_Gui.sound_Img.sprite = main_Gui.soundIsOff;
        }
    }

    /// <summary>
    /// Thin wrappers that let other components trigger these sounds through this manager.
    /// </summary>
    public void Audio_Consumables()
    {
        Consumables_Audio.Play();
    }
    public void Audio_ColorChange()
    {
        ColorChange_Audio.Play();
    }
    public void Audio_Fail()
    {
        Fail_Audio.Play();
    }
    public void Audio_MenuClick()
    {
        MenuClick_Audio.Play();
    }

    public void Audio_PlayerBuy()
    {
        PlayerBuy_Audio.Play();
    }
    public void Audio_PlayerCancel()
    {
        PlayerCancel_Audio.Play();
    }
    public void Audio_PlayerSelect()
    {
        PlayerSelect_Audio.Play();
    }

    /// <summary>
    /// Used after a purchase that removes ads; SetNoAdsButton_Initialize picks the same pro_Ads
    /// sprite whenever LoadCanShowAds returns false.
    /// </summary>
    public void SetNoAdsButton_Purchase()
    {
        main_Gui.noAds_Btn.GetComponent<Image>().sprite = main_Gui.pro_Ads;
    }

    public void SetNoAdsButton_Initialize()
    {
        if (PlayerPrefs_Saves.LoadCanShowAds())
            main_Gui.noAds_Btn.GetComponent<Image>().sprite = main_Gui.no_Ads;
        else
            main_Gui.noAds_Btn.GetComponent<Image>().sprite = main_Gui.pro_Ads;
    }

    /// <summary>
    /// Not_Initialized opens GoogleUrlRate and Amazon_Store opens AmazonUrlRate. With any other
    /// store value no page opens, but the popup flag is still cleared and the popup still closes.
    /// </summary>
    void RatePopUp_Rate()
    {
        if (whichStore == App_Stores.Not_Initialized)
        {
            Application.OpenURL(GoogleUrlRate);
        }
        else if (whichStore == App_Stores.Amazon_Store)
        {
            Application.OpenURL(AmazonUrlRate);
        }
        PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
        CloseRatePopUp();
    }

    /// <summary>
    /// Makes the same store choice as RatePopUp_Rate but leaves the rate-popup flag unchanged.
    /// </summary>
    void Rate()
    {
        if (whichStore == App_Stores.Not_Initialized)
        {
            Application.OpenURL(GoogleUrlRate);
        }
        else if (whichStore == App_Stores.Amazon_Store)
        {
            Application.OpenURL(AmazonUrlRate);
        }
    }

    /// <summary>
    /// Both recognised store values call the same alManager method; any other value does nothing.
    /// </summary>
    void Achievements()
    {
        if (whichStore == App_Stores.Not_Initialized)
        {
            alManager.ShowAchievements();
        }
        else if (whichStore == App_Stores.Amazon_Store)
        {
            alManager.ShowAchievements();
        }
    }

    void LeaderBoards()
    {
        if (whichStore == App_Stores.Not_Initialized)
        {
            alManager.ShowLeaderboards();
        }
        else if (whichStore == App_Stores.Amazon_Store)
        {
            alManager.ShowLeaderboards();
        }
    }

    /// <summary>
    /// The player and camera are enabled before the fade begins, so play starts while the menu is
    /// still fading out.
    /// </summary>
    public void StartGame()
    {
        playerMovement.StartGame();
        cameraMovement.GameCanPlay = true;
        SetWhichGuiIsOpen(WhichGuiIsOpen.Game_Gui);
        // The vignette stays off during play; the menu, restart and tutorial transitions switch it
        // on only while they run.
        vignette.gameObject.SetActive(false);
        vignette.intensity = 0.0f;

        // Stopping Restart_CR prevents a restart transition that is still running from resetting
        // the level and reactivating the main panel after the run has started.
        StopCoroutine("Restart_CR");
        StopCoroutine("StartGame_CR");
        StartCoroutine("StartGame_CR");
    }

    /// <summary>
    /// Runs two fades back to back on the same SmoothStep curve, each lasting
    /// main_Gui.lerpStartGame seconds: the menu fades out, then the game HUD fades in. With
    /// lerpStartGame at 0.5 and 60 frames per second, t gains about 0.033 per frame, so each fade
    /// takes about 30 frames.
    /// </summary>
    IEnumerator StartGame_CR()
    {
        main_Gui.thisCanvasGroup.interactable = false;

        float t = 0.0f;
        float lerpDuration = main_Gui.lerpStartGame;
        while (t < 1.0f)
        {
            // t can pass 1 on the last frame, but SmoothStep and Lerp clamp it, so the final value
            // is exactly the end value. A duration of 0 makes t infinite on the first frame, which
            // ends the fade at once.
            t += Time.deltaTime / lerpDuration;

            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }

        main_Gui.thisPanel.SetActive(false);
        // Alpha is restored once the panel is hidden, so the menu is not invisible the next time
        // its panel is switched on; MainMenu_CR and Restart_CR set it to 0 explicitly before
        // fading it in.
        main_Gui.thisCanvasGroup.alpha = 1.0f;

        game_Gui.thisPanel.SetActive(true);
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }

        // The HUD becomes interactable only after its fade, so pause cannot be pressed during the
        // transition.
        game_Gui.thisCanvasGroup.interactable = true;
    }

    public void IncreaseScore()
    {
        Score++;
        game_Gui.score_Txt.text = Score + "";
    }

    public void IncreaseConsumables()
    {
        // Changes only the in-memory run count; SaveGameOver writes it to storage.
        Consumables++;
    }

    public void PauseGame()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Pause_Gui);
        // A timeScale of 0 freezes scaled time, so Time.deltaTime is 0 and any fade coroutine
        // started now would stall; ReSumeGame and MainMenu set it back to 1.
        Time.timeScale = 0;
        game_Gui.thisPanel.SetActive(false);
        pause_Gui.thisPanel.SetActive(true);
    }

    void OpenShop()
    {
        // Refreshes only the shop counter; CloseShop refreshes both counters.
        SetConsumablesShop();
        StopCoroutine("OpenShop_CR");
        StartCoroutine("OpenShop_CR");
    }

    void CloseShop()
    {
        SetConsumablesTexts();
        StopCoroutine("CloseShop_CR");
        StartCoroutine("CloseShop_CR");
    }

    /// <summary>
    /// Uses animation_Gui as a cover: it fades in over half of shop_Gui.lerpOpen, the menu and shop
    /// panels swap while it hides them, and it fades out over the other half. With lerpOpen at 1,
    /// each half lasts 0.5 seconds. The state stays Between until the end, so the back button does
    /// nothing meanwhile.
    /// </summary>
    IEnumerator OpenShop_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0.0f;

        float t = 0.0f;
        float lerpDuration = shop_Gui.lerpOpen / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, t);

            yield return null;
        }

        main_Gui.thisPanel.SetActive(false);
        shop_Gui.thisPanel.SetActive(true);
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Shop_Gui);
    }

    /// <summary>
    /// Mirrors OpenShop_CR using lerpClose and swaps back to the main panel. It ends in CanQuit,
    /// the state the main menu uses.
    /// </summary>
    IEnumerator CloseShop_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0.0f;

        float t = 0.0f;
        float lerpDuration = shop_Gui.lerpClose / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, t);

            yield return null;
        }

        main_Gui.thisPanel.SetActive(true);
        shop_Gui.thisPanel.SetActive(false);
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
    }

    /// <summary>
    /// Lays out one button per Players_SetUp entry in two columns. The button size, the two column
    /// x positions, the first row's y and the row spacing come from the placed template buttons
    /// btn1_Row1, btn2_Row1 and btn1_Row2.
    /// </summary>
    void Shops_Initialize()
    {
        int amountOfItems = playerPrefs_Players.Players_SetUp.Length;
        Vector2 tempBtnSize = shop_Gui.btn1_Row1.rect.size;
        float tempYOffset = Mathf.Abs(shop_Gui.btn1_Row2.localPosition.y - shop_Gui.btn1_Row1.localPosition.y);
        float tempStartingXCoord_Left = shop_Gui.btn1_Row1.localPosition.x;
        float tempStartingXCoord_Right = shop_Gui.btn2_Row1.localPosition.x;
        float tempStartingYCoord = shop_Gui.btn1_Row1.localPosition.y;

        Vector2 tempScrollSize = shop_Gui.scrollView.rect.size;
        int numberOfColumns = 2;


        // The content height is twice the absolute y of the first row plus one row spacing for
        // each row after the first. With a first-row y of 300, a spacing of 200 and 5 items (3
        // rows), the height is 600 + 2 × 200 = 1000.
        float Length = 2 * Mathf.Abs(tempStartingYCoord);
        int divided = amountOfItems;
        divided = divided / numberOfColumns;
        // divided ends up as the number of rows minus one: 5 items give 5/2 = 2 with a remainder,
        // so 2; 4 items give 2, minus 1 because the split is exact, so 1. With 0 items it becomes
        // -1 and the loop adds nothing.
        if (amountOfItems % numberOfColumns == 0)
            divided--;
        for (int i = 0; i < divided; i++)
        {
            Length += tempYOffset;
        }

        // The height never drops below the scroll view's current height, so a short list still
        // fills it.
        if (Length <= tempScrollSize.y)
            Length = tempScrollSize.y;

        shop_Gui.scrollView.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tempScrollSize.x);
        shop_Gui.scrollView.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Length);

        int counter = 0;
        float coordinateX = 0;
        float coordinateY = tempStartingYCoord;
        

        // i % 2 picks the column, and counter counts the buttons placed in the current row, moving
        // y down one spacing when it reaches 2. Items 0 and 1 share the first row; item 2 resets
        // counter and starts the second row on the left.
        for (int i = 0; i < amountOfItems; i++)
        {
            if (i % numberOfColumns == 0)
            {
                coordinateX = tempStartingXCoord_Left;
            }
            else if (i % numberOfColumns == 1)
            {
                coordinateX = tempStartingXCoord_Right;
            }
            if (counter == numberOfColumns)
            {
                coordinateY -= tempYOffset;
                counter = 0;
            }


            // Each clone copies the template's hierarchy, including the child order that the index
            // lookups below depend on.
            GameObject tempButton = Instantiate(shop_Gui.btn1_Row1.gameObject);
            // The last argument false keeps the clone's local scale whatever the canvas scale; its
            // local position is set below anyway.
            tempButton.transform.SetParent(shop_Gui.scrollView.transform, false);
            // Activated explicitly so the clone shows even if the template itself is inactive.
            tempButton.SetActive(true);

            tempButton.name = "Button " + playerPrefs_Players.Players_SetUp[i].columnName;

            Button tempButtonComponent = tempButton.GetComponent<Button>();
            // GetComponentsInChildren returns the button's own Transform at index 0, followed by
            // its descendants in hierarchy order, with inactive ones included because of true.
            // Indices 1, 2 and 4 therefore depend on the template's child order, and rearranging
            // those children changes which object each lookup picks.
            Image ItemImage = tempButton.GetComponentsInChildren<Transform>(true)[1].gameObject.GetComponent<Image>();
            GameObject Btn_ItemLock = tempButton.GetComponentsInChildren<Transform>(true)[2].gameObject;
            Text ItemName_Text = tempButton.GetComponentsInChildren<Transform>(true)[4].gameObject.GetComponent<Text>();

            PlayersSetUp tempPlayer = playerPrefs_Players.Players_SetUp[i];

            // tempPlayer and Btn_ItemLock are declared inside the loop body, so each listener
            // captures its own entry and not the last one.
            tempButtonComponent.onClick.AddListener(() =>
            {
                Unlock_Selected(tempPlayer, Btn_ItemLock, Btn_ItemLock.GetComponent<Image>());
            });

            ItemImage.sprite = tempPlayer.shopSprite;

            // A status other than these two strings leaves the lock in whatever state the template
            // had.
            if (tempPlayer.status.Equals("unlocked"))
            {
                Btn_ItemLock.SetActive(false);
            }
            else if (tempPlayer.status.Equals("locked"))
            {
                Btn_ItemLock.SetActive(true);
            }

            // The text found at index 4 shows the price, for unlocked entries as well.
            ItemName_Text.text = "" + tempPlayer.price;


            RectTransform tempRect = tempButton.GetComponent<RectTransform>();
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tempBtnSize.x);
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tempBtnSize.y);

            tempRect.localPosition = new Vector3(coordinateX, coordinateY, 0.0f);
            counter++;
        }
    }

    void SetConsumablesShop()
    {
        shop_Gui.consumables_Txt.text = "" + PlayerPrefs_Saves.LoadConsumables();
    }

    /// <summary>
    /// Selecting an unlocked entry simply activates it. A locked entry is bought when the stored
    /// consumables cover its price: with 120 stored and a price of 100 it is bought, while with 80
    /// stored the lock image flashes and the cancel sound plays. The status is also updated on the
    /// shared PlayersSetUp object, so a later click on the same button selects the character
    /// without charging again.
    /// </summary>
    void Unlock_Selected(PlayersSetUp value, GameObject unLockItems, Image Unlock_Img)
    {
        bool playerChosen = false;

        if (value.status.Equals("unlocked"))
        {
            playerChosen = true;
            Audio_PlayerSelect();
        }
        else if (value.status.Equals("locked"))
        {
            if (PlayerPrefs_Saves.LoadConsumables() >= value.price)
            {
                // The price is passed negated; this same method receives the run's Consumables in
                // SaveGameOver and the ad reward in RewardedCompleted.
                PlayerPrefs_Saves.SaveConsumables(-value.price);
                PlayerPrefs_Players.UnLockPlayer(value.columnName);
                unLockItems.SetActive(false);

                value.status = "unlocked";
                playerChosen = true;
                Audio_PlayerBuy();
            }
            else if (PlayerPrefs_Saves.LoadConsumables() < value.price)
            {
                StartCoroutine(FailBuy_CR(Unlock_Img));
                Audio_PlayerCancel();
            }
        }

        // Selecting a character closes the shop, deactivates and repositions every character,
        // shows the chosen one and saves its name for LoadSelectedPlayer. It then raises
        // PlayerSetUp_Event so playerMovement and currentPlayer point at the new character.
        if (playerChosen == true)
        {
            CloseShop();
            SetConsumablesShop();
            ResetPlayers();
            // value.index is used as a position in Players_Values, which PlayersSetUp fills in the
            // same order as Players_SetUp.
            Players_Values[value.index].player.SetActive(true);
            PlayerPrefs_Players.SaveSelectedPlayer_Name(value.columnName);
            PlayerSetUp_Event(Players_Values[value.index].player.transform);
        }
    }

    /// <summary>
    /// Flashes the given lock image from failBuyStart to failBuyTarget and back; each half takes
    /// lerpFailBuy / 2 seconds and Color.Lerp clamps the final overshoot.
    /// </summary>
    IEnumerator FailBuy_CR(Image tempImage)
    {
        Color startColor = shop_Gui.failBuyStart;
        Color targetColor = shop_Gui.failBuyTarget;


        float t = 0.0f;
        float lerpDuration = shop_Gui.lerpFailBuy / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            tempImage.color = Color.Lerp(startColor, targetColor, t);

            yield return null;
        }
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            tempImage.color = Color.Lerp(targetColor, startColor, t);

            yield return null;
        }
    }

    /// <summary>
    /// Instantiates every character prefab once, inactive and named by its columnName; switching
    /// characters later only toggles these instances.
    /// </summary>
    void PlayersSetUp()
    {
        int amountOfPlayers = playerPrefs_Players.Players_SetUp.Length;
        Players_Values = new PlayersValues[amountOfPlayers];

        for (int i = 0; i < amountOfPlayers; i++)
        {
            PlayersSetUp playerSetUp = playerPrefs_Players.Players_SetUp[i];
            GameObject playerInstance = Instantiate(playerSetUp.player);
            playerInstance.name = playerSetUp.columnName;
            playerInstance.SetActive(false);
            PlayersValues tempValue = new PlayersValues();
            tempValue.columnName = playerSetUp.columnName;
            tempValue.player = playerInstance;
            Players_Values[i] = tempValue;
        }
    }

    void ResetPlayers()
    {
        for (int i = 0; i < Players_Values.Length; i++)
        {
            Players_Values[i].player.SetActive(false);
            // ResetPosition also runs on inactive instances, so a character chosen later starts
            // from its reset position.
            Players_Values[i].player.GetComponent<PlayerMovement>().ResetPosition();
        }
    }

    /// <summary>
    /// Activates the saved character by matching its columnName. If no entry matches, the first
    /// entry is activated and its name saved instead. Either way the event is raised, so at least
    /// one character must exist.
    /// </summary>
    void LoadSelectedPlayer()
    {
        string tempColumnName = PlayerPrefs_Players.LoadSelectedPlayer_Name();
        GameObject tempPlayer = null;

        bool playerFound = false;

        for (int i = 0; i < Players_Values.Length; i++)
        {
            if (Players_Values[i].columnName.Equals(tempColumnName))
            {
                tempPlayer = Players_Values[i].player;
                tempPlayer.SetActive(true);
                playerFound = true;
                break;
            }
        }
        if (playerFound == false)
        {
            PlayerPrefs_Players.SaveSelectedPlayer_Name(Players_Values[0].columnName);
            tempPlayer = Players_Values[0].player;
            tempPlayer.SetActive(true);
            print("No Player Found");
        }

        PlayerSetUp_Event(tempPlayer.transform);
    }

    //Pause Screen
    public void ReSumeGame()
    {
        // Returns to the Game_Gui state and normal time; callers unpause Speed_Audio separately.
        SetWhichGuiIsOpen(WhichGuiIsOpen.Game_Gui);
        Time.timeScale = 1;
        game_Gui.thisPanel.SetActive(true);
        pause_Gui.thisPanel.SetActive(false);
    }

    /// <summary>
    /// Clears the run counters and re-enables revive right away, then leaves the fade and the world
    /// resets to MainMenu_CR. The player and camera are stopped first so the run does not advance
    /// during the fade.
    /// </summary>
    public void MainMenu()
    {
        Score = 0;
        Consumables = 0;
        CanRevive = true;
        // Restored before MainMenu_CR starts, because its fades advance by Time.deltaTime, which
        // is 0 while the game is paused.
        Time.timeScale = 1;
        level_Manager.previousIndex = -1;
        level_Manager.LerpColor(0);

        Speed_Audio.Stop();
        Propeller_Audio.Stop();

        playerMovement.SetCanPlay(false);
        cameraMovement.GameCanPlay = false;
        cameraMovement.StopAnimations();

        StopCoroutine("MainMenu_CR");
        StartCoroutine("MainMenu_CR");
    }

    /// <summary>
    /// Fades the vignette in over half of gameOver_Gui.timeClose and resets the level, deactivator,
    /// camera and player while the screen is covered. It then fades the vignette out as the menu
    /// fades in over the other half, and finally leaves the vignette disabled at intensity 0, the
    /// same state StartGame sets.
    /// </summary>
    public IEnumerator MainMenu_CR()
    {
        vignette.gameObject.SetActive(true);
        vignette.intensity = 0.0f;

        game_Gui.score_Txt.text = "0";
        pause_Gui.thisPanel.SetActive(false);


        float t = 0.0f;
        float lerpDuration = gameOver_Gui.timeClose / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            vignette.intensity = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }


        level_Manager.LevelReset();
        deActivator_Follow.DeactivatorReset();
        cameraMovement.CameraReset();
        playerMovement.Reset();
        playerMovement.ResetPosition();

        main_Gui.thisPanel.SetActive(true);
        main_Gui.thisCanvasGroup.interactable = true;
        main_Gui.thisCanvasGroup.alpha = 0.0f;
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            vignette.intensity = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }
        vignette.gameObject.SetActive(false);
        vignette.intensity = 0.0f;
    }

    /// <summary>
    /// The flag is cleared before the transition starts, so later launches open the menu even if
    /// the transition is interrupted.
    /// </summary>
    void CloseTutorial()
    {
        PlayerPrefs_Settings.SaveStartTutorial(false);

        StopCoroutine("CloseTutorial_CR");
        StartCoroutine("CloseTutorial_CR");
    }

    /// <summary>
    /// Fades the vignette in over 0.4 seconds and swaps the tutorial world for the game world while
    /// the screen is covered. It then fades the menu in and the vignette out over another 0.4
    /// seconds. ok_Btn is disabled immediately so the close cannot be triggered twice.
    /// </summary>
    IEnumerator CloseTutorial_CR()
    {
        tutorial_Gui.tutorialCanvas.SetActive(false);
        tutorial_Gui.ok_Btn.interactable = false;

        main_Gui.thisPanel.SetActive(true);


        vignette.gameObject.SetActive(true);
        vignette.intensity = 0.0f;
        float t = 0.0f;
        float lerpDuration = 0.4f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;
            vignette.intensity = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

        tutorial_Gui.tutorialParent.SetActive(false);
        main_Gui.mainCanvas.SetActive(true);
        cameraMovement.gameObject.SetActive(true);
        deActivator_Follow.gameObject.SetActive(true);
        currentPlayer.SetActive(true);
        level_Manager.DeFaultLevelChunks();

        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;
            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            vignette.intensity = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }
        vignette.gameObject.SetActive(false);
        vignette.intensity = 0.0f;
    }

    void OpenTutorial()
    {
        StopCoroutine("OpenTutorial_CR");
        StartCoroutine("OpenTutorial_CR");
    }

    /// <summary>
    /// Reverses CloseTutorial_CR: the menu panel hides at once and the vignette covers the swap,
    /// during which the player is reset before being deactivated. Unlike CloseTutorial, it leaves
    /// the saved tutorial flag unchanged.
    /// </summary>
    IEnumerator OpenTutorial_CR()
    {
        tutorial_Gui.ok_Btn.interactable = true;

        main_Gui.thisPanel.SetActive(false);

        vignette.gameObject.SetActive(true);
        vignette.intensity = 0.0f;
        float t = 0.0f;
        float lerpDuration = 0.4f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;
            vignette.intensity = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }


        tutorial_Gui.tutorialCanvas.SetActive(true);
        tutorial_Gui.tutorialParent.SetActive(true);
        playerMovement.Reset();
        playerMovement.ResetPosition();
        main_Gui.mainCanvas.SetActive(false);
        cameraMovement.gameObject.SetActive(false);
        deActivator_Follow.gameObject.SetActive(false);
        currentPlayer.SetActive(false);
        level_Manager.LevelResetTurorial();
        

        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;
            vignette.intensity = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            tutorial_Gui.tutorialCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }
        vignette.gameObject.SetActive(false);
        vignette.intensity = 0.0f;
    }

    /// <summary>
    /// Stores the run's Consumables and best score, then flushes PlayerPrefs to disk before
    /// refreshing the menu and shop counters. SaveBestScore's return value decides between the
    /// highscore panel colour and badge and the normal ones.
    /// </summary>
    public void SaveGameOver()
    {
        PlayerPrefs_Saves.SaveConsumables(Consumables);
        bool HighScore = PlayerPrefs_Saves.SaveBestScore(Score);
        PlayerPrefs.Save();
        SetConsumablesTexts();
        if (HighScore)
        {
            gameOver_Gui.panelImage.color = gameOver_Gui.highscorePanelColor;
            gameOver_Gui.highscoreImage.SetActive(true);
        }
        else
        {
            gameOver_Gui.panelImage.color = gameOver_Gui.panelColor;
            gameOver_Gui.highscoreImage.SetActive(false);
        }
    }

    //Show Game Over Screen
    public void OpenGameOver()
    {
        // CanQuit lets the back button quit from the game-over screen. The rate popup may start
        // alongside the game-over fade. The ad buttons are restored to full alpha and made
        // interactable, then shown or hidden according to current ad availability. The best score
        // shown is whatever is stored at this moment, so it includes this run only if SaveGameOver
        // has already run.
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
        OpenRatePopUp(Score);
        ResetAdButtons();

        IsRewardedVideo_Available();

        gameOver_Gui.SetRewardNumber(Score);

        gameOver_Gui.score_Txt.text = "" + Score;

        gameOver_Gui.bestScore_Txt.text = "" + PlayerPrefs_Saves.LoadBestScore();

        StopCoroutine("OpenGameOver_CR");
        StartCoroutine("OpenGameOver_CR");
    }

    /// <summary>
    /// Fades the HUD out over half of timeOpen, shows the game-over panel at alpha 0, waits 0.7
    /// scaled seconds and fades the panel in over the other half. With timeOpen at 1, the screen is
    /// fully shown about 1.7 seconds after the coroutine starts.
    /// </summary>
    public IEnumerator OpenGameOver_CR()
    {
        game_Gui.thisCanvasGroup.interactable = false;

        float t = 0.0f;
        float lerpDuration = gameOver_Gui.timeOpen / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }

        game_Gui.thisPanel.SetActive(false);

        gameOver_Gui.thisPanel.SetActive(true);
        gameOver_Gui.thisCanvasGroup.alpha = 0.0f;

        yield return new WaitForSeconds(0.7f);

        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            gameOver_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }
    }

    /// <summary>
    /// Clears the run counters and re-enables revive, then hands the transition to Restart_CR.
    /// </summary>
    public void Restart()
    {

        Score = 0;
        Consumables = 0;
        CanRevive = true;
        level_Manager.previousIndex = -1;
        level_Manager.LerpColor(0);

        StopCoroutine("Restart_CR");
        StartCoroutine("Restart_CR");
    }

    /// <summary>
    /// Follows the same cover, reset and reveal sequence as MainMenu_CR, starting from the
    /// game-over panel instead of the pause panel.
    /// </summary>
    public IEnumerator Restart_CR()
    {
        vignette.gameObject.SetActive(true);
        vignette.intensity = 0.0f;

        game_Gui.score_Txt.text = "0";
        gameOver_Gui.thisPanel.SetActive(false);


        float t = 0.0f;
        float lerpDuration = gameOver_Gui.timeClose / 2;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            vignette.intensity = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }


        level_Manager.LevelReset();
        deActivator_Follow.DeactivatorReset();
        cameraMovement.CameraReset();
        // When the tutorial's own PlayerMovement is active and enabled, only that one is reset;
        // otherwise the selected character is reset and moved back to its start position.
        if (tutorial_Gui.playerMovement.isActiveAndEnabled)
            tutorial_Gui.playerMovement.Reset();

        else
        {
            playerMovement.Reset();
            playerMovement.ResetPosition();
        }
        

        main_Gui.thisPanel.SetActive(true);
        main_Gui.thisCanvasGroup.interactable = true;
        main_Gui.thisCanvasGroup.alpha = 0.0f;
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            vignette.intensity = Mathf.Lerp(1.0f, 0.0f, Mathf.SmoothStep(0.0f, 1.0f, t));
            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

            yield return null;
        }
        vignette.gameObject.SetActive(false);
        vignette.intensity = 0.0f;
    }

    /// <summary>
    /// Zeroes Consumables so the next SaveGameOver passes only what is collected after reviving;
    /// Score is kept, so the run's score continues from where it was.
    /// </summary>
    public void Revive()
    {
        Consumables = 0;

        gameOver_Gui.thisPanel.SetActive(false);


        playerMovement.Revive();
    }

    /// <summary>
    /// Showing the buttons still respects CanRevive, so after one revive only the consumables
    /// button appears.
    /// </summary>
    void SetState_RewardedButtons(bool state)
    {
        if (state == true)
        {
            gameOver_Gui.revive_Btn.gameObject.SetActive(CanRevive);
            gameOver_Gui.consumables_Btn.gameObject.SetActive(true);
        }
        else
        {
            gameOver_Gui.revive_Btn.gameObject.SetActive(false);
            gameOver_Gui.consumables_Btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Read only by SetState_RewardedButtons, to decide whether the revive button is shown.
    /// </summary>
    bool CanRevive { get; set; }

    /// <summary>
    /// Undoes the dimmed, non-interactable look that RewardedCompleted gives a used button;
    /// OpenGameOver calls it each time the game-over screen opens.
    /// </summary>
    public void ResetAdButtons()
    {
        gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().interactable = true;
        gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().alpha = 1.0f;
        gameOver_Gui.revive_Btn.GetComponent<CanvasGroup>().interactable = true;
        gameOver_Gui.revive_Btn.GetComponent<CanvasGroup>().alpha = 1.0f;
    }

    /// <summary>
    /// Shows one rewarded video, preferring chartboost_Manager over unityAds_Manager; when neither
    /// has a video ready, nothing happens. The reward arrives later, through the managers'
    /// rewardedEvent, in RewardedCompleted.
    /// </summary>
    void AdLogic()
    {
        if (chartboost_Manager.HasRewardedVideo())
        {
            chartboost_Manager.ShowRewardedVideo();
        }
        else if (unityAds_Manager.HasRewardedVideo())
        {
            unityAds_Manager.ShowRewardAds();
        }
    }

    public void IsRewardedVideo_Available()
    {
        bool tempChart = chartboost_Manager.HasRewardedVideo();
        bool tempUnity = unityAds_Manager.HasRewardedVideo();
        // Both buttons are hidden when neither network has a video; otherwise the consumables
        // button shows and the revive button follows CanRevive. The second condition is always
        // true when the first is false.
        if (!tempChart && !tempUnity)
            SetState_RewardedButtons(false);
        else if (tempChart || tempUnity)
            SetState_RewardedButtons(true);
    }

    /// <summary>
    /// Grants the reward for the last pressed ad button. A consumables reward adds
    /// gameOver_Gui.rewardNumber to storage and refreshes the counters; a revive resumes the run
    /// and blocks further revives. The used button is dimmed to 0.4 and made non-interactable. The
    /// availability recheck then hides the revive button, since CanRevive is now false, and
    /// PlayerPrefs is flushed.
    /// </summary>
    public void RewardedCompleted()
    {
        if (ads_SetUp.Last_AdButton == LastPressed_AdButton.EarnConsumable)
        {
            PlayerPrefs_Saves.SaveConsumables(gameOver_Gui.rewardNumber);
            gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().interactable = false;
            gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().alpha = 0.4f;
            SetConsumablesTexts();
        }
        else
            if (ads_SetUp.Last_AdButton == LastPressed_AdButton.Revive)
            {
                Revive();
                CanRevive = false;
                gameOver_Gui.revive_Btn.GetComponent<CanvasGroup>().interactable = false;
                gameOver_Gui.revive_Btn.GetComponent<CanvasGroup>().alpha = 0.4f;
            }
        IsRewardedVideo_Available();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns at once when ads are disabled, so the counter does not advance then. Otherwise each
    /// call requests an admob interstitial, and every third counted call shows one: calls 1 and 2
    /// only load, while call 3 schedules ShowInterstitial_CR and resets the counter to 0.
    /// </summary>
    public void Interstitial_AdLogic()
    {
        if (!PlayerPrefs_Saves.LoadCanShowAds())
            return;

        int roundsPerInterstitial = 3;
        roundsCounter++;
        admob_Manager.Load_Interstitial();

        if (roundsCounter >= roundsPerInterstitial)
        {
            StopCoroutine("ShowInterstitial_CR");
            StartCoroutine("ShowInterstitial_CR");
            roundsCounter = 0;
        }
    }

    /// <summary>
    /// Waits a random 0.4 to 1.0 scaled seconds, then shows an appLovin interstitial if one is
    /// ready, otherwise an admob one, otherwise nothing.
    /// </summary>
    IEnumerator ShowInterstitial_CR()
    {
        float time = Random.Range(.4f, 1.0f);

        yield return new WaitForSeconds(time);

        bool applovinHas = appLovin_Manager.HasInterstitial();
        bool admobHas = admob_Manager.HasInterstitial();

        if (applovinHas)
        {
            appLovin_Manager.Show_Interstitial();
        }
        else if (admobHas)
        {
            admob_Manager.ShowInterstitial();
        }
    }

    void SetWhichGuiIsOpen( WhichGuiIsOpen guiIsOpen)
    {
        whichGuiIsOpen = guiIsOpen;
    }

    /// <summary>
    /// Ignored while Loading_CR runs and during transitions (Between). Otherwise the back press
    /// quits, resumes, pauses, closes the shop or closes the rate popup, depending on the state;
    /// any other state does nothing.
    /// </summary>
    void Android_BackButton()
    {
        if (loading_Gui.isLoading)
            return;

        switch (whichGuiIsOpen)
        {
            case WhichGuiIsOpen.Between:
                return;

            case WhichGuiIsOpen.CanQuit:
                Application.Quit();
                print("yolo");
                break;

            case WhichGuiIsOpen.Pause_Gui:
                ReSumeGame();
                Speed_Audio.UnPause();
                break;

            case WhichGuiIsOpen.Game_Gui:
                PauseGame();
                Speed_Audio.Pause();
                break;

            case WhichGuiIsOpen.Shop_Gui:
                CloseShop();
                break;

            case WhichGuiIsOpen.RatePopUp_Gui:
                CloseRatePopUp();
                break;
        }
    }

    // Rating logic
    public void OpenRatePopUp(int Score)
    {
        // Shows the popup only when the run's score reaches rate_Gui.score and the saved flag
        // still allows it. With a threshold of 20, for example, a score of 25 opens it until the
        // player rates or declines. The parameter hides the Score property; OpenGameOver passes
        // that property in.
        int scoreToRate = rate_Gui.score;
        // if score is bigger
        if (Score >= scoreToRate)
        {
            bool tempCanShowPopUp = PlayerPrefs_Settings.LoadShowRatePopUp();

            if (tempCanShowPopUp == true)
            {
                StopCoroutine("OpenRatePopUp_CR");
                StartCoroutine("OpenRatePopUp_CR");
            }
        }
    }

    /// <summary>
    /// Stops any opening animation first, so it cannot finish later and set RatePopUp_Gui after the
    /// close has begun.
    /// </summary>
    void CloseRatePopUp()
    {
        StopCoroutine("OpenRatePopUp_CR");
        StopCoroutine("CloseRatePopUp_CR");
        StartCoroutine("CloseRatePopUp_CR");
    }

    /// <summary>
    /// Fades the backdrop image from startColor to targetColor over lerpOpen. The inside content is
    /// at full alpha from the start but becomes clickable only after the colour fade.
    /// </summary>
    IEnumerator OpenRatePopUp_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
        rate_Gui.thisPanel.SetActive(true);
        rate_Gui.insideCanvasGroup.alpha = 1.0f;
        rate_Gui.insideCanvasGroup.interactable = false;

        float t = 0.0f;
        float lerpDuration = rate_Gui.lerpOpen;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            rate_Gui.thisImage.color = Color.Lerp(rate_Gui.startColor, rate_Gui.targetColor, t);

            yield return null;
        }

        rate_Gui.insideCanvasGroup.interactable = true;
        SetWhichGuiIsOpen(WhichGuiIsOpen.RatePopUp_Gui);
    }

    /// <summary>
    /// Fades the backdrop colour back and the inside content out over lerpClose, then hides the
    /// panel and returns to CanQuit, the state used by the menu and the game-over screen.
    /// </summary>
    IEnumerator CloseRatePopUp_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
        rate_Gui.insideCanvasGroup.alpha = 1.0f;
        rate_Gui.insideCanvasGroup.interactable = false;

        float t = 0.0f;
        float lerpDuration = rate_Gui.lerpClose;
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            rate_Gui.thisImage.color = Color.Lerp(rate_Gui.targetColor, rate_Gui.startColor, t);
            rate_Gui.insideCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, t);

            yield return null;
        }

        rate_Gui.thisPanel.SetActive(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
    }


    // Loading Logic
    void Loading()
    {
        // Stopping before starting ensures only one loading pass runs.
        StopCoroutine("Loading_CR");
        StartCoroutine("Loading_CR");
    }

    /// <summary>
    /// Keeps every panel active for loading_Gui.Loading_Delay scaled seconds, with all but the main
    /// panel at alpha 0, while isLoading blocks the back button. Pause, rate and loading get a
    /// CanvasGroup only for this pass and lose it afterwards. The others keep theirs and go back to
    /// alpha 1, except the game panel, which stays at 0 for StartGame_CR to fade in. Only the main
    /// panel is left active at the end.
    /// </summary>
    IEnumerator Loading_CR()
    {
        loading_Gui.isLoading = true;
        main_Gui.thisPanel.SetActive(true);
        game_Gui.thisPanel.SetActive(true);
        pause_Gui.thisPanel.SetActive(true);
        shop_Gui.thisPanel.SetActive(true);
        gameOver_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        rate_Gui.thisPanel.SetActive(true);
        loading_Gui.thisPanel.SetActive(true);

        // Add Alpha Component
        game_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        pause_Gui.thisPanel.AddComponent<CanvasGroup>().alpha = 0.0f;
        shop_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        gameOver_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        animation_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        rate_Gui.thisPanel.AddComponent<CanvasGroup>().alpha = 0.0f;
        loading_Gui.thisPanel.AddComponent<CanvasGroup>().alpha = 0.0f;

        // wait 
        yield return new WaitForSeconds(loading_Gui.Loading_Delay);

        // Remove Alpha Component
        game_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        shop_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        Destroy(pause_Gui.thisPanel.GetComponent<CanvasGroup>());
        gameOver_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        animation_Gui.thisPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        Destroy(rate_Gui.thisPanel.GetComponent<CanvasGroup>());
        Destroy(loading_Gui.thisPanel.GetComponent<CanvasGroup>());


        game_Gui.thisPanel.SetActive(false);
        shop_Gui.thisPanel.SetActive(false);
        pause_Gui.thisPanel.SetActive(false);
        gameOver_Gui.thisPanel.SetActive(false);
        animation_Gui.thisPanel.SetActive(false);
        rate_Gui.thisPanel.SetActive(false);
        loading_Gui.thisPanel.SetActive(false);
        loading_Gui.isLoading = false;
    }
}
