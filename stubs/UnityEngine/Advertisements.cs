// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad "shows" and reports its result on the next frame; tests choose readiness and result.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static readonly List<(int frame, ShowOptions options, ShowResult result)> _showing = new List<(int, ShowOptions, ShowResult)>();

        /// <summary>Test-facing: whether ads are ready, and the result the next shown ad reports.</summary>
        public static bool Ready = true;
        public static ShowResult NextResult = ShowResult.Finished;

        /// <summary>Placement ids of the ads shown, newest last.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Results go out from the frame loop, so they arrive while the game is paused too.</summary>
        static Advertisement()
        {
            EngineHost.Systems += (deltaTime, unscaledDeltaTime) => Report();
            EngineHost.Resetting += () =>
            {
                Ready = true;
                NextResult = ShowResult.Finished;
                Shown.Clear();
                _showing.Clear();
                isInitialized = false;
            };
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) => isInitialized = true;

        public static bool IsReady(string placementId = null) => Ready;

        public static void Show(string placementId, ShowOptions options)
        {
            Shown.Add(placementId);
            _showing.Add((Time.frameCount, options, NextResult));
        }

        private static void Report()
        {
            var due = _showing.FindAll(ad => ad.frame < Time.frameCount);
            _showing.RemoveAll(ad => ad.frame < Time.frameCount);
            foreach (var ad in due)
            {
                try
                {
                    ad.options.resultCallback?.Invoke(ad.result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
