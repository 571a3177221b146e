using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingHistoryView : ObroriaContentView<MappingHistoryViewModel>, IProductControllerPage
    {
        private readonly MappingHistoryViewModel _instance;

        public MappingHistoryView()
        {
            InitializeComponent();
            var app = (App)Application.Current;
            ViewModel = app.GetRegisteredInstance<MappingHistoryViewModel>();
            _instance = ViewModel;

            // The page joins the product controller like the other history pages, whose
            // disposable carries its bindings.
            var controller = app.GetRegisteredInstance<IProductController>();
            controller.RegisterPage(this);
            BindData(controller.Disposable);
        }
    }
}
