/*
 * Lists pairing wizard screens; with no converter they serialize as integers 0 to 9, so reordering
 * them changes any stored values.
 */
using Obroria.Ui.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public enum PairingWizardScreen
    {
        ProductSelection,
        Intro,
        FirmwareUpdateNeeded,
        ConnectingToDurable,
        ConnectionToDurableSuccess,
        ConnectionToDurableFailure,
        ConnectToHomeWifi,
        FinalizingSetup,
        FinalizingComplete,
        NamingDurable
    }
}
