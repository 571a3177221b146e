/*
 * Builds the list of floor type cards for one product model. After activation, each ModelNumber
 * value resolves a model type, falling back to CrossWave3 when the number maps to no product type.
 * FloorTypeCardList is then replaced with a card for each known floor type of that model, and
 * Initialize sets the number that starts this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Products;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.ViewModels {
    public class FloorTypesViewModel : ReactiveObject, IActivatableViewModel, IContainerInitializable<string> {
        readonly IAppStore _store;
        readonly IStringProvider _stringProvider;
        readonly IProductService _productService;
        string _modelNumber;
        List<FloorTypeCard> _floorTypeCardList;

        /// <summary>
        /// The interface member returns the public field, so both routes to Activator reach one
        /// object.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => Activator;
        public readonly ViewModelActivator Activator = new ViewModelActivator();

        public List<FloorTypeCard> FloorTypeCardList {
            get => _floorTypeCardList;
            set => this.RaiseAndSetIfChanged(ref _floorTypeCardList, value);
        }

        public string ModelNumber {
            get => _modelNumber;
            set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
        }

        public FloorTypesViewModel(IAppStore store, IStringProvider stringProvider, IProductService productService, IImageHelper imageHelper) {
            this._store = store;
            this._stringProvider = stringProvider;
            this._productService = productService;

            this.WhenActivated(disposable => {
                // WhenAnyValue also emits the current value on subscription, so the list is
                // rebuilt on each activation, not only on changes.
                this.WhenAnyValue(vm => vm.ModelNumber)
                    .Do(modelNumber => {
                        var modelType = productService.GetProductType(modelNumber)?.ModelType ?? ModelType.CrossWave3;
                        // A new list is assigned each time, so the property raises a change
                        // instead of mutating the old list.
                        FloorTypeCardList = FloorType.KnownFloorTypes
                            .Where(ft => ft.ModelType == modelType)
                            .Select((floorType) => new FloorTypeCard(floorType, modelNumber, this._stringProvider, this._store, imageHelper))
                            .ToList();
                    })
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }

        public void Initialize(string modelNumber) {
            ModelNumber = modelNumber;
        }
    }
}
