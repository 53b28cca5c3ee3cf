// Stand-in for the Facebook SDK (Facebook.Unity): nobody is logged in; shared links are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Every link shared, newest last.</summary>
        public static readonly List<string> SharedLinks = new List<string>();

        static FB()
        {
            EngineHost.Resetting += SharedLinks.Clear;
        }

        public static void ShareLink(Uri contentURL) => SharedLinks.Add(contentURL.ToString());
    }
}
