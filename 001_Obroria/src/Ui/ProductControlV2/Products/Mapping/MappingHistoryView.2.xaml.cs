using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingHistoryView : ObroriaContentView<MappingHistoryViewModel>, IProductControllerPage
    {
        public MappingHistoryView()
        {
            InitializeComponent();
        }
    }
}
