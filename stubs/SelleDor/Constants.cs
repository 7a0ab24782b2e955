// Stand-in for the platform SDK's SelleDor.Unity Constants and JSON, as PropertyBuilder uses them:
// the option enums (each a plain default first member) and JSON.ToJson via System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SelleDor.Unity
{
    public static class Constants
    {
        public enum TargetServer { DEFAULT }

        public enum LogLevel { DEFAULT }

        public enum PlatformCode { NONE }

        public static class Android
        {
            public enum Market { DEFAULT }

            public enum ScreenOrientation { DEFAULT }
        }

        public static class iOS
        {
            public enum PurchaseVersion { DEFAULT }

            public enum SupportedScreenOrientation { DEFAULT }
        }
    }

    public static class JSON
    {
        // Values keep their runtime types: numbers, bools, strings, nested dictionaries and lists;
        // enums are written as their numbers.
        public static string ToJson(IDictionary<string, object> map)
        {
            return JsonSerializer.Serialize(map);
        }
    }
}
