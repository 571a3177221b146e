// Stand-in for the cloud and robot servers (helpers): reading the JSON the app sends and answering it.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Obroria.Stubs.Cloud
{
    public static class Json
    {
        static string Key(string name) => name.Replace("_", "").Replace("-", "").ToLowerInvariant();

        /// <summary>
        /// A member by any of the given names, compared without case and underscores, on the object itself or one
        /// level down (the app's payload classes differ in casing and some wrap their fields in one object).
        /// </summary>
        public static JsonNode Find(JsonNode node, params string[] names)
        {
            if (node is not JsonObject o) return null;
            var keys = names.Select(Key).ToList();
            foreach (var p in o) if (keys.Contains(Key(p.Key)) && p.Value != null) return p.Value;
            foreach (var p in o) if (p.Value is JsonObject inner && Find(inner, names) is JsonNode found && !ReferenceEquals(found, inner)) return found;
            return null;
        }

        public static string Str(JsonNode node, params string[] names)
        {
            var v = Find(node, names);
            return v == null ? null : v is JsonValue ? v.ToString() : v.ToJsonString();
        }

        public static bool? Bool(JsonNode node, params string[] names) => bool.TryParse(Str(node, names), out var b) ? b : null;

        /// <summary>Deep merge; a null member removes the key, as a shadow update does.</summary>
        public static void Merge(JsonObject target, JsonObject patch)
        {
            foreach (var p in patch.ToList())
            {
                if (p.Value == null) target.Remove(p.Key);
                else if (p.Value is JsonObject po && target[p.Key] is JsonObject to) Merge(to, po);
                else target[p.Key] = p.Value.DeepClone();
            }
        }

        public static async Task<byte[]> Raw(HttpRequest request)
        {
            using var buffer = new MemoryStream();
            await request.Body.CopyToAsync(buffer);
            return buffer.ToArray();
        }

        public static JsonNode Parse(byte[] raw)
        {
            if (raw.Length == 0) return new JsonObject();
            try { return JsonNode.Parse(raw); } catch (Exception) { return new JsonObject(); }
        }

        public static IResult Ok(JsonNode node) => Results.Text(node?.ToJsonString() ?? "{}", "application/json", Encoding.UTF8);

        /// <summary>An error answer; its error list holds the error code the app looks for, else the message.</summary>
        public static IResult Error(int status, string message, string code = null) => Results.Text(new JsonObject
        {
            ["code"] = status,
            ["message"] = new JsonObject { ["statusCode"] = status, ["message"] = message, ["error"] = new JsonArray(JsonValue.Create(code ?? message)) }
        }.ToJsonString(), "application/json", Encoding.UTF8, status);

        public static JsonArray Array<T>(System.Collections.Generic.IEnumerable<T> items, Func<T, JsonNode> map) =>
            new JsonArray(items.Select(map).ToArray());
    }
}
