/*
 * Actions with no data for the user's answer on the firmware update prompt.
 */
namespace Obroria.Redux.Actions.FirmwareUpdateNeededPage
{
    public class FirmwareUpdateCanceled : ReduxAction
    {
    }

    public class FirmwareUpdateSelected : ReduxAction
    {
    }
}
