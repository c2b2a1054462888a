// Stand-in for the ByteDance (Ohayoo / LG) SDK: ads, app log analytics, real-name check and the in-app
// browser. These are phone services, not rebuilt: events and URLs are printed, the real-name check
// answers through its error callback (not verified), and a rewarded video is reported as watched to
// the end on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    // Rewarded videos. There is no ad network here: a shown video counts as watched on the next frame.
    public static class RewardVideoAd
    {
        private static RewardVideoPlayer player;

        // personalized: whether the player lets the ads be chosen from their data.
        public static void LoadRewardVideoAd(string codeId, bool personalized)
        {
            Debug.Log("[ByteDance] LoadRewardVideoAd " + codeId + " personalized " + (personalized ? "on" : "off"));
        }

        // onRewardVerify runs on a later frame, once the video has been watched to the end.
        public static void ShowRewardVideoAd(string codeId, Action onRewardVerify)
        {
            Debug.Log("[ByteDance] ShowRewardVideoAd " + codeId);
            if (player == null)
            {
                GameObject go = new GameObject("[RewardVideoAd]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                player = go.AddComponent<RewardVideoPlayer>();
            }
            player.watching.Add(onRewardVerify);
        }
    }

    internal sealed class RewardVideoPlayer : MonoBehaviour
    {
        internal readonly List<Action> watching = new List<Action>();

        private void Update()
        {
            for (int n = watching.Count; n > 0; n--)
            {
                Action onRewardVerify = watching[0];
                watching.RemoveAt(0);
                Debug.Log("[ByteDance] reward video watched");
                if (onRewardVerify != null)
                    onRewardVerify();
            }
        }
    }
}

namespace ByteDance.Union.LGSDKCore
{
    public static class AppLogService
    {
        public static void OnEventV3(string eventName, string paramsJson)
        {
            Debug.Log("[AppLog] " + eventName + " " + paramsJson);
        }

        public static void SetUserLevel(string level)
        {
            Debug.Log("[AppLog] SetUserLevel " + level);
        }
    }
}

namespace ByteDance.Union.LGSDKDevKit
{
    public static class RealNameService
    {
        private const int ErrorNoService = -1;

        // No sign-in service here, so the device is never verified: the error callback answers.
        public static void CheckDeviceRealName(Action<bool, bool> success, Action<int, string> error)
        {
            Debug.Log("[RealName] CheckDeviceRealName: no real-name service on this machine");
            if (error != null)
                error(ErrorNoService, "no real-name service on this machine");
        }
    }
}

namespace ByteDance.Union.Open
{
    public static class InAppBrowser
    {
        public static void OpenURL(string url)
        {
            Debug.Log("[InAppBrowser] " + url);
        }
    }
}
