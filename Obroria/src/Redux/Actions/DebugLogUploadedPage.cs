/*
 * Action with no data for closing the modal shown after a debug log upload.
 */
namespace Obroria.Redux.Actions.DebugLogUploadedPage
{
    public class CloseModalSelected : ReduxAction
    {
    }
}
