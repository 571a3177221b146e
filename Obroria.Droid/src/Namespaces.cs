// Namespaces that files of the first commit import and that hold no type of their own.
namespace Obroria.IoTDevice { }
namespace Obroria.IoTDevice.Utils { }
namespace Obroria.Model { }
