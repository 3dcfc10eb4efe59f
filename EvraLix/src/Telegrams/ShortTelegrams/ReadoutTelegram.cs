using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.M_BUS;
using EvraLix.Translation;

namespace EvraLix.Telegrams.ShortTelegrams
{
    /// <summary>
    /// REQ_UD2: requests the data of the meter. Each decoded answer is added to the readout list.
    /// </summary>
    public class ReadoutTelegram : Telegram, IShortFrame
    {
        #region private class fields
        private const byte _cField = 0x7B;          // REQ_UD2
        private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.ShortFrame;
        private readonly ICollection<ReadoutMeter> _readoutList;
        private string _exportFolder;
        #endregion

        #region constructor
        public ReadoutTelegram(ICollection<ReadoutMeter> list)
        {
            _readoutList = list;
        }
        #endregion

        #region ITelegram interface
        public string Name
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readoutMeter") as string; }
        }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("readoutMeterDescription") as string; }
        }

        public byte CField
        {
            get { return _cField; }
        }

        public TelegrammTypeEnum TelegrammType
        {
            get { return _telegramType; }
        }

        public UIElement GetUserControl()
        {
            return null;
        }
        #endregion

        #region IShortFrame interface
        /// <summary>
        /// From now on each decoded readout is also written to a CSV file in this folder.
        /// </summary>
        public void ExportResultsAsCsv(string folder)
        {
            _exportFolder = folder;
        }

        public bool ExecuteAndValidate()
        {
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
            ReadoutMeter readoutMeter = DecodeAnswer(ActiveMeter, answer);
            if (readoutMeter == null)
            {
                return;
            }
            _readoutList.Add(readoutMeter);
            if (_exportFolder != null)
            {
                readoutMeter.Export(Path.Combine(_exportFolder, readoutMeter.Meter.SecondaryAddress + ".csv"));
            }
        }

        /// <summary>
        /// Decodes a long answer telegram into a readout of the meter; anything else (no data, an
        /// ACK, a short frame) gives null.
        /// </summary>
        internal static ReadoutMeter DecodeAnswer(Meter meter, ICollection<byte> answer)
        {
            if (MBusHelper.CheckIncommingTelegram(answer) != MBusTelegramState.TelegramIsLongTelegram)
            {
                return null;
            }
            ReadoutMeter readoutMeter = new ReadoutMeter(meter ?? new Meter());
            ICollection<MeterDataItem> items = MBusHelper.GetMeterDataFromReadoutTelegram(readoutMeter.MBusHeader, answer);
            readoutMeter.MeterData.First().MeterDataItems = items;
            return readoutMeter;
        }
        #endregion
    }
}
