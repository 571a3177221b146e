/*
 * QR scan page actions with no payload: opening and closing the camera permission modal,
 * contacting consumer care, continuing to manual entry, and a robot that is already set up.
 */
namespace Obroria.Redux.Actions.ScanQRCodePage
{
    public class CameraPermissionModal : ReduxAction
    {
    }

    public class CameraPermissionModalClose : ReduxAction
    {
    }

    public class ContactConsumerCare : ReduxAction
    {
    }

    public class ContinueToManualEntryCommand : ReduxAction
    {
    }

    public class RobotAlreadySetUp : ReduxAction
    {
    }
}
