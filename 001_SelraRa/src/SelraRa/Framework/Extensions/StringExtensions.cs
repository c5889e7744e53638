/*
 * Deserializes a JSON string into T using System.Text.Json's default options.
 */
using System.Text.Json;

namespace SelraRa.Framework.Extensions
{
    public static class StringExtensions
    {
        public static T Deserialize<T>(this string json)
        {
            return JsonSerializer.Deserialize<T>(json);
        }
    }
}
