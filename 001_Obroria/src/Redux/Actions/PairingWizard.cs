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
}
