// Stand-in for the Unity Ads package: supported everywhere, ready once initialized (a frame after
// Initialize), and a shown ad reports Finished on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        static bool initialized;
        static Advertisement() { EngineHost.Resetting += () => initialized = false; }

        public static bool isSupported { get { return true; } }
        public static void Initialize(string gameId, bool testMode) { EngineHost.Post(() => initialized = true); }
        public static bool IsReady(string placementId) { return initialized; }
        public static void Show(string placementId, ShowOptions options)
        {
            var result = initialized ? ShowResult.Finished : ShowResult.Failed;
            EngineHost.Post(() => options?.resultCallback?.Invoke(result));
        }
    }
}
