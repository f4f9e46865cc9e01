/// <summary>
/// The store the build is for; Not_Initialized (0) stands for Google Play.
/// </summary>
public enum App_Stores
{
    Not_Initialized = 0,
    Amazon_Store
}

/// <summary>
/// Which screen the back button acts on; Between while a screen is fading.
/// </summary>
public enum WhichGuiIsOpen
{
    CanQuit,
    Between,
    Game_Gui,
    Pause_Gui,
    Shop_Gui,
    RatePopUp_Gui
}

public enum Axis
{
    X,
    Y,
    Z
}

/// <summary>
/// The game-over button pressed last before a rewarded video, which picks the reward.
/// </summary>
public enum LastPressed_AdButton
{
    Revive,
    EarnConsumable
}
