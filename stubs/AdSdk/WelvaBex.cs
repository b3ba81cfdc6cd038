// Stands in for the ad SDK's AndroidInvoke.WelvaBex (the Android bridge): each call is logged; a rewarded ad reports it was watched.
using System;

namespace AndroidInvoke
{
    public static class WelvaBex
    {
        static void Log(string call) { UnityEngine.Debug.Log("[AdSdk] " + call); }

        public static void OpenAdBanner() { Log("OpenAdBanner"); }
        public static void OpenAdNativeBanner(int percent) { Log("OpenAdNativeBanner " + percent); }
        public static void OpenAdInters() { Log("OpenAdInters"); }
        public static void OpenAdNativeInters() { Log("OpenAdNativeInters"); }
        public static void OpenAdExpress(int percentTop, int percentLeft, int percentWidth, int percentHeight, Action callback)
        {
            Log("OpenAdExpress " + percentTop + " " + percentLeft + " " + percentWidth + " " + percentHeight);
        }

        /// <summary>A rewarded ad: it is watched to the end, so the reward callback runs.</summary>
        public static void OpenAd(Action callback)
        {
            Log("OpenAd");
            if (callback != null) callback();
        }

        public static void ShowToast(string text) { UnityEngine.Debug.Log("[Toast] " + text); }
    }
}
