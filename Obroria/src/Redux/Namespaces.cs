// Redux and VeldeNex namespaces that files of the first commit import and that hold no type of their own.
// Obroria.Redux.State is left out: it would hide the State type from the code in Obroria.Redux.
namespace Obroria.Redux.Actions.AppPages { }
namespace Obroria.Redux.Actions.AppStart { }
namespace Obroria.Redux.Actions.CommercialPreferences { }
namespace Obroria.Redux.Actions.FetchConsumableUsage { }
namespace Obroria.Redux.Actions.ProductControlV2.SupportSection { }
namespace Obroria.Redux.Actions.ProductPage { }
namespace Obroria.Redux.Actions.ReplenishableThing { }
namespace Obroria.Redux.Actions.ReplenishmentManagement { }
namespace Obroria.Redux.Actions.SelectDevice { }
namespace Obroria.Redux.Actions.Wifi { }
namespace Obroria.Redux.Auth { }
namespace Obroria.Redux.Effects { }
namespace Obroria.Redux.JournalState { }
namespace Obroria.Redux.States { }
namespace Obroria.VeldeNex.Actions { }
namespace Obroria.VeldeNex.Middleware { }
namespace Obroria.VeldeNex.Presentation { }
namespace Obroria.VeldeNex.Services { }
namespace Obroria.VeldeNex.Utils { }
