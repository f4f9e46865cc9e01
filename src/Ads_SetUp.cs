using UnityEngine;

public class Ads_SetUp : MonoBehaviour
{
    [Header("Rewarded Video")]
    public LastPressed_AdButton Last_AdButton;
}
