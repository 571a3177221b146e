namespace Obroria.Ui.Modals
{
    /// <summary>
    /// Keys of modals that are named by type rather than by a literal.
    /// </summary>
    public enum ModalKeys
    {
        UnrecognizedShadowError
    }
}
