namespace Obroria.Ui
{
    /// <summary>
    /// Marks the pages that use ReactiveUI activation (WhenActivated) rather than AutoDispose.
    /// </summary>
    public interface IReactiveObroriaContentPage
    {
    }
}
