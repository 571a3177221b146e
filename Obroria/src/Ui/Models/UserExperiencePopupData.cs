using System;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// When the user first paired a product and when the experience popup last showed.
    /// </summary>
    public class UserExperiencePopupData
    {
        public DateTimeOffset? EarliestDevicePairDate { get; set; }

        public DateTimeOffset? PopupLastAppearedDate { get; set; }
    }
}
