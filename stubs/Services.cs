// Stand-ins for two outside services: the Together ad SDK (Together.TGSDK) and the achievements
// service (SocialService). Neither reaches a server: they print what would be sent or shown, and the
// ad SDK never pays or rewards anything.
using System;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        static string appId;
        static bool adLoaded;

        public static Action<string> AdCloseCallback;
        public static Action<string> AdShowFailedCallback;

        public static void Initialize(string id)
        {
            appId = id;
            Engine.Print("ads initialized " + id);
        }

        public static void PreloadAd()
        {
            adLoaded = appId != null;
            Engine.Print("ads preloaded");
        }

        public static bool CouldShowAd(string scene) => adLoaded;
        public static void ShowAdScene(string scene) => Engine.Print("ads scene " + scene);
        public static void ShowTestView(string scene) => Engine.Print("ads shown " + scene);
    }
}

public static class SocialService
{
    public static void Achievement_Combo(int combo) => Engine.Print("achievement combo " + combo);
    public static void Achievement_ArcadeLevel(int level) => Engine.Print("achievement level " + level);
}
