/*
 * Sets up the TGSDK ad library. Start fills the app ID and four ad scene IDs for the store chosen
 * by the static storeType, then initializes the SDK with the app ID and preloads ads. Test shows
 * the double-coin ad scene and its test view, but only when the SDK reports that scene can be
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreloadAds : MonoBehaviour
{
    public static StoreType StoreType { get { return storeType; } }

    /// <summary>
    /// Fixed at ChinaStore, so SetAdsID takes that case unless this value is changed.
    /// </summary>
    private static StoreType storeType = StoreType.ChinaStore;
    private LoadData data;

    [HideInInspector]
    public string adsID;
    [HideInInspector]
    public string adsID_Arcade;
    [HideInInspector]
    public string adsID_Strategy;
    [HideInInspector]
    public string adsID_Extreme;
    [HideInInspector]
    public string adsID_DoubleCoin;

    void Start()
    {
        SetAdsID();
        Together.TGSDK.Initialize(adsID);
        Together.TGSDK.PreloadAd();
    }

    void SetAdsID()
    {
        // Each case assigns the app ID and all four scene IDs together.
        switch (StoreType)
        {
            case StoreType.ChinaStore:
                adsID = "YOUR_CHINA_STORE_APP_ID";
                adsID_Arcade = "YOUR_CHINA_STORE_ARCADE_SCENE_ID";
                adsID_Strategy = "YOUR_CHINA_STORE_STRATEGY_SCENE_ID";
                adsID_Extreme = "YOUR_CHINA_STORE_EXTREME_SCENE_ID";
                adsID_DoubleCoin = "YOUR_CHINA_STORE_DOUBLE_COIN_SCENE_ID";
                break;

            case StoreType.GooglePlay:
                adsID = "YOUR_GOOGLE_PLAY_APP_ID";
                adsID_Arcade = "YOUR_GOOGLE_PLAY_ARCADE_SCENE_ID";
                adsID_Strategy = "YOUR_GOOGLE_PLAY_STRATEGY_SCENE_ID";
                adsID_Extreme = "YOUR_GOOGLE_PLAY_EXTREME_SCENE_ID";
                adsID_DoubleCoin = "YOUR_GOOGLE_PLAY_DOUBLE_COIN_SCENE_ID";
                break;

            case StoreType.iOS:
                adsID = "YOUR_APP_STORE_APP_ID";
                adsID_Arcade = "YOUR_APP_STORE_ARCADE_SCENE_ID";
                adsID_Strategy = "YOUR_APP_STORE_STRATEGY_SCENE_ID";
                adsID_Extreme = "YOUR_APP_STORE_EXTREME_SCENE_ID";
                adsID_DoubleCoin = "YOUR_APP_STORE_DOUBLE_COIN_SCENE_ID";
                break;
        }
    }

    public void Test()
    {
        if (Together.TGSDK.CouldShowAd(adsID_DoubleCoin))
        {
            Together.TGSDK.ShowAdScene(adsID_DoubleCoin);
            Together.TGSDK.ShowTestView(adsID_DoubleCoin);
            // The close and show-failure handlers assigned here have empty bodies.
            Together.TGSDK.AdCloseCallback = (ret) =>
            {
            };

            Together.TGSDK.AdShowFailedCallback = (error) =>
            {
            };
        }
    }
}
