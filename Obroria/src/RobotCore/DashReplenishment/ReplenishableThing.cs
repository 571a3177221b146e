using System.Collections.Generic;
using Obroria.RobotCore.Api.Client.Models;
using ReactiveUI;

namespace Obroria.RobotCore.DashReplenishment
{
    /// <summary>
    /// A product that can take part in Dash Replenishment, and its registration if it has one.
    /// </summary>
    public class ReplenishableThing : ReactiveObject
    {
        private string _replenishmentId;
        private string _drsToken;
        private Dictionary<string, ReplenishableOrderedItem> _orderedItems = new Dictionary<string, ReplenishableOrderedItem>();

        public ReplenishableThing(string thingId, string modelNumber)
        {
            ThingId = thingId;
            ModelNumber = modelNumber;
        }

        public string ThingId { get; }

        public string ModelNumber { get; set; }

        public string ReplenishmentId
        {
            get => _replenishmentId;
            set
            {
                this.RaiseAndSetIfChanged(ref _replenishmentId, value);
                this.RaisePropertyChanged(nameof(IsRegisteredForDashReplenishment));
            }
        }

        /// <summary>
        /// Present while replenishment is active for the product.
        /// </summary>
        public string DrsToken
        {
            get => _drsToken;
            set => this.RaiseAndSetIfChanged(ref _drsToken, value);
        }

        /// <summary>
        /// The consumables on order, by consumable name.
        /// </summary>
        public Dictionary<string, ReplenishableOrderedItem> OrderedItems
        {
            get => _orderedItems;
            set => this.RaiseAndSetIfChanged(ref _orderedItems, value ?? new Dictionary<string, ReplenishableOrderedItem>());
        }

        public bool IsRegisteredForDashReplenishment => !string.IsNullOrEmpty(ReplenishmentId);

        /// <summary>
        /// Takes over the registration the cloud reports.
        /// </summary>
        public void Update(ReplenishableThingResponse response)
        {
            ModelNumber = response.ModelNumber ?? ModelNumber;
            ReplenishmentId = response.ReplenishmentId;
            DrsToken = response.DrsToken;
            OrderedItems = response.OrderedItems;
        }

        public void Clear()
        {
            ReplenishmentId = null;
            DrsToken = null;
            OrderedItems = null;
        }

        public override string ToString() => $"ReplenishableThing {ThingId} ({ModelNumber}) registered: {IsRegisteredForDashReplenishment}";
    }

    /// <summary>
    /// What the Login with Amazon authorization hands back for a registration.
    /// </summary>
    public class DashReplenishmentAuthorization
    {
        public string Code { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
    }
}
