using System.Threading.Tasks;

namespace Obroria.Ui.Modals
{
    public interface IModalPresenter
    {
        /// <summary>
        /// Shows the modal and completes, once it has closed, with the chosen button's index
        /// (null for the close X), as passed through the options' WillCompleteHandler.
        /// </summary>
        Task<int?> PresentMultiOptionModal(ModalOptions options);
    }
}
