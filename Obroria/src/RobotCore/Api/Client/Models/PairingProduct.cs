/*
 * Pairing catalog entry for a product family: its SKUs, string tokens, and a wizard map of named
 * stages that GetPairingStage reads by screen. PairingProductContainer carries the catalog as one
 * unparsed string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class PairingProduct
    {
        [JsonProperty(PropertyName ="baseSku")]
        public string BaseSku { get; set; }

        [JsonProperty(PropertyName ="skus")]
        public List<string> Skus { get; set; }

        [JsonProperty(PropertyName ="nameToken")]
        public string NameToken { get; set; }

        [JsonProperty(PropertyName = "familyToken")]
        public string FamilyToken { get; set; }

        [JsonProperty(PropertyName = "categoryToken")]
        public string CategoryToken { get; set; }

        [JsonProperty(PropertyName ="wizard")]
        public Dictionary<string, PairingStage> Wizard { get; set; }

        /// <summary>
        /// Looks up a stage by the enum's ToString() text, so the wizard keys in the JSON must
        /// match the member names exactly, including case. Returns null when the map is absent or
        /// lacks that key.
        /// </summary>
        public PairingStage GetPairingStage(PairingWizardScreen pairingWizardScreen)
        {
            if (Wizard == null)
            {
                return null;
            }

            // On a miss, TryGetValue sets pairingStage to null, so no separate ContainsKey check
            // is needed.
            Wizard.TryGetValue(pairingWizardScreen.ToString(), out PairingStage pairingStage);
            return pairingStage;
        }
    }

    public class PairingStage
    {
        [JsonProperty(PropertyName ="name")]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "messageToken")]
        public string MessageStringToken { get; set; }

        [JsonProperty(PropertyName = "titleToken")]
        public string TitleStringToken { get; set; }

        [JsonProperty(PropertyName ="stage")]
        public string StageName { get; set; }

        [JsonProperty(PropertyName ="image")]
        public string ImageUrl { get; set; }

        [JsonProperty(PropertyName ="redirectUrl")]
        public string RedirectUrl { get; set; }
    }

    public class PairingProductContainer
    {
        public string ProductsAvailableJson { get; set; }
    }
}
