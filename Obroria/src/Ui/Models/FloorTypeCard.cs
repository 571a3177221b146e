/*
 * Card data for one floor type, all worked out once in the constructor: a localized title, the
 * main image, up to two icon names, and a command that dispatches ShowSelectedFloorType to the
 * store.
 */
using System.Linq;
using System.Windows.Input;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Redux.Actions;
using Obroria.Utils;
using Obroria.VeldeNex;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// The card of one floor type: its title, picture and icons; a tap opens that floor type.
    /// </summary>
    public class FloorTypeCard
    {
        public FloorTypeCard(FloorType floorType, string modelNumber, IStringProvider stringProvider, IAppStore store, IImageHelper imageHelper)
        {
            FloorType = floorType;
            ModelNumber = modelNumber;
            // The string id is the model type's GetDescription() text, then "_floor_type_", then
            // the floor type's name.
            CardTitle = stringProvider.GetString($"{floorType.ModelType.GetDescription()}_floor_type_{floorType.Name}");
            CardImageSource = floorType.ImageName;
            // A null or empty IconNames leaves both icons null. A one-item list fills only the
            // first icon, so HasTwoIcons is false.
            CardIconImageSource = floorType.IconNames?.FirstOrDefault();
            CardIconImageSource2 = floorType.IconNames?.Skip(1).FirstOrDefault();
            // The lambda captures floorType and modelNumber, so each tap dispatches a fresh action
            // for this same card.
            CardTappedCommand = new Command(() => store.Dispatch(new ShowSelectedFloorType(floorType, modelNumber)));
        }

        public FloorType FloorType { get; }

        public string ModelNumber { get; }

        public string CardTitle { get; }

        public string CardImageSource { get; }

        public string CardIconImageSource { get; }

        public string CardIconImageSource2 { get; }

        public bool HasTwoIcons => CardIconImageSource2 != null;

        public ICommand CardTappedCommand { get; }
    }
}
