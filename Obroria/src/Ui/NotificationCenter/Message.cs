/*
 * Turns message data into a notification-centre entry. The delivery time becomes a localized
 * relative-age string once, at construction. That string is not refreshed later, so it shows the
 * age as of when the Message was built. The age comes from the largest whole unit (weeks, days,
 * hours, minutes) that is at least one, with separate singular and plural tokens.
 */
using System;
using System.Reactive;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.NotificationCenter
{
    public class Message : Notification
    {
        public ImageSource MessageImage { get; set; }
        public string MessageTitle { get; set; }
        public string Id { get; set; }
        public string MessageDescription { get; set; }
        public string MessageDelivery { get; set; }
        public DurableNotificationState NotificationState { get; set; }

        public Message(ImageSource productImage, 
                       string title, 
                       string description, 
                       string id, 
                       DateTime delivery,
                       DurableNotificationState notificationState,
                       ReactiveCommand<Unit, Unit> clickCommand = null,
                       ReactiveCommand<Unit, Unit> closeCommand = null): base(clickCommand, closeCommand)
        {
            MessageImage = productImage;
            MessageTitle = title;
            Id = id;
            MessageDescription = description;
            NotificationState = notificationState;
            // Computed once here, so a long-lived Message keeps showing the age it had when it was
            // created.
            MessageDelivery = GetDeliveryString(delivery);
        }

        private string GetDeliveryString(DateTime delivery)
        {
            // Each unit is truncated toward zero from the one before. For example, 200 minutes ago
            // gives hours 3 and days 0, so the hours branch returns the plural hours token
            // formatted with 3.
            var minutes = (int)(DateTime.Now - delivery).TotalMinutes;
            var hours = (int)(minutes / 60.0);
            var days = (int)(hours / 24.0);
            var weeks = (int)(days / 7.0);

            // Checked from largest to smallest unit, so 10 days (weeks 1) reports one week rather
            // than 10 days.
            if (weeks > 0)
                return FormatLocalizedString(weeks == 1 ? "notification_center_one_week_ago" : "notification_center_x_weeks_ago", weeks);
            if (days > 0)
                return FormatLocalizedString(days == 1 ? "notification_center_one_day_ago" : "notification_center_x_days_ago", days);
            if (hours > 0)
                return FormatLocalizedString(hours == 1 ? "notification_center_one_hour_ago" : "notification_center_x_hours_ago", hours);
            if (minutes > 0)
                return FormatLocalizedString(minutes == 1 ? "notification_center_one_minute_ago" : "notification_center_x_minutes_ago", minutes);

            // Reached when minutes is zero or negative, so anything under a minute old, or a
            // delivery time in the future, shows as just now.
            return TranslateExtension.StringProviderService.GetString("notification_center_just_now");
        }

        /// <summary>
        /// The localized string for the token is a format pattern, and the number fills its {0}
        /// placeholder.
        /// </summary>
        private string FormatLocalizedString(string token, int number)
        {
            return string.Format(TranslateExtension.StringProviderService.GetString(token), number);
        }
    }
}
