/*
 * One action with no payload, marking that the debug log was uploaded.
 */
namespace Obroria.Redux.Actions.UploadDebugLogPage
{
    public class DebugLogUploaded : ReduxAction
    {
    }
}
