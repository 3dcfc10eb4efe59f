/*
 * Tags data as COM-port, monitored or gateway traffic in either direction, or history only.
 */
namespace EvraLix.Events
{
    public enum DataMode
    {
        DataModeComPortMode,
        DataModeMonitoringRxData,
        DataModeMonitoringTxData,
        DataModeGatewayRxData,
        DataModeGatewayTxData,
        DataModeJustHistoryData,
    }
}
