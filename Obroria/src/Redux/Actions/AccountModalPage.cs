/*
 * Actions raised from the account modal page. Two of them carry the social sign-in provider chosen
 * by the user.
 */
namespace Obroria.Redux.Actions.AccountModalPage
{
    public class CloseModalSelected : ReduxAction
    {
    }

    public class ObroriaCreateAccountSelected : ReduxAction
    {
    }

    public class SocialLoginRequested : ReduxAction
    {
        /// <summary>
        /// acceptedTermsId is optional and stays null when it is not passed.
        /// </summary>
        public SocialLoginRequested(Obroria.VeldeNex.SocialAuthProvider socialAuthProvider, string acceptedTermsId = null)
        {
            SocialAuthProvider = socialAuthProvider;
            AcceptedTermsId = acceptedTermsId;
        }

        public Obroria.VeldeNex.SocialAuthProvider SocialAuthProvider { get; }

        public string AcceptedTermsId { get; }
    }

    public class SocialSignupSelected : ReduxAction
    {
        public SocialSignupSelected(Obroria.VeldeNex.SocialAuthProvider socialAuthProvider)
        {
            SocialAuthProvider = socialAuthProvider;
        }

        public Obroria.VeldeNex.SocialAuthProvider SocialAuthProvider { get; }
    }
}
