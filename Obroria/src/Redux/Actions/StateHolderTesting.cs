/*
 * Result and input actions. They cover a firmware object retrieved for a name, two kinds of
 * product history result, and a failed history request. Two more carry the Wi-Fi connection info
 * from a scanned QR code and a changed numeric value.
 */
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Pairing;
using System.Collections.Generic;

namespace Obroria.Redux.Actions.StateHolderTesting
{
    public class FirmwareObjectForNameRetrieved : ReduxAction
    {
        public FirmwareObjectForNameRetrieved(FirmwareObject currentFirmwareObject)
        {
            CurrentFirmwareObject = currentFirmwareObject;
        }

        public FirmwareObject CurrentFirmwareObject { get; }
    }

    /// <summary>
    /// Shares the property name ProductHistoryResult with ProductHistoryReceived but holds a List
    /// of DeviceHistory rather than a ProductHistoryResult object. The two actions are not
    /// interchangeable.
    /// </summary>
    public class ProductCleanHistoryReceived : ReduxAction
    {
        public ProductCleanHistoryReceived(List<DeviceHistory> productHistoryResult)
        {
            // The list is stored by reference, so later changes to it show through this property.
            ProductHistoryResult = productHistoryResult;
        }

        public List<DeviceHistory> ProductHistoryResult { get; }
    }

    public class ProductHistoryReceived : ReduxAction
    {
        public ProductHistoryReceived(ProductHistoryResult productHistoryResult)
        {
            ProductHistoryResult = productHistoryResult;
        }

        public ProductHistoryResult ProductHistoryResult { get; }
    }

    public class ProductHistoryRequestFailed : ReduxAction
    {
    }

    public class QRCodeScanned : ReduxAction
    {
        public QRCodeScanned(DurableWifiConnectionInfo durableInfo)
        {
            DurableInfo = durableInfo;
        }

        public DurableWifiConnectionInfo DurableInfo { get; }
    }

    public class ValueChanged : ReduxAction
    {
        public ValueChanged(double value)
        {
            // Any double is accepted, including NaN and infinities; nothing here limits the range.
            Value = value;
        }

        public double Value { get; }
    }
}
