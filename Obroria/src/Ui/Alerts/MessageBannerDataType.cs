namespace Obroria.Ui.Alerts
{
    /// <summary>
    /// What a message banner tells the user, which decides its look and whether it can be dismissed.
    /// </summary>
    public enum MessageBannerDataType
    {
        None,
        Error,
        ActiveError,
        DismissableWarning,
        NonDismissableWarning,
        ChangesSaved,
        CannotSaveChanges
    }
}
