/*
 * Frame delimiters, the acknowledge byte, byte offsets inside a response frame and its short
 * header, and the possible parse outcomes for a received telegram.
 */
using System;

namespace EvraLix.M_BUS
{
    public enum MBusTelegramState
    {
        TelegramNoData,
        TelegramIsAck,
        TelegramIsLongTelegram,
        TelegramIsShortTelegram,
        TelegramIsCrcWrong,
        TelegramTooShort,
        TelegramWrong
    }

    public static class MBusConstants
    {
        public const Byte LongFrameStart = 0x68;
        public const Byte FrameStop = 0x16;
        public const Byte MBusAck = 0xE5;

        /// <summary>
        /// This and MBusEnd repeat the bytes of LongFrameStart and FrameStop under other names.
        /// </summary>
        public const byte MBusLongStart = 0x68;
        public const byte MBusShortStart = 0x10;
        public const byte MBusEnd = 0x16;

        // MBus Positions bytes
        public const byte MBusCFieldPositionInRSP_UD = 4;
        /// <summary>
        /// Indices count from the first start byte. A long frame begins 0x68, L, L, 0x68, so index
        /// 4 is the C field, 5 the address and 6 the CI field.
        /// </summary>
        public const byte MBusPrimaryAddrPositionInRSP_UD = 5;
        public const byte MBusCiFieldPositionInRSP_UD = 6;
        public const byte MBusSecondaryAddrPositionInRSP_UD = 7;
        public const byte MBusManufacturerMarkPositionInRSP_UD = 11;
        public const byte MBusVersionPositionInRSP_UD = 13;
        public const byte MBusMediumPositionInRSP_UD = 14;
        public const byte MBusAccessCounterPositionInRSP_UD = 15;
        public const byte MBusstatusPositionInRSP_UD = 16;
        public const byte MBusstatusEncryptionDataLength = 0x11;
        public const byte MBusstatusEncryptionModeLength = 0x12;

        public const byte MBusCFieldReadoutData = 0x08;
        /// <summary>
        /// Short-header indices follow a different layout from the RSP_UD ones, so the access
        /// counter sits at 7 here but at 15 above.
        /// </summary>
        public const byte MBusShortHeaderAccessCounter = 7;
        public const byte MBusShortHeaderStatus = 8;
        public const byte MBusShortHeaderStatus1 = 9;
        public const byte MBusShortHeaderStatus2 = 10;
    }
}
