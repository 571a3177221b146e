/*
 * Turns a firmware download progress response into a single State and Progress. Newtonsoft puts
 * the JSON keys that have no matching property into an extension dictionary. After
 * deserialization, a hook takes the dictionary's first value and reads element zero of it. It then
 * tries the wifi, mcu and main+ui entries in that order, and the first that converts supplies the
 * state and a whole-number percent. If none converts, State becomes Error and Progress 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class FirmwareUpdateProgressResponse
    {
        public FirmwareDownloadStatus State { get; set; }
        public int Progress { get; set; }

        /// <summary>
        /// Every JSON key that does not match State or Progress lands here; the hook reads only the
        /// first value.
        /// </summary>
        [JsonExtensionData]
        private IDictionary<string, JToken> _json { get; set; }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) 
        {
            FirwmareFileDownload file = null;
            
            // If the dictionary is null, firmwareType is null and the indexing below throws, so
            // all three try blocks log and fall through to the Error state.
            var firmwareType = _json?.Values.FirstOrDefault();

            try
            {
                // A missing wifi key gives null on a JObject, and calling ToObject on it throws;
                // that exception is what moves the code on to the next key.
                file = firmwareType[0]["wifi"].ToObject<FirwmareFileDownload>();
            }
            catch(System.Exception e)
            {
                Console.WriteLine("Error: WiFi Firmware download progress response not recognized. Message: " + e.Message);
                file = null;
            }

            try {
                if(null == file)
                {
                    file = firmwareType[0]["mcu"].ToObject<FirwmareFileDownload>();
                }
            }
            catch(System.Exception e)
            {
                Console.WriteLine("Error: Main Firmware download progress response not recognized. Message: " + e.Message);
                file = null;
            }

            try {
                if(null == file)
                {
                    file = firmwareType[0]["main+ui"].ToObject<FirwmareFileDownload>();
                }
            }
            catch(System.Exception e)
            {
                Console.WriteLine("Error: MainUI Firmware download progress response not recognized. Message: " + e.Message);
            }

            if(null != file)
            { 
                State = file.DownloadState;
                // The cast truncates, so 57.9 percent becomes 57.
                Progress = (int)file.Percent;
            }
            else
            {
                State = FirmwareDownloadStatus.Error;
                Progress = 0;
            }
        }
    }

    public class FirwmareFileDownload
    {
        [JsonProperty("state")]
        public FirmwareDownloadStatus DownloadState { get; set; }

        [JsonProperty("percent")]
        public decimal Percent { get; set; }
    }
}
