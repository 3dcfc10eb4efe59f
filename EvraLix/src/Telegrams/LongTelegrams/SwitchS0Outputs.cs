/*
 * Builds the long frame that sets four S0 outputs of the active meter to states chosen in its user
 * control. The constructor registers the telegram with that control. ExecuteAndValidate asks the
 * control to validate, which fills the four output properties, and then packs them into the data
 * byte of a single record that replaces any earlier one. The meter's reply is not evaluated.
 */
using System.Collections.Generic;
using System.Windows;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.Translation;

namespace EvraLix.Telegrams.LongTelegrams
{
    /// <summary>
    /// Switches the four S0 outputs of the meter (digital output, VIFE 0x1A).
    /// </summary>
    public class SwitchS0Outputs : Telegram, ILongFrame
    {
        #region private class fields
        private const byte _cField = 0x73;
        private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;
        private const byte _ciField = 0x51;

        private readonly UIElement _userControl;
        private readonly ITelegramUI _telegramUI;
        private readonly List<MBusData> _mbusData;
        #endregion

        #region public properties
        public S0State S0Output1 { get; set; }
        public S0State S0Output2 { get; set; }
        public S0State S0Output3 { get; set; }
        public S0State S0Output4 { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// The control must implement ITelegramUI; otherwise the cast gives null and the
        /// registration call below throws.
        /// </summary>
        public SwitchS0Outputs(UIElement ui)
        {
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            // The UI sets the four outputs through this reference in ValidateUI.
            _telegramUI.SetTelegramServiceHandler(this);
            _mbusData = new List<MBusData>();
            NextTelegram = null;
        }
        #endregion

        #region ITelegram interface
        public string Name
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("switchS0Outputs") as string; }
        }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("switchS0OutputsDescription") as string; }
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
        /// One data byte, two bits an output: output 1 in bits 0-1 up to output 4 in bits 6-7.
        /// </summary>
        public bool ExecuteAndValidate()
        {
            // On refused input, false is returned and Data is left as it was after the last
            // accepted call.
            if (!_telegramUI.ValidateUI())
            {
                return false;
            }
            _mbusData.Clear();
            MBusData data = new MBusData();
            // DIF 0x01 marks an 8-bit value, so the record carries the single packed byte.
            data.DIF_Field = 0x01;
            // VIF 0xFD means the quantity is given by the following VIFE.
            data.VIF_Field = 0xFD;
            data.VIFE1_Field = 0x1A;
            // Each state must fit in two bits (0 to 3), or it overwrites the bits of the next
            // output. Example: output 1 = 1 and output 2 = 2, the others 0, gives 1 | 2<<2 = 9
            // (0x09).
            data.AddDataByte((byte)((int)S0Output1 | (int)S0Output2 << 2 | (int)S0Output3 << 4 | (int)S0Output4 << 6));
            _mbusData.Add(data);
            return true;
        }

        /// <summary>
        /// The reply is ignored, so nothing is added to a readout list.
        /// </summary>
        public void HandleAnswer(ICollection<byte> answer)
        {
        }
        #endregion
    }
}
