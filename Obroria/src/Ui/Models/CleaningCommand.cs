using Obroria.RobotCore.Content.Models;
using Obroria.VeldeNex;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// One command of a history day: its icon, the time it ran and its description.
    /// </summary>
    public class CleaningCommand
    {
        public CleaningCommand(ImageSource icon, string timeExecuted, string description, IAppStore store, ModelType modelType, bool isDetailed)
        {
            Icon = icon;
            TimeExecuted = timeExecuted;
            Description = description;
            ModelType = modelType;
            IsDetailed = isDetailed;
        }

        public ImageSource Icon { get; }

        public string TimeExecuted { get; }

        public string Description { get; }

        public ModelType ModelType { get; }

        public bool IsDetailed { get; }
    }
}
