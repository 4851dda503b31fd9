// Stand-in for the StartApp ad SDK: it shows no ad, so it never takes the Back press.
namespace StartApp
{
    public static class StartAppWrapper
    {
        /// <summary>Whether an ad was asked for, so a host can show it.</summary>
        public static bool adRequested;

        public static void loadAd() => adRequested = true;

        public static bool onBackPressed(string gameObjectName) => false;
    }
}
