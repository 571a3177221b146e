/*
 * Shows the UserExperiencePopupContent passed to the constructor. The constructor loads the
 * compiled XAML first and then sets PopupContent, which is inherited from ObroriaPopup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2
{
    [ContentProperty(nameof(UserExperiencePopupContent))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserExperiencePopup : Obroria.Controls.ObroriaPopup
    {
        public UserExperiencePopup(UserExperiencePopupContent infoContent)
        {
            InitializeComponent();

            PopupContent = infoContent;
        }
    }
}
