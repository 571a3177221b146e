/*
 * Backs the forgot-password form: the Email setter revalidates on every change.
 * SendPasswordResetCommand dispatches a reset request for a valid address, or a LoadingComplete
 * action otherwise. Errors stay hidden while typing until the first send attempt sets
 * startCheckingValidation, and after that every edit refreshes ShowEmailError.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Internationalization;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Users;
using Obroria.Utils;
using ReactiveUI;
using Obroria.ViewModels;

namespace Obroria.ViewModels
{
    public class ForgotPasswordViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> SendPasswordResetCommand;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        /// <summary>
        /// Stays false until the first send attempt and is never reset, so email errors only appear
        /// after the user has tried once.
        /// </summary>
        bool startCheckingValidation = false;
        private bool _showEmailError;
        private bool _validEmail;
        private string _email;

        public ForgotPasswordViewModel(IAppStore store)
        {
            LoadingSpinnerIsVisibleObservable = store.Observe<bool>(Projections.LoadingSpinnerVisible);

            SendPasswordResetCommand = ReactiveCommand.Create(() =>
            {
                startCheckingValidation = true;
                // Equivalent to !ValidEmail here, since the flag was just set.
                ShowEmailError = ValidEmail ? false : startCheckingValidation ? true : false;

                if (ValidEmail)
                {
                    store.Dispatch(new SendPasswordResetLink(Email));
                }
                else
                {
                    store.Dispatch(new LoadingComplete());
                }
            });
        }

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
                // Validity and error are updated before the new value is stored, so listeners of
                // Email already see them current.
                ValidEmail = ValidationUtils.IsValidEmail(value);
                ShowEmailError = ValidEmail ? false : startCheckingValidation ? true : false;
                this.RaiseAndSetIfChanged(ref _email, value);
            }
        }
    }
}
