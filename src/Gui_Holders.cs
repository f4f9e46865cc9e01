using UnityEngine;
using UnityEngine.UI;

// The Ui_Manager's screens: each holds the scene objects and values its code reads.

[System.Serializable]
public class Main_Gui
{
    [Header("Panel")]
    public GameObject mainCanvas;
    public GameObject thisPanel;
    public CanvasGroup thisCanvasGroup;
    public Animator anim;
    public float lerpStartGame;

    [Header("Buttons")]
    public Button play_Btn;
    public Button continue_Btn;
    public Button shop_Btn;
    public Button tutorial_Btn;
    public Button achievements_Btn;
    public Button leaderBoard_Btn;
    public Button noAds_Btn;

    [Header("Sound and Music")]
    public Toggle sound_Toggle;
    public Image sound_Img;
    public Sprite soundIsOn;
    public Sprite soundIsOff;
    public Toggle music_Toggle;
    public Image music_Img;
    public Sprite musicIsOn;
    public Sprite musicIsOff;

    [Header("No Ads")]
    public Sprite no_Ads;
    public Sprite pro_Ads;

    [Header("Texts")]
    public Text consumables_Txt;
}

[System.Serializable]
public class Game_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button pause_Btn;

    [Header("Texts")]
    public Text score_Txt;
}

[System.Serializable]
public class Shop_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public float lerpOpen;
    public float lerpClose;

    [Header("Buttons")]
    public Button back_Btn;

    [Header("Texts")]
    public Text consumables_Txt;

    [Header("Items")]
    public RectTransform scrollView;
    public RectTransform btn1_Row1;
    public RectTransform btn2_Row1;
    public RectTransform btn1_Row2;

    [Header("Fail Buy")]
    public Color failBuyStart;
    public Color failBuyTarget;
    public float lerpFailBuy;

    /// <summary>
    /// Hides the template buttons; the shop's items are clones of btn1_Row1.
    /// </summary>
    public void CloseDefault_Items()
    {
        btn1_Row1.gameObject.SetActive(false);
        btn2_Row1.gameObject.SetActive(false);
        btn1_Row2.gameObject.SetActive(false);
    }
}

[System.Serializable]
public class Pause_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;

    [Header("Buttons")]
    public Button resume_Btn;
    public Button menu_Btn;
}

[System.Serializable]
public class Tutorial_Gui
{
    [Header("Tutorial")]
    public GameObject tutorialParent;
    public GameObject tutorialCanvas;
    public CanvasGroup tutorialCanvasGroup;
    public PlayerMovement_Tutorial playerMovement;

    [Header("Buttons")]
    public Button ok_Btn;

    [Header("Images")]
    public Image finger_img;
    public Image fingerClicked_img;
}

[System.Serializable]
public class GameOver_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public CanvasGroup thisCanvasGroup;
    public Image panelImage;
    public Color panelColor;
    public Color highscorePanelColor;
    public GameObject highscoreImage;
    public float timeOpen;
    public float timeClose;

    [Header("Buttons")]
    public Button restart_Btn;
    public Button rate_Btn;
    public Button share_Btn;
    public Button revive_Btn;
    public Button consumables_Btn;

    [Header("Texts")]
    public Text score_Txt;
    public Text bestScore_Txt;
    public Text consumablesReward_Txt;

    [Header("Reward")]
    public int minReward;
    [HideInInspector] public int rewardNumber;

    /// <summary>
    /// The coins a watched rewarded video pays: the run's score, but never less than minReward.
    /// </summary>
    public void SetRewardNumber(int score)
    {
        rewardNumber = Mathf.Max(minReward, score);
        consumablesReward_Txt.text = "+" + rewardNumber;
    }
}

[System.Serializable]
public class Animation_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public CanvasGroup thisCanvasGroup;
}

[System.Serializable]
public class Rate_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public Image thisImage;
    public CanvasGroup insideCanvasGroup;
    public Color startColor;
    public Color targetColor;
    public float lerpOpen;
    public float lerpClose;

    [Header("Buttons")]
    public Button rate_Btn;
    public Button no_Btn;

    [Header("Values")]
    public int score;
}

[System.Serializable]
public class Loading_Gui
{
    [Header("Panel")]
    public GameObject thisPanel;
    public float Loading_Delay;
    [HideInInspector] public bool isLoading;
}
