// Stand-in for the cloud's air purifier records: the readings a purifier sends on its realtime topic, each kept with
// the fan mode its shadow reports then, and its runs (switched on to switched off), from which the history summary of
// a period is computed.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Obroria.Stubs.Cloud
{
    public class AirReading
    {
        public DateTime At;
        public int? Pm, Voc;
        public string Fan;
    }

    public static class AirCare
    {
        /// <summary>Acts as the purifier: it sends a reading on {thing}/realtime_dev, and the cloud records it.</summary>
        public static void Telemetry(this Store store, Thing t, int? pm, int? voc)
        {
            t.Readings.Add(new AirReading { At = DateTime.UtcNow, Pm = pm, Voc = voc, Fan = Json.Str(t.Reported["state"]?["mode"], "fan") });
            store.Publish($"{t.Name}/realtime_dev", new JsonObject { ["pmValue_2_5"] = pm, ["vocValue"] = voc });
        }

        /// <summary>A purifier that sent readings in the period: its summary holds them, and its measurements are their averages and the minutes it ran then.</summary>
        public static JsonObject Summary(Thing t, DateTime from, DateTime to, JsonObject device)
        {
            var readings = t.Readings.Where(r => r.At >= from && r.At <= to).ToList();
            if (readings.Count == 0) return device;
            JsonNode Utc(AirReading r) => r.At.ToString("yyyy-MM-ddTHH:mm:ssZ");
            device["sensors"] = new JsonObject
            {
                ["pm"] = Json.Array(readings, r => new JsonObject { ["utc"] = Utc(r), ["pmLevel"] = r.Pm }),
                ["voc"] = Json.Array(readings, r => new JsonObject { ["utc"] = Utc(r), ["vocLevel"] = r.Voc }),
                ["fanModes"] = Json.Array(readings, r => new JsonObject { ["utc"] = Utc(r), ["fanMode"] = r.Fan })
            };
            var until = to < DateTime.UtcNow ? to : DateTime.UtcNow;
            var run = t.Sessions.Sum(s => Math.Max(0, ((s.End == default || s.End > until ? until : s.End) - (s.Start < from ? from : s.Start)).TotalMinutes));
            device["measurements"] = new JsonArray(
                new JsonObject { ["key"] = "totalRunTimeInMins", ["value"] = Math.Round(run) },
                new JsonObject { ["key"] = "averageAirQuality", ["value"] = Math.Round(readings.Where(r => r.Pm != null).Select(r => (double)r.Pm).DefaultIfEmpty().Average(), 1) },
                new JsonObject { ["key"] = "averageVocQuality", ["value"] = Math.Round(readings.Where(r => r.Voc != null).Select(r => (double)r.Voc).DefaultIfEmpty().Average(), 1) });
            return device;
        }
    }
}
