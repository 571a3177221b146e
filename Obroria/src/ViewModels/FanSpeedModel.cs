/*
 * Holds one fan speed option for display: icon, title, text, model type and fan speed value, plus
 * a Xamarin.Forms style that can be replaced later.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels {
    public class FanSpeedModel : ReactiveObject {
        Style _style;

        public string Icon { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public ModelType Type { get; set; }

        public FanSpeedType FanSpeed { get; set; }

        /// <summary>
        /// Only Style raises a change notification, so bound views update when it is swapped; the
        /// other properties are plain and won't refresh bindings if changed after construction.
        /// </summary>
        public Style Style {
            get => _style;
            set => this.RaiseAndSetIfChanged (ref _style, value);
        }

        public FanSpeedModel (string icon, string title, string content, ModelType type, FanSpeedType fanSpeedType, Style style)
        {
            Icon = icon;
            Title = title;
            // The content argument is stored as Text.
            Text = content;
            Type = type;
            FanSpeed = fanSpeedType;
            Style = style;
        }
    }
}
