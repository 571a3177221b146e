/*
 * Terms actions. ShowEulaPage shows the EULA page with a title token and the EULA text.
 * TermsAgreeSelected agrees to terms for a country, an accepted terms id and a kind of login.
 */
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Redux.Actions.TermsAndConditions
{
    public class ShowEulaPage : ReduxAction
    {
        public ShowEulaPage(string titleToken, string eulaText)
        {
            TitleToken = titleToken;
            EulaText = eulaText;
        }

        public string TitleToken { get; }

        public string EulaText { get; }
    }

    public class TermsAgreeSelected : ReduxAction
    {
        /// <summary>
        /// The provider is nullable and is stored independently of IsSocialLogin. The constructor
        /// does not tie the two together, so a receiver has to read both.
        /// </summary>
        public TermsAgreeSelected(Country selectedCountry, string acceptedTermsId, bool isSocialLogin, Obroria.VeldeNex.SocialAuthProvider? socialAuthProvider)
        {
            SelectedCountry = selectedCountry;
            AcceptedTermsId = acceptedTermsId;
            IsSocialLogin = isSocialLogin;
            SocialAuthProvider = socialAuthProvider;
        }

        public Country SelectedCountry { get; }

        public string AcceptedTermsId { get; }

        public bool IsSocialLogin { get; }

        public Obroria.VeldeNex.SocialAuthProvider? SocialAuthProvider { get; }
    }
}
