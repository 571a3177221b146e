/*
 * Drives the app's store with single actions and checks the state fields each action leaves
 * behind. Each test builds its own store, so no state carries from one test to another. Actions
 * are dispatched in order, and store.State is read only after the dispatches that matter.
 */
using Obroria.Redux;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.HomeWifiConnection;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.VeldeNex;
using Xunit;

namespace Obroria.Tests
{
    /// <summary>The app's store (as RobotCoreAppBootstrapper builds it) reduced by the app's reducer.</summary>
    public class ReducerTests
    {
        /// <summary>
        /// Every call starts from State.Initial, so a test sees only the effect of its own
        /// dispatches.
        /// </summary>
        static AppStore NewStore() => new AppStore(State.Initial, Reducer.Reduce);

        [Fact]
        public void PairingWizardStepsMoveThePositionAndStartResetsIt()
        {
            var store = NewStore();
            // From the initial state, two Next and one Previous must leave the position at 1.
            // Start must then bring it back to 0.
            store.Dispatch(new Next());
            store.Dispatch(new Next());
            store.Dispatch(new Previous());
            Assert.Equal(1, store.State.ProvisioningPosition);
            store.Dispatch(new Start());
            Assert.Equal(0, store.State.ProvisioningPosition);
        }

        [Fact]
        public void SpinnerFollowsLoadingStartedAndComplete()
        {
            var store = NewStore();
            store.Dispatch(new LoadingStarted());
            Assert.True(store.State.LoadingSpinnerVisible);
            store.Dispatch(new LoadingComplete());
            Assert.False(store.State.LoadingSpinnerVisible);
        }

        [Fact]
        public void SendingTheTokenClearsItButKeepsTheThing()
        {
            var store = NewStore();
            // The completion carries a token, a thing name and a number, and only the first two
            // are checked.
            store.Dispatch(new PairingGetTokenComplete("tok", "thing-1", 42));
            Assert.Equal("tok", store.State.TokenForRobot);
            // Sending the token empties TokenForRobot to string.Empty rather than null.
            // ThingNameForRobot is kept as it was.
            store.Dispatch(new PairingSendTokenComplete());
            Assert.Equal(string.Empty, store.State.TokenForRobot);
            Assert.Equal("thing-1", store.State.ThingNameForRobot);
        }

        [Fact]
        public void PasswordEnteredReplacesTheWifiChoice()
        {
            var store = NewStore();
            // The arguments are SSID, password, a security string and the channel, in that order,
            // and the security string is not asserted.
            store.Dispatch(new PasswordEntered("home", "pw", "WPA2", 6));
            Assert.Equal("home", store.State.SelectedWifiSsid);
            Assert.Equal("pw", store.State.SelectedWifiPassword);
            Assert.Equal(6, store.State.SelectedWifiChannel);
        }

    }
}
