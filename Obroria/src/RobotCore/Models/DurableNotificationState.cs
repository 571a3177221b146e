namespace Obroria.RobotCore.Models
{
    /// <summary>
    /// No JSON converter here, so Newtonsoft writes these as numbers; New is 0. Reordering members
    /// changes their numbers.
    /// </summary>
    public enum DurableNotificationState
    {
        /// <summary>
        /// Notification is new and the user has not read it.
        /// </summary>
        New,
        
        /// <summary>
        /// Notification has been read by the user.
        /// </summary>
        Read,
        
        /// <summary>
        /// Notification has been deleted by the user.
        /// </summary>
        Deleted,
        
        /// <summary>
        /// Notification payload could not be parsed.
        /// </summary>
        ErrorParsing,
    }
}
