using System;
using System.Linq;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;

namespace Obroria.Models
{
    /// <summary>
    /// Model for the supported floor types.
    /// </summary>
    public class FloorType
    {
        /// <summary>
        /// Localized floor type name (used to form floor specific token strings).
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// List of icon names for individual floor types.
        /// </summary>
        public readonly string[] IconNames;
        /// <summary>
        /// Floor specific tips for carousel.
        /// </summary>
        public readonly FloorTypeTip[] Tips;
        /// <summary>
        /// Name of the floor type image in the resources.
        /// </summary>
        public readonly string ImageName;
        /// <summary>
        /// Type of the model the settings/tips/images are for.
        /// </summary>
        public readonly ModelType ModelType;

        /// <summary>
        /// Stores the arrays as passed, without copying, so later changes to them show through this
        /// instance.
        /// </summary>
        public FloorType(string name, string[] iconNames, FloorTypeTip[] tips, string imageName, ModelType modelType)
        {
            Name = name;
            IconNames = iconNames;
            Tips = tips;
            ImageName = imageName;
            ModelType = modelType;
        }

        /// <summary>
        /// These tokens must stay declared above KnownFloorTypes, because static initializers run
        /// in text order and moving them below would build every entry with a null name. They are
        /// mutable, but reassigning one later does not rename entries already built.
        /// </summary>
        public static string WoodFloor = "wood";
        public static string AreaRug = "rug";
        public static string MultiSurface = "multisurface";
        public static string Pet = "pet";
        /// <summary>
        /// "Tough Mess + Odor Remover" floor type token.
        /// </summary>
        public static string ToughMessOdorRemover = "odor_remover";

        /// <summary>
        /// Form all known (sorted by the type of robot) floor types.
        /// </summary>
        public static FloorType[] KnownFloorTypes =
            new[] {
                (WoodFloor, new[] {"woodfloor"}, 3, "wood", RobotCore.Content.Models.ModelType.CrossWave3),
                (AreaRug, new[] {"carpet"}, 3, "arearug", RobotCore.Content.Models.ModelType.CrossWave3),
                (MultiSurface, new[] {"multisurface"}, 6, "multisurface", RobotCore.Content.Models.ModelType.CrossWave3),
                (Pet, new[] {"multisurface", "dog"}, 6, "pet", RobotCore.Content.Models.ModelType.CrossWave3), 
                (ToughMessOdorRemover, new[]{"bare_floor"}, 5, "hardfloor", RobotCore.Content.Models.ModelType.CrossWave3),
                (WoodFloor, new[] {"woodfloor"}, 3, "wood", RobotCore.Content.Models.ModelType.CrossWaveX7),
                (AreaRug, new[] {"carpet"}, 3, "arearug", RobotCore.Content.Models.ModelType.CrossWaveX7),
                (MultiSurface, new[] {"multisurface"}, 6, "multisurface", RobotCore.Content.Models.ModelType.CrossWaveX7),
                (Pet, new[] {"multisurface", "dog"}, 6, "pet", RobotCore.Content.Models.ModelType.CrossWaveX7),
                (ToughMessOdorRemover, new[]{"bare_floor"}, 5, "hardfloor", RobotCore.Content.Models.ModelType.CrossWaveX7),
            }.Select(t =>
            {
                // Item3 is the tip count. Tips are numbered from 1, so a count of 6 yields indexes
                // 1 through 6.
                var tips = Enumerable.Range(1, t.Item3).Select(i =>
                {
                    // Item5 -> model type
                    var headerToken = $"{t.Item5.GetDescription()}_floor_type_{t.Item1}_tip_header_{i}";
                    // Header and body tokens follow the pattern model description, "_floor_type_",
                    // name, "_tip" or "_tip_header", then "_" and the index. For Pet, tip 2 gives
                    // ..._floor_type_pet_tip_header_2 and ..._floor_type_pet_tip_2.
                    var token = $"{t.Item5.GetDescription()}_floor_type_{t.Item1}_tip_{i}";
                    return new FloorTypeTip(headerToken, token);
                }).ToArray();
                return new FloorType(t.Item1, t.Item2, tips, t.Item4, t.Item5);
            }).ToArray();

        /// <summary>
        /// Get floor type model. 
        /// </summary> 
        public static FloorType GetFloorType(string name, ModelType modelType)
        {
            // Name matching is ordinal and case-sensitive. Each name appears once per model type,
            // so the pair selects a single entry.
            var type = KnownFloorTypes.FirstOrDefault(t => t.Name == name && t.ModelType == modelType);
            if (type == null)
            {
                // An unknown name or model type throws instead of returning null.
                throw new ArgumentOutOfRangeException(nameof(name),
                    $"Unknown floor type: {name}, model type: {modelType.GetDescription()}");
            }

            return type;
        }
    }

    /// <summary>
    /// Model for the individual tip/header pair.
    /// </summary>
    public class FloorTypeTip
    {
        /// <summary>
        /// Token for the header of individual tip on the carousel.
        /// </summary>
        public readonly string HeaderToken;
        /// <summary>
        /// Token for the tip body on the carousel.
        /// </summary>
        public readonly string ContentToken;

        public FloorTypeTip(string headerToken, string contentToken)
        {
            HeaderToken = headerToken;
            ContentToken = contentToken;
        }
    }
}
