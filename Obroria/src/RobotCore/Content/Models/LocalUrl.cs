/*
 * Record subtype carrying a single url JSON field.
 */
using Obroria.Models;

namespace Obroria.RobotCore.Content.Models
{
    public class LocalUrl : Record
    {
        [Newtonsoft.Json.JsonProperty("url")]
        public string Url{get;set;}
    }
}
