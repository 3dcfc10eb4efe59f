/*
 * Enumerates whether the telegram handler is idle or working, the frame types, and primary or
 * secondary addressing.
 */
namespace EvraLix.Telegrams
{
    public enum TelegramHandlerState
    {
        TelegramHandlerIdle,
        TelegramHandlerWorking
    }

    public enum TelegrammTypeEnum
    {
        ShortFrame = 0,
        LongFrame = 1,
        ControlFrame = 2
    }

    public enum MBusAddressingMode
    {
        PrimaryAddressing,
        SecondaryAddressing
    }
}
