/*
 * Turns alert data from the app store into bindable properties and offers a command that opens the
 * alert's video link. Each alert emitted by the store overwrites all five properties.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Alerts
{
	public class ErrorAlertViewModel : ReactiveObject
	{
		private readonly IAppStore _store;
		private readonly IXamarinFormsDevice _xamarinFormsDevice;

		private ImageSource _alertIcon;
		private string _alertTitle;
		private string _alertDescription;
		private bool _alertHasVideo;
		private string _alertVideoUrl;

		public ReactiveCommand<Unit, Unit> WatchVideoCommand;

		public ImageSource AlertIcon { get => _alertIcon; set => this.RaiseAndSetIfChanged(ref _alertIcon, value); }

		public string AlertTitle { get => _alertTitle; set => this.RaiseAndSetIfChanged(ref _alertTitle, value); }

		public string AlertDescription { get => _alertDescription; set => this.RaiseAndSetIfChanged(ref _alertDescription, value); }

		public bool AlertHasVideo { get => _alertHasVideo; set => this.RaiseAndSetIfChanged(ref _alertHasVideo, value); }

		public string AlertVideoUrl { get => _alertVideoUrl; set => this.RaiseAndSetIfChanged(ref _alertVideoUrl, value); }

		public IObservable<ErrorAlertData> ErrorAlertObservable { get; }

		public ErrorAlertViewModel(IAppStore store, IXamarinFormsDevice xamarinFormsDevice)
		{
			_store = store;
			_xamarinFormsDevice = xamarinFormsDevice;
			// The Do only runs while something subscribes to ErrorAlertObservable, which
			// ErrorAlertContent does on activation. A store that is never observed leaves the
			// properties at their defaults.
			ErrorAlertObservable = store.Observe(Projections.AlertData)
				.Do(data =>
				{
                    // The Icon string is treated as a file path or name, not a URL or resource id.
                    AlertIcon = ImageSource.FromFile(data.Icon);
					AlertTitle = data.Title;
					AlertDescription = data.Description;
					AlertHasVideo = data.HasVideo;
					AlertVideoUrl = data.VideoUrl;
				});

			// Reads AlertVideoUrl when the command runs, so it opens the link of the most recently
			// received alert.
			WatchVideoCommand = ReactiveCommand.CreateFromTask(async () =>
			{
				await _xamarinFormsDevice.LaunchBrowser(AlertVideoUrl);
			});

		}
	}
}
