/*
 * Records whether the details page was reached from manual code entry.
 */
namespace Obroria.Redux.Actions.FindProductDetailsPage
{
    public class OkFoundItSelected : ReduxAction
    {
        public OkFoundItSelected(bool isInitializedFromManualEntry)
        {
            IsInitializedFromManualEntry = isInitializedFromManualEntry;
        }

        public bool IsInitializedFromManualEntry { get; }
    }
}
