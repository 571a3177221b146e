/*
 * Two actions with no payload that close the user experience modal: one after feedback is
 * submitted, one after a thumbs up.
 */
namespace Obroria.Redux.Actions.UserExperiencePage
{
    public class CloseUserExperienceRequestModalFeedbackSubmitted : ReduxAction
    {
    }

    public class CloseUserExperienceRequestModalThumbsUp : ReduxAction
    {
    }
}
