/*
 * Describes what each thing supports as a set of capability objects, some of which carry data such
 * as the supported UI languages. Callers can test for a capability or fetch it by its type.
 */
using System.Linq;

namespace Obroria.RobotCore.Devices
{
    public class LanguageOption
    {
        public string LanguageCode;
        public string LanguageNameToken;
    }

    public class ThingCapabilities
    {
        public readonly string ThingId;
        public readonly ThingCapability[] Capabilities;

        public ThingCapabilities(string thingId, ThingCapability[] capabilities)
        {
            ThingId = thingId;
            Capabilities = capabilities;
        }

        public bool HasCapability<TCapability>() where TCapability : ThingCapability
        {
            // True when at least one capability is TCapability or derives from it; an empty array
            // gives false.
            return Capabilities.Any(c => c is TCapability);
        }

        public TCapability GetCapability<TCapability>() where TCapability : ThingCapability
        {
            // Returns the first capability that is TCapability or a subclass of it, or null when
            // none is present; any later ones of the same type are ignored.
            return Capabilities.FirstOrDefault(c => c is TCapability) as TCapability;
        }
    }

    public abstract class ThingCapability
    {
    }

    public class DrsCapability : ThingCapability
    {
    }

    public class ChangeDurableUILanguageCapability : ThingCapability
    {
        public readonly LanguageOption[] SupportedLanguages;

        public ChangeDurableUILanguageCapability(LanguageOption[] supportedLanguages)
        {
            SupportedLanguages = supportedLanguages;
        }
    }
}
