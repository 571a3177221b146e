/*
 * Backs a change-password form: bound properties hold the current, new and confirmation passwords
 * and keep validity and error flags in step as each is typed. ChangePasswordCommand re-checks both
 * entries, then dispatches either an error alert or a ChangePassword action to the store passed
 * in. The startCheckingValidation field is shared between the command and the NewPassword setter,
 * so the new-password error only appears while typing after the first submit attempt. The spinner
 * observable comes straight from the same store.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.IoC;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Users;
using Obroria.Redux;
using Obroria.Utils;
using ReactiveUI;
using static Obroria.Redux.Projections;
using static Obroria.Internationalization.TranslateExtension;

namespace Obroria.Ui.Account
{
    public class ChangePasswordViewModel : ReactiveObject
    {
        private string _currentPassword;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        
        public ChangePasswordViewModel(IAppStore store)
        {
            LoadingSpinnerIsVisibleObservable = store.Observe(LoadingSpinnerVisible);
            ChangePasswordCommand = ReactiveCommand.Create(
                () =>
                {
                    // Never reset to false, so every later edit of NewPassword also shows its
                    // error immediately.
                    startCheckingValidation = true;

                    // Two unset (null) entries count as a match here.
                    var passwordMatch = NewPassword == ConfirmPassword;

                    ShowNewPasswordError = !ValidNewPassword && startCheckingValidation;
                    ShowConfirmPasswordError = !passwordMatch && startCheckingValidation;
                
                    // A mismatch alone only raises the flag and dispatches nothing. For example,
                    // with both fields empty, ValidNewPassword is still false and the entries
                    // match, so this alert is shown.
                    if (ShowNewPasswordError && !ShowConfirmPasswordError)
                    {
                        var title = TranslateExtension.StringProviderService.GetString("create_account_invalid_password_error_title");
                        var message = TranslateExtension.StringProviderService.GetString("create_account_invalid_password_error_message");
                        store.Dispatch(new ShowErrorAlert(title, message, "icon_warning_critical"));
                    }
                    else if(!ShowNewPasswordError && passwordMatch)
                    {
                        // Reached only when the new password passes validation and equals the
                        // confirmation. CurrentPassword is sent without any check in this class.
                        store.Dispatch(new ChangePassword(CurrentPassword, NewPassword));
                    }
                });
        }
        
        public string CurrentPassword
        {
            get => _currentPassword;
            set => this.RaiseAndSetIfChanged(ref _currentPassword, value);
        }

        private bool _showNewPasswordError;
        private bool _validNewPassword;
        private string _newPassword;
        private bool _showConfirmPasswordError;
        private bool _validConfirmPassword;
        private string _confirmPasswordErrorText;
        private string _confirmPassword;
        private bool startCheckingValidation;

        public bool ShowNewPasswordError
        {
            get => _showNewPasswordError;
            set => this.RaiseAndSetIfChanged(ref _showNewPasswordError, value);
        }        

        public bool ValidNewPassword
        {
            get => _validNewPassword;
            set => this.RaiseAndSetIfChanged(ref _validNewPassword, value);
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                // The flags are computed before the backing field changes, so the mismatch test
                // compares value rather than NewPassword, which still holds the old text.
                ValidNewPassword = ValidationUtils.IsValidPassword(value);

                ShowNewPasswordError = !ValidNewPassword && startCheckingValidation;
                // A null ConfirmPassword means nothing has been typed there yet, so no mismatch is
                // shown. With new "abc" and confirm "abd" this yields true.
                ShowConfirmPasswordError = ConfirmPassword != null && value != ConfirmPassword;

                this.RaiseAndSetIfChanged(ref _newPassword, value);
            }
        }        

        public bool ShowConfirmPasswordError
        {
            get => _showConfirmPasswordError;
            set => this.RaiseAndSetIfChanged(ref _showConfirmPasswordError, value);
        }

        public bool ValidConfirmPassword
        {
            get => _validConfirmPassword;
            set => this.RaiseAndSetIfChanged(ref _validConfirmPassword, value);
        }

        public string ConfirmPasswordErrorText
        {
            get => _confirmPasswordErrorText;
            set => this.RaiseAndSetIfChanged(ref _confirmPasswordErrorText, value);
        }

        public string ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                // Unlike the new-password error, this one shows at once without waiting for
                // startCheckingValidation.
                ValidConfirmPassword = value == NewPassword;
                ShowConfirmPasswordError = !ValidConfirmPassword;

                this.RaiseAndSetIfChanged(ref _confirmPassword, value);
            }
        }

        /// <summary>
        /// Assigned once in the constructor; as a field, it raises no change notification.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ChangePasswordCommand;
    }
}
