/*
 * Stores objects in the ASP.NET Core session as JSON strings under a key and reads them back as a
 * chosen type.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace ETicaretData.Helpers
{
    public static class SessionHelper
    {
        public static void SetObjectAsJson(ISession session, string key, object value)
        {
            // Overwrites any earlier value under the same key.
            session.SetString(key, JsonSerializer.Serialize(value));
        }

        // Returns null when the key is absent.
        public static T GetObjectFromJson<T>(ISession session, string key)
        {
            string value = session.GetString(key);
            return value == null ? default(T) : JsonSerializer.Deserialize<T>(value);
        }
    }
}
