// Stand-in for the helper SDK's MiniJSON (TORRERENHelper.MiniJSON.Json, and GOSHelper.MiniJSON.Json,
// the same class under the SDK's older name): Serialize hands lists, dictionaries and plain values
// on to System.Text.Json (non-ASCII text kept as is).
using System.Text.Encodings.Web;
using System.Text.Json;

namespace TORRERENHelper.MiniJSON
{
    public class Json
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, Options);
        }
    }
}

namespace GOSHelper.MiniJSON
{
    public class Json : TORRERENHelper.MiniJSON.Json
    {
    }
}
