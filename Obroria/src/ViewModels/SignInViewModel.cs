/*
 * Backs the email-and-password sign-in page: the Email and Password setters keep ValidEmail and
 * ValidPassword current. SignInCommand shows validation errors and calls the login service only
 * when both are valid. The spinner here is a local property rather than a store projection, and
 * ForgotPasswordCommand only dispatches a ForgotPassword action.
 */
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Users;
using Obroria.RobotCore;
using Obroria.RobotCore.Auth;
using Obroria.Utils;
using ReactiveUI;
using Obroria.ViewModels;

namespace Obroria.ViewModels
{
    public class SignInViewModel : ReactiveObject
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ILoginService _loginService;

        public ReactiveCommand<Unit, Unit> SignInCommand;

        private bool _isLoadingSpinnerVisible;

        public bool IsLoadingSpinnerVisible
        {
            get => _isLoadingSpinnerVisible;
            set => this.RaiseAndSetIfChanged(ref _isLoadingSpinnerVisible, value);
        }

        /// <summary>
        /// Set on the first SignInCommand run and never cleared; until then the Email setter keeps
        /// ShowEmailError false.
        /// </summary>
        bool startCheckingValidation = false;

        public SignInViewModel(IAppStore store, IAnalyticsService analyticsService, ILoginService loginService)
        {
            _analyticsService = analyticsService;
            _loginService = loginService;

            SignInCommand = ReactiveCommand.CreateFromTask(async () =>
            {               
                // Set before the try so the finally block always clears it, including when
                // validation fails or ObroriaLogin throws; a thrown exception then surfaces
                // through the command's ThrownExceptions.
                IsLoadingSpinnerVisible = true;
                try
                {

                    startCheckingValidation = true;
                    // With the flag just set, each error flag becomes the negation of its validity
                    // flag.
                    ShowEmailError = ValidEmail ? false : startCheckingValidation ? true : false;
                    ShowPasswordError = ValidPassword ? false : startCheckingValidation ? true : false;

                    if (ValidEmail && ValidPassword)
                    {
                        await _loginService.ObroriaLogin(Email, Password);

                        // Tracked only after the awaited login completes without throwing.
                        _analyticsService.TrackEvent(AnalyticsConstants.StartUp.SignInPage, AnalyticsConstants.StartUp.SignInPageSuccessfulObroriaSignIn);
                    }

                }
                finally
                {
                IsLoadingSpinnerVisible = false;
                }
            });

            ForgotPasswordCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new ForgotPassword());
            });
        }

        public ReactiveCommand<Unit, Unit> ForgotPasswordCommand;

        private bool _showEmailError;
        private bool _validEmail;
        private string _email;

        private bool _showPasswordError;
        private bool _validPassword;
        private string _password;

        public bool ShowEmailError
        {
            get => _showEmailError;
            set => this.RaiseAndSetIfChanged(ref _showEmailError, value);
        }

        public bool ValidEmail
        {
            get => _validEmail;
            set => this.RaiseAndSetIfChanged(ref _validEmail, value);
        }

        public string Email
        {
            get => _email;
            set
            {
                // ValidationUtils decides validity; the error only shows once a sign-in attempt
                // has set startCheckingValidation.
                ValidEmail = ValidationUtils.IsValidEmail(value);
                ShowEmailError = ValidEmail ? false : startCheckingValidation ? true : false;
                this.RaiseAndSetIfChanged(ref _email, value);
            }
        }

        public bool ShowPasswordError
        {
            get => _showPasswordError;
            set => this.RaiseAndSetIfChanged(ref _showPasswordError, value);
        }

        public bool ValidPassword
        {
            get => _validPassword;
            set => this.RaiseAndSetIfChanged(ref _validPassword, value);
        }

        public string Password
        {
            get => _password;
            set
            {
                // A password is valid when non-null and non-empty. Unlike Email, this setter
                // leaves ShowPasswordError unchanged, so that flag only moves when SignInCommand
                // runs.
                ValidPassword = !string.IsNullOrEmpty(value);
                this.RaiseAndSetIfChanged(ref _password, value);
            }
        }
    }
}
