// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here, Show only says that an ad was shown.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId) { }

        public static void Show()
        {
            Console.WriteLine("[an ad is shown]");
        }
    }
}
