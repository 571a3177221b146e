/// <summary>
/// Update status: already up to date, update in progress, or update available.
/// </summary>
public enum UpdateStatusType
{
    UpToDate,
    InProgress,
    Available
}
