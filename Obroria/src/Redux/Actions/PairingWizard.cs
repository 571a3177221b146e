namespace Obroria.Redux.Actions.PairingWizard
{
    public class Next : ReduxAction
    {
    }

    public class Previous : ReduxAction
    {
    }

    public class Start : ReduxAction
    {
    }

    /// <summary>
    /// The carousel was left past its first or last screen.
    /// </summary>
    public class ExitPairing : ReduxAction
    {
    }
}
