// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): the two constants used.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";
    }
}
