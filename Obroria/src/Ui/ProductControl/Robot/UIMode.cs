using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Ui.ProductControl.Robot
{
    /// <summary>
    /// The cleaning mode the robot settings show.
    /// </summary>
    public enum UIMode
    {
        Auto,
        Spot,
        Quadrant
    }

    /// <summary>
    /// A device cleaning in the spot pattern shows Spot; any other shows Auto.
    /// </summary>
    public class ConnectedDeviceToUIMode : ITypeConverter<ConnectedDevice, UIMode>
    {
        public UIMode Convert(ConnectedDevice source, UIMode destination, ResolutionContext context) =>
            source?.CleanPattern == CleanPatternType.Spot ? UIMode.Spot : UIMode.Auto;
    }
}
