/*
 * True only for the Connecting status. Every other operation status gives false.
 */
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class OperationStatusTypeToIsConnectingBoolConverter : IValueConverter<OperationStatusType, bool>
    {
        public bool Convert(OperationStatusType sourceMember, ResolutionContext context)
        {
            return sourceMember == OperationStatusType.Connecting;
        }
    }
}
