using UnityEngine;

/// <summary>
/// One shop entry: status is "locked" or "unlocked", index its place in Players_SetUp.
/// </summary>
[System.Serializable]
public class PlayersSetUp
{
    public string columnName;
    public GameObject player;
    public Sprite shopSprite;
    public string status;
    public int price;
    public int index;
}

/// <summary>
/// The scene's copy of a player, made from its prefab by Ui_Manager.
/// </summary>
[System.Serializable]
public class PlayersValues
{
    public string columnName;
    public GameObject player;
}
