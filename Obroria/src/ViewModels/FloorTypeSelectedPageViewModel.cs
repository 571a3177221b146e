/*
 * Backs a page for one floor type of one product model. Initialize sets the floor type name and
 * model number, and once the page is activated those values feed a chain of derived properties.
 * The FloorType is resolved from them, and from it come the floor type card, the localized
 * description and the numbered how-to cards. The card pipeline also starts a product-details
 * lookup that fills ConsumableProductEcommerceList with consumables tagged for the floor type. The
 * derived-property helpers are assigned only on activation, so they are unset before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Products;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.ViewModels {
    /// <summary>
    /// Represents the selected FloorType page. Contains a list of HowToCards that lists how to use the floor system.
    /// </summary>
    public class FloorTypeSelectedPageViewModel : ReactiveObject, IActivatableViewModel {
        readonly IStringProvider _stringProvider;
        string _floorTypeName;
        string _modelNumber;
        ObservableAsPropertyHelper<List<HowToCard>> _howToCardsCoverFlowSource;
        ObservableAsPropertyHelper<FloorType> _floorType;
        ObservableAsPropertyHelper<string> _description;
        ObservableAsPropertyHelper<FloorTypeCard> _floorTypeCard;
        List<ConsumableProductEcommerce> _consumableProductEcommerce;

        /// <summary>
        /// Keys into a product's Consumables dictionary; the lists are gathered in formula,
        /// brushroll, filter order.
        /// </summary>
        public const string ConsumableFormulaTypeName = "formula";
        public const string ConsumableBrushrollTypeName = "brushroll";
        public const string ConsumableFilterTypeName = "filter";

        public string FloorTypeName {
            get => _floorTypeName;
            set => this.RaiseAndSetIfChanged(ref _floorTypeName, value);
        }

        public string ModelNumber {
            get => _modelNumber;
            set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
        }

        public List<HowToCard> HowToCardsCoverFlowSource => _howToCardsCoverFlowSource.Value;

        public FloorType FloorType => _floorType.Value;

        public string Description => _description.Value;

        public FloorTypeCard FloorTypeCard => _floorTypeCard.Value;

        public List<ConsumableProductEcommerce> ConsumableProductEcommerceList {
            get => _consumableProductEcommerce;
            set => this.RaiseAndSetIfChanged(ref _consumableProductEcommerce, value);
        }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public FloorTypeSelectedPageViewModel(IStringProvider stringProvider, IAppStore store, IProductService productDetailsRepository, IImageHelper imageHelper) {
            _stringProvider = stringProvider;

            this.WhenActivated(disposable => {
                _floorType = this.WhenAnyValue(vm => vm.FloorTypeName, vm => vm.ModelNumber)
                    .Compact()
                    .Select(tuple => {
                        // Falls back to CrossWave3 when the model number resolves to no product
                        // type, so an unknown model still yields a floor type.
                        var modelType = (productDetailsRepository.GetProductType(tuple.Item2)?.ModelType ??
                            Obroria.RobotCore.Content.Models.ModelType.CrossWave3);
                        return FloorType.GetFloorType(tuple.Item1, modelType);
                    })
                    .ToProperty(this, vm => vm.FloorType)
                    .DisposeWith(disposable);

                _floorTypeCard = this.WhenAnyValue(vm => vm.FloorType, vm => vm.ModelNumber)
                    .Where(tuple => tuple.Item1 != null && tuple.Item2 != null)
                    .Do(async tuple => {
                        FloorType floorType = tuple.Item1;
                        string modelNumber = tuple.Item2;
                        var productDetailsDictionary = await productDetailsRepository.GetProductDetails();
                        // A null or empty dictionary, or no non-null entry for the model, leaves
                        // ConsumableProductEcommerceList unchanged.
                        if (productDetailsDictionary != null && productDetailsDictionary.Any() && productDetailsDictionary.TryGetValue(modelNumber, out var productDetails) && productDetails != null) {
                            try {
                                var consumables = new List<Consumable>();
                                consumables.AddRange(productDetails.Consumables?.GetValueOrDefault(ConsumableFormulaTypeName) ?? Enumerable.Empty<Consumable>());
                                consumables.AddRange(productDetails.Consumables?.GetValueOrDefault(ConsumableBrushrollTypeName) ?? Enumerable.Empty<Consumable>());
                                consumables.AddRange(productDetails.Consumables?.GetValueOrDefault(ConsumableFilterTypeName) ?? Enumerable.Empty<Consumable>());
                                // Keeps a consumable only when its product has a tag whose
                                // lowercased name equals the floor type name exactly. It then
                                // takes each kept item's CosumableProductEcommerce for the list.
                                ConsumableProductEcommerceList = consumables.Compact().Where(item => item.Product?.Tags?.Compact()?.Any(tag => !String.IsNullOrEmpty(tag?.TagName) && tag.TagName.ToLowerInvariant().Equals(floorType.Name)) == true)
                                    .Select(consumableItem => {
                                        Console.Out.WriteLine(consumableItem);
                                        return consumableItem.CosumableProductEcommerce;
                                    })
                                    .Compact()
                                    .ToList();
                            } catch (Exception ex) {
                                // A failure is logged here, and the previous list stays.
                                StructuredLogging.StructuredLogger.Error($"Failed to get consumables for FloorType: {tuple.Item1.Name} - Error: {ex}");
                            }
                        }

                    })
                    .Select(tuple => new FloorTypeCard(tuple.Item1, tuple.Item2, stringProvider, store, imageHelper))
                    .ToProperty(this, vm => vm.FloorTypeCard)
                    .DisposeWith(disposable);

                // Builds the string key from the model type's description and the floor name; for
                // example, a floor named tile gives a key ending in _floor_body_tile.
                _description = this.WhenAnyValue(vm => vm.FloorType)
                    .Compact()
                    .Select(floorType => stringProvider.GetString($"{floorType.ModelType.GetDescription()}_floor_body_{floorType.Name}"))
                    .ToProperty(this, vm => vm.Description)
                    .DisposeWith(disposable);

                _howToCardsCoverFlowSource = this.WhenAnyValue(vm => vm.FloorType)
                    .Compact()
                    .Select((floorType) => {
                        return CreateTipsData(floorType)!;
                    })
                    .ToProperty(this, vm => vm.HowToCardsCoverFlowSource)
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Builds a card for each tip whose header and content both resolve to non-empty text,
        /// numbering the kept cards from 1. The total is known only after the loop, so labels are
        /// filled in a second pass. For example, three tips where the second has no content give
        /// two cards, indexes 1 and 2, and each label shows its own index and a total of 2.
        /// </summary>
        List<HowToCard> CreateTipsData(FloorType floorType) {
            var currentCardMax = 0;
            List<HowToCard> tipsData = new List<HowToCard>();
            // A missing template becomes empty, so every label then comes out empty.
            var tipNumberTemplate = _stringProvider.GetString("how_to_card_number") ?? "";
            foreach (var item in floorType.Tips) {
                var cardHeaderString = _stringProvider.GetStringOrEmpty(item.HeaderToken);
                var cardContentString = _stringProvider.GetStringOrEmpty(item.ContentToken);
                if (!String.IsNullOrEmpty(cardHeaderString) && !String.IsNullOrEmpty(cardContentString)) {
                    currentCardMax += 1;
                    tipsData.Add(new HowToCard(cardHeaderString, cardContentString, "", "", currentCardMax));
                }
            }
            tipsData.ForEach(x => {
                var cardContentString = tipNumberTemplate.Replace("[This Card Number]", $"{x.CardIndex}")?.Replace("[Total Number of Cards]", $"{currentCardMax}");
                x.CardNumberLabel = cardContentString;
            });
            return tipsData;
        }

        /// <summary>
        /// Both values feed the FloorType pipeline, which is wired only while the page is active.
        /// </summary>
        public void Initialize(string floorTypeName, string modelNumber) {
            FloorTypeName = floorTypeName;
            ModelNumber = modelNumber;
        }
    }
}
