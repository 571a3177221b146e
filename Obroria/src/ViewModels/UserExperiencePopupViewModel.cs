/*
 * Runs a two-step feedback popup. The user first picks thumbs up or thumbs down, and thumbs down
 * switches to a critical feedback view where text can be submitted. Thumbs up and a submission
 * both close the popup through store actions, and a submission also uploads a debug log and saves
 * the feedback with the returned link. Analytics events record the thumbs-down choice and each
 * successful submission.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.UserExperiencePage;
using Obroria.RobotCore;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.Redux;
using static Obroria.Redux.Projections;
using System.Reactive.Linq;
using Obroria.Utils;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Models;

namespace Obroria.ViewModels
{
    public class UserExperiencePopupViewModel : ReactiveObject
    {
        /// <summary>
        /// The request view shows first, and the critical feedback view stays hidden until thumbs
        /// down is chosen.
        /// </summary>
        bool _isFeedbackRequestViewVisible = true;
        bool _isCriticalFeedbackViewVisible = false;
        ImageSource _thumbsDownImageSource;
        ImageSource _thumbsUpImageSource;
        string _userFeedback;
        /// <summary>
        /// The border starts translucent white and only becomes red after an empty submission.
        /// </summary>
        Color _userFeedbackColor = ObroriaColor.TranslucentWhite;

        public ReactiveCommand<Unit, Unit> ThumbsUpCommand;
        public ReactiveCommand<Unit, Unit> ThumbsDownCommand;
        public ReactiveCommand<Unit, Unit> SubmitCriticalFeedbackCommand;

        public ImageSource ThumbsDownImageSource
        {
            get => _thumbsDownImageSource;
            set => this.RaiseAndSetIfChanged(ref _thumbsDownImageSource, value);
        }

        public ImageSource ThumbsUpImageSource
        {
            get => _thumbsUpImageSource;
            set => this.RaiseAndSetIfChanged(ref _thumbsUpImageSource, value);
        }

        public bool IsFeedbackRequestViewVisible
        {
            get => _isFeedbackRequestViewVisible;
            set => this.RaiseAndSetIfChanged(ref _isFeedbackRequestViewVisible, value);
        }

        public bool IsCriticalFeedbackViewVisible
        {
            get => _isCriticalFeedbackViewVisible;
            set => this.RaiseAndSetIfChanged(ref _isCriticalFeedbackViewVisible, value);
        }

        public string UserFeedback
        {
            get => _userFeedback;
            set => this.RaiseAndSetIfChanged(ref _userFeedback, value);
        }

        public Color UserFeedbackBorderColor
        {
            get => _userFeedbackColor;
            set => this.RaiseAndSetIfChanged(ref _userFeedbackColor, value);
        }

        public IObservable<bool> LoadingSpinnerObservable { get; }

        readonly IAppStore _store;
        readonly IAnalyticsService _analyticsService;
        readonly IUserService _userService;
        readonly IDebugLogUploader _debugLogUploader;

        public UserExperiencePopupViewModel(IAppStore store, IAnalyticsService analyticsService, IDebugLogUploader debugLogUploader, IUserService userService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _userService = userService;
            _debugLogUploader = debugLogUploader;

            // Both thumbs start with their inactive images; each command swaps only its own image
            // to active.
            ThumbsDownImageSource = ImageSource.FromFile("user_experience_thumbs_down_inactive");
            ThumbsUpImageSource = ImageSource.FromFile("user_experience_thumbs_up_inactive");

            ThumbsDownCommand = ReactiveCommand.Create(() =>
            {
                ThumbsDownImageSource = ImageSource.FromFile("user_experience_thumbs_down_active");
                IsFeedbackRequestViewVisible = false;
                // Derived from the value just set, so this always becomes true.
                IsCriticalFeedbackViewVisible = !IsFeedbackRequestViewVisible;

                _analyticsService.TrackEvent(AnalyticsConstants.UserExperience.UserExperiencePopup, AnalyticsConstants.UserExperience.ThumbsDownClicked);
            });

            ThumbsUpCommand = ReactiveCommand.Create(() =>
            {
                ThumbsUpImageSource = ImageSource.FromFile("user_experience_thumbs_up_active");
                // Thumbs up only swaps the image and dispatches the close action; it tracks no
                // analytics event here.
                _store.Dispatch(new CloseUserExperienceRequestModalThumbsUp());
            });

            // Runs asynchronously, so the loading actions bracket the debug log upload.
            SubmitCriticalFeedbackCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Empty or null feedback dispatches nothing and only marks the border red, leaving
                // the popup open.
                if (!string.IsNullOrEmpty(UserFeedback))
                {
                    _store.Dispatch(new LoadingStarted());
                    DebugLogResult logResult = await _debugLogUploader.UploadDebugLog();
                    // Feedback is saved and tracked only when the upload succeeds with a non-empty
                    // link. Otherwise the feedback is dropped, but loading still completes and the
                    // popup still closes.
                    if (logResult.IsSuccess && !string.IsNullOrEmpty(logResult.S3Link))
                    {
                        await _userService.SaveUserFeedback(UserFeedback, logResult?.S3Link);

                        _analyticsService.TrackEvent(AnalyticsConstants.UserExperience.UserExperiencePopup, AnalyticsConstants.UserExperience.ThumbsDownFeedbackSubmitted);
                    }
                    _store.Dispatch(new LoadingComplete());
                    _store.Dispatch(new CloseUserExperienceRequestModalFeedbackSubmitted());
                }
                else
                {
                    UserFeedbackBorderColor = ObroriaColor.Red;
                }
            });

            // Every spinner visibility value, true or false, hides the critical feedback view, and
            // this happens only while something subscribes.
            LoadingSpinnerObservable = store.Observe(Projections.LoadingSpinnerVisible).Do(isVisible =>
            {
                IsCriticalFeedbackViewVisible = false;
            });
        }
    }
}
