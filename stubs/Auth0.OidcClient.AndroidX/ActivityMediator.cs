// Stand-in for Auth0.OidcClient.AndroidX: the mediator through which the app's callback activity hands the browser's
// redirect back to a waiting sign-in, and the main activity tells it that the user came back without one.
namespace Auth0.OidcClient
{
    public class ActivityMediator
    {
        public const string UserCancel = "UserCancel";

        public static ActivityMediator Instance { get; } = new ActivityMediator();

        public delegate void MediatorEventHandler(string response);

        /// <summary>Raised with the redirect URL, or with UserCancel.</summary>
        public event MediatorEventHandler ActionCompleted;

        public void Send(string response) => ActionCompleted?.Invoke(response);

        public void Cancel() => ActionCompleted?.Invoke(UserCancel);
    }
}
