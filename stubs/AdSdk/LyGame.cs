// Stands in for the ad and platform SDK's AndroidInvoke.LyGame (the Android bridge): each call is logged; a rewarded ad reports it was watched.
using System;

namespace AndroidInvoke
{
    public static class LyGame
    {
        static void Log(string call) { UnityEngine.Debug.Log("[AdSdk] " + call); }

        public static string GetPlatformName() { return "android"; }
        public static void OpenAdBanner() { Log("OpenAdBanner"); }
        public static void CloseAdBanner() { Log("CloseAdBanner"); }
        public static void OpenAdNativeBanner(int percent) { Log("OpenAdNativeBanner " + percent); }
        public static void OpenAdInters() { Log("OpenAdInters"); }
        public static void OpenAdExpress(int percentTop, int percentLeft, int percentWidth, int percentHeight)
        {
            Log("OpenAdExpress " + percentTop + " " + percentLeft + " " + percentWidth + " " + percentHeight);
        }
        public static void ClostExpressAd() { Log("ClostExpressAd"); }

        /// <summary>A rewarded ad: it is watched to the end, so the reward callback runs.</summary>
        public static void OpenAd(Action callback)
        {
            Log("OpenAd");
            if (callback != null) callback();
        }

        public static void ShowUserAgreement() { Log("ShowUserAgreement"); }
        public static void ShowPrivacyPolicy() { Log("ShowPrivacyPolicy"); }
        public static void Shock(int milliseconds, int amplitude) { Log("Shock " + milliseconds + " " + amplitude); }
        public static void ShowToast(string text) { UnityEngine.Debug.Log("[Toast] " + text); }
    }
}
