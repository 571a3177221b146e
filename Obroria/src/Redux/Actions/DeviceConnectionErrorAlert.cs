/*
 * Actions with no data that pick how to enter the product's QR code after a connection error.
 */
namespace Obroria.Redux.Actions.DeviceConnectionErrorAlert
{
    public class NavigateToEnterQRCodeManuallyPage : ReduxAction
    {
    }

    public class NavigateToQRCodeScanningPage : ReduxAction
    {
    }
}
