// Stand-in for the rewarded video ad network behind CAdsManager: no ads can be shown here, so a
// loaded "video" is played straight to the end. Showing with no video loaded reports not watched.
using System;
using UnityEngine;

namespace Services
{
    public static class AdNetwork
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsVideoLoaded { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
        }

        public static void LoadVideo()
        {
            IsVideoLoaded = IsInitialized;
        }

        public static void ShowVideo(Action<bool> onClosed)
        {
            bool watched = IsVideoLoaded;
            IsVideoLoaded = false;
            Debug.Log(watched ? "Ad network: video played to the end" : "Ad network: no video loaded");
            onClosed(watched);
        }
    }
}
