using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.M_BUS;
using EvraLix.Telegrams.ShortTelegrams;
using EvraLix.Translation;

namespace EvraLix.Telegrams.LongTelegrams
{
    /// <summary>
    /// Reads one datalogger entry by its index (0: the newest entry). The answer carries the
    /// entry; its index keeps the meter's StartIndex, EndIndex and CurrentIndex for the readout
    /// loops of the TelegramHandler, which read down from the newest entry to StartIndex.
    /// </summary>
    public class ReadDataloggerP2Telegram : Telegram, ILongFrame
    {
        #region private class fields
        private const byte _cField = 0x7B;          // the answer carries the entry
        private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;
        private const byte _ciField = 0x51;
        private const int DataloggerItemCount = 18; // the datalogger layout of MbusTelegrammIdentificator
        private const int EntryIndexItem = 7;
        private const int TimeStampItem = 9;

        private readonly UIElement _userControl;
        private readonly ITelegramUI _telegramUI;
        private readonly List<MBusData> _mbusData;
        private readonly ICollection<ReadoutMeter> _readoutList;
        private string _dataloggerAddress;
        private string _exportFolder;
        #endregion

        #region public properties
        /// <summary>
        /// The entry index entered by the user; a refused value throws with the validator's text
        /// and keeps the old one. Until one is entered, the meter's CurrentIndex is read.
        /// </summary>
        public string DataloggerAddress
        {
            get { return _dataloggerAddress; }
            set
            {
                string error;
                if (!MBusValidator.ValidateDataloggerIndex(value, out error))
                {
                    throw new Exception(error);
                }
                _dataloggerAddress = value;
            }
        }
        #endregion

        #region constructor
        public ReadDataloggerP2Telegram(ICollection<ReadoutMeter> list)
        {
            _readoutList = list;
            _mbusData = new List<MBusData>();
            NextTelegram = null;
        }

        public ReadDataloggerP2Telegram(ICollection<ReadoutMeter> list, UIElement ui)
            : this(list)
        {
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            _telegramUI.SetTelegramServiceHandler(this);
        }
        #endregion

        #region ITelegram interface
        public string Name
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readDataloggerP2") as string; }
        }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readDataloggerDescriptionP2") as string; }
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

        /// <summary>
        /// From now on each entry is also written to a CSV file of its meter in this folder.
        /// </summary>
        public void ExportResultsAsCsv(string folder)
        {
            _exportFolder = folder;
        }

        public bool ExecuteAndValidate()
        {
            if (_telegramUI != null && !_telegramUI.ValidateUI())
            {
                return false;
            }
            int entryIndex = DataloggerAddress != null ? int.Parse(DataloggerAddress) : ActiveMeter.CurrentIndex;
            _mbusData.Clear();
            MBusData data = new MBusData();
            data.DIF_Field = 0x04;
            data.VIF_Field = 0x7F;
            // the entry index, lowest byte first
            data.Data = BitConverter.GetBytes(entryIndex).ToList();
            _mbusData.Add(data);
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
            ReadoutMeter readoutMeter = ReadoutTelegram.DecodeAnswer(ActiveMeter, answer);
            if (readoutMeter == null)
            {
                return;
            }
            readoutMeter.IsDataloggerReadout = true;
            List<MeterDataItem> items = readoutMeter.MeterData.First().MeterDataItems.ToList();
            if (items.Count == DataloggerItemCount && !UpdateIndices(readoutMeter.Meter, items))
            {
                return;
            }
            _readoutList.Add(readoutMeter);
            if (_exportFolder != null)
            {
                readoutMeter.ExportDataloggerEntry(Path.Combine(_exportFolder, readoutMeter.Meter.SecondaryAddress + "_datalogger.csv"));
            }
        }

        /// <summary>
        /// Moves the meter's indices; false for an entry of a run to a date that is older than
        /// the date, which is not listed.
        /// </summary>
        private static bool UpdateIndices(Meter meter, List<MeterDataItem> items)
        {
            MeterDataItem indexItem = items[EntryIndexItem];
            int entryIndex = (int)indexItem.MBusValue.GetValueAsInt(indexItem.ValueMultiplier);
            if (meter.EndIndex == 0)
            {
                // first answer of a run: the newest entry
                TelegramHandler handler = TelegramHandler.Instance;
                meter.EndIndex = entryIndex;
                meter.CurrentIndex = entryIndex;
                switch (handler.readoutMethod)
                {
                    case TelegramHandler.ReadoutMethod.ReadLastNEntries:
                        meter.StartIndex = Math.Max(1, meter.EndIndex - handler.NumberOfReadouts + 1);
                        break;
                    case TelegramHandler.ReadoutMethod.ReadAllEntries:
                    case TelegramHandler.ReadoutMethod.ReadToDate:
                        meter.StartIndex = 1;
                        break;
                    default:
                        meter.StartIndex = meter.EndIndex;
                        break;
                }
            }
            else
            {
                meter.CurrentIndex = entryIndex;
            }

            // A run to a date reads down from StartIndex 1 until an entry older than the date arrives;
            // that entry ends the range, and neither it nor the handler's repeat of it is listed.
            DateTime entryTime;
            if ((meter.StartIndex == 1 || entryIndex == meter.StartIndex)
                && TelegramHandler.Instance.readoutMethod == TelegramHandler.ReadoutMethod.ReadToDate
                && DateTime.TryParse(items[TimeStampItem].Value, out entryTime)
                && entryTime < TelegramHandler.Instance.DateTime)
            {
                meter.StartIndex = entryIndex;
                return false;
            }
            return true;
        }
        #endregion
    }
}
