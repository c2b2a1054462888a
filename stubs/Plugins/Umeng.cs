// Stand-in for Umeng analytics (Umeng.Analytics), a phone analytics service, not rebuilt: each call
// is printed.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// Only prints here; the real SDK starts its analytics session with these.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] SetLogEnabled " + value);
        }

        public static void onPause()
        {
            Debug.Log("[Umeng] onPause");
        }

        public static void onResume()
        {
            Debug.Log("[Umeng] onResume");
        }

        public static void onKillProcess()
        {
            Debug.Log("[Umeng] onKillProcess");
        }
    }
}
