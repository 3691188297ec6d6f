// Stand-in for the Umeng analytics SDK: each call is written to the log, nothing is sent.
namespace Umeng
{
    public static class Analytics
    {
        private static void Log(string what) { UnityEngine.Debug.Log("[Umeng] " + what); }
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Log("start " + channelId); }
        /// <summary>
        /// Does nothing here; the logging above runs whatever value is passed.
        /// </summary>
        public static void SetLogEnabled(bool value) { }
        public static void Event(string eventId) { Log("event " + eventId); }
        public static void onPause() { Log("pause"); }
        public static void onResume() { Log("resume"); }
        public static void onKillProcess() { Log("kill"); }
    }

    public class GA
    {
        private static void Log(string what) { UnityEngine.Debug.Log("[Umeng GA] " + what); }
        public static void StartLevel(string level) { Log("start level " + level); }
        public static void FinishLevel(string level) { Log("finish level " + level); }
    }
}
