/*
 * View models for consumable items on a maintenance screen. The base class holds bindable
 * percentage, text, colour and reset-button state, plus an animation flag that follows whatever
 * observable the creator passes in. The Crosswave subclass adds a fixed maintenance type. The
 * robot subclass adds a replaceable product collection and a flag derived from it. The notifying
 * setters raise change events only when the value actually differs. The plain string properties
 * and the commands are set by whoever builds the object and raise no change events.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using Obroria.RobotCore.Api.Client.Models;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.Ui.Models;

namespace Obroria.ViewModels
{
    public class CrosswaveConsumableUsageViewModel : ConsumableUsageViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and exposed as a readonly field rather than a property,
        /// so it cannot be rebound later.
        /// </summary>
        public readonly CrosswaveMaintenanceType MaintenanceType;

        public CrosswaveConsumableUsageViewModel(CrosswaveMaintenanceType maintenanceType, IObservable<bool> shouldAnimate) : base(shouldAnimate)
        {
            MaintenanceType = maintenanceType;
        }
    }
    
    public class ConsumableUsageViewModel : ReactiveObject
    {
        private float _percentage;
        private string _percentageText;
        private Xamarin.Forms.Color _percentageTextColor;
        private bool _isResetButtonVisible;
        /// <summary>
        /// Subscribes to the observable supplied to the constructor; until that observable emits,
        /// ShouldAnimate reads false.
        /// </summary>
        public ObservableAsPropertyHelper<bool> _shouldAnimate;

        /// <summary>
        /// These auto-properties raise no change notification, so they must be set before the view
        /// binds to them.
        /// </summary>
        public string ImageSource { get; set; }
        public string ConsumableText { get; set; }
        public string AutomationId { get; set; }

        public float Percentage
        {
            get => _percentage;
            set => this.RaiseAndSetIfChanged(ref _percentage, value);
        }

        public string PercentageText
        {
            get => _percentageText;
            set => this.RaiseAndSetIfChanged(ref _percentageText, value);
        }

        public Xamarin.Forms.Color PercentageTextColor
        {
            get => _percentageTextColor;
            set => this.RaiseAndSetIfChanged(ref _percentageTextColor, value);
        }

        public bool IsResetButtonVisible
        {
            get => _isResetButtonVisible;
            set => this.RaiseAndSetIfChanged(ref _isResetButtonVisible, value);
        }

        public bool ShouldAnimate => _shouldAnimate.Value;

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> InformationCommand { get; set; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ResetUsageCommand { get; set; }

        public ConsumableUsageViewModel(IObservable<bool> shouldAnimate)
        {
            // The constructor must receive a non-null observable, since ToProperty subscribes to
            // it at once.
            _shouldAnimate = shouldAnimate.ToProperty(this, vm => vm.ShouldAnimate);
        }
    }

    public class RobotConsumableUsageViewModel : ConsumableUsageViewModel
    {
        private ObservableCollection<ConsumableProductEcommerce> _consumables;
        public ObservableAsPropertyHelper<bool> _hasConsumables;
        private string _typeDescription;

        public ObservableCollection<ConsumableProductEcommerce> Consumables
        {
            get => _consumables;
            set => this.RaiseAndSetIfChanged(ref _consumables, value);
        }

        public bool HasConsumables => _hasConsumables.Value;

        public string TypeLabelText { get; set; }
        public string AutomationId { get; set; }

        public string TypeDescription
        {
            get => _typeDescription;
            set => this.RaiseAndSetIfChanged(ref _typeDescription, value);
        }

        public string AdditionalItemsText { get; set; }

        public string ConsumableLabelHeaderText { get; set; }

        public RobotConsumableUsageViewModel(IObservable<bool> shouldAnimate) : base(shouldAnimate)
        {
            // WhenAnyValue watches the Consumables reference, not the collection's contents.
            // Assigning a list with 2 items makes the flag true and assigning null makes it false,
            // but adding items to the same collection later does not update it.
            _hasConsumables = this.WhenAnyValue(cls => cls.Consumables)
                .Select(s => s != null && s.Count > 0).ToProperty(this, vm => vm.HasConsumables);
        }
    }
}
