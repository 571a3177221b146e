namespace Obroria.Ui
{
    /// <summary>
    /// A screen of the pairing wizard, matched to the wizard's pages by PageKey.
    /// </summary>
    public interface IDurableWizardView
    {
        string PageKey { get; }
    }
}
