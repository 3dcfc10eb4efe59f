/*
 * Builds the long-frame request for the datalogger entry at a chosen date and time, and turns the
 * meter's reply into a readout flagged as a datalogger entry. The constructor registers this
 * telegram with its user control. ExecuteAndValidate then asks that control to validate and
 * rebuilds Data from DateAndTime, so it must run before Data is sent. HandleAnswer adds each
 * decoded reply to the list given at construction. It keeps no indices and writes no CSV file,
 * unlike ReadDataloggerP2Telegram.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.M_BUS;
using EvraLix.Telegrams.ShortTelegrams;
using EvraLix.Translation;

namespace EvraLix.Telegrams.LongTelegrams
{
    /// <summary>
    /// Reads the datalogger entry of a date and time; the answer is added to the readout list as
    /// a datalogger readout.
    /// </summary>
    public class ReadDataloggerTelegram : Telegram, ILongFrame
    {
        #region private class fields
        private const byte _cField = 0x7B;          // the answer carries the entry
        private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;
        private const byte _ciField = 0x51;

        private readonly UIElement _userControl;
        private readonly ITelegramUI _telegramUI;
        private readonly List<MBusData> _mbusData;
        private readonly ICollection<ReadoutMeter> _readoutList;
        #endregion

        #region public properties
        public DateTime DateAndTime { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// The control must implement ITelegramUI; otherwise the cast gives null and the
        /// registration call below throws a NullReferenceException.
        /// </summary>
        public ReadDataloggerTelegram(ICollection<ReadoutMeter> list, UIElement ui)
        {
            _readoutList = list;
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            // The UI sets DateAndTime through this reference in ValidateUI.
            _telegramUI.SetTelegramServiceHandler(this);
            _mbusData = new List<MBusData>();
            NextTelegram = null;
        }
        #endregion

        #region ITelegram interface
        public string Name
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readDatalogger") as string; }
        }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readDataloggerDescription") as string; }
        }

        public byte CField
        {
            get { return _cField; }
        }

        public byte CIField
        {
            get { return _ciField; }
        }

        public TelegrammTypeEnum TelegrammType
        {
            get { return _telegramType; }
        }

        public UIElement GetUserControl()
        {
            return _userControl;
        }
        #endregion

        #region ILongFrame inteface
        public List<MBusData> Data
        {
            get { return _mbusData; }
        }

        public bool ExecuteAndValidate()
        {
            // A refused input returns before Data is cleared, so Data still holds the record from
            // the last accepted call.
            if (!_telegramUI.ValidateUI())
            {
                return false;
            }
            // Cleared first so that repeated sends always carry exactly one record.
            _mbusData.Clear();
            MBusData data = new MBusData();
            // In the M-Bus record format, DIF 0x04 is a 32-bit value and VIF 0x6D is a type F date
            // and time.
            data.DIF_Field = 0x04;
            data.VIF_Field = 0x6D;
            data.Data = new List<byte>();
            // Writes the encoded DateAndTime into the new, empty data list of this record.
            MBusHelper.ConvertToDateTimeTypeF(DateAndTime, data.Data);
            _mbusData.Add(data);
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
            // DecodeAnswer returns null for anything but a long telegram, so an ACK or an empty
            // reply adds nothing to the list.
            ReadoutMeter readoutMeter = ReadoutTelegram.DecodeAnswer(ActiveMeter, answer);
            if (readoutMeter != null)
            {
                readoutMeter.IsDataloggerReadout = true;
                _readoutList.Add(readoutMeter);
            }
        }
        #endregion
    }
}
