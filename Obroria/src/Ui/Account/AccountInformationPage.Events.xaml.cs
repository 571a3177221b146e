/*
 * Code-behind for the account information page that scrolls to the field matching each form error
 * raised by the view model, and lets a tap on the birthday label open the date picker. Handlers
 * are attached in OnAppearing and detached in OnDisappearing. On iOS only, scroll events are
 * watched so that a height change that leaves the view at the top scrolls it back to the last
 * nonzero offset.
 */
using System;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    public partial class AccountInformationPage : ReactiveObroriaContentPage<AccountInformationViewModel>
    {
        /// <summary>
        /// Height recorded after the last restore; a different current height is what makes a new
        /// restore possible.
        /// </summary>
        double _lastScrollViewHeight;
        double _lastScrollPosY;

        private void HandleFormErrorEvent(AccountInformationViewModel.FormError error)
        {
            VisualElement errorControl = null;
            // Error kinds not matched here leave errorControl null, so no scroll happens.
            switch (error)
            {
                case AccountInformationViewModel.FormError.AccountInfoError:
                    errorControl = FirstNameEntry;
                    break;
                case AccountInformationViewModel.FormError.AddressError:
                    errorControl = Address1Entry;
                    break;
                case AccountInformationViewModel.FormError.CityError:
                    errorControl = CityEntry;
                    break;
                case AccountInformationViewModel.FormError.CountryError:
                    errorControl = CountryPicker;
                    break;
                case AccountInformationViewModel.FormError.PostalError:
                    errorControl = PostalCodeEntry;
                    break;
                case AccountInformationViewModel.FormError.PhoneError:
                    errorControl = PhoneNumberEntry;
                    break;
            }

            if (errorControl != null)
            {
                // Not awaited, so the handler returns before the animated scroll ends.
                PageScrollView.ScrollToAsync(errorControl, ScrollToPosition.Center, true);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                PageScrollView.Scrolled += Scroller_Scrolled;
            }

            // Paired with the removal in OnDisappearing, so each appearance leaves exactly one
            // subscription.
            ViewModel.FormErrorEvent += HandleFormErrorEvent;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                PageScrollView.Scrolled -= Scroller_Scrolled;
            }

            ViewModel.FormErrorEvent -= HandleFormErrorEvent;
        }

        private void Scroller_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Example: height changes from 800 to 500 while ScrollY reads 0, so the view is moved
            // back to the saved offset.
            if (!_lastScrollViewHeight.Equals(PageScrollView.Height) && 
                    Math.Abs(PageScrollView.ScrollY) < 0.01)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PageScrollView.ScrollToAsync(0, _lastScrollPosY, false);
                    // Recorded only after the restore, so later events at this height do not
                    // restore again.
                    _lastScrollViewHeight = PageScrollView.Height;
                });
            }

            // Zero offsets are not saved, so the reset to the top does not overwrite the restore
            // target.
            if (!PageScrollView.ScrollY.Equals(0))
            {
                _lastScrollPosY = PageScrollView.ScrollY;
            }
        }

        private void BirthdayLabel_Tapped(object sender, EventArgs e)
        {
            BirthdayDatePicker.Focus();
        }
    }
}
