using System;
using System.Collections.Generic;
using EvraLix.Interfaces;
using EvraLix.Containers;
using System.Windows;
using EvraLix.Exceptions;
using EvraLix.M_BUS;
using System.Globalization;

namespace EvraLix.Telegrams.LongTelegrams
{
    public class SetSecondaryAdressTelegram : Telegram, ILongFrame
    {
        #region private class fields
        private UIElement _userControl;				// UI regarding this frame
        private ITelegramUI _telegramUI;			// interface to the UI
        private List<MBusData> _mbusData;			// the telegrams data
        private const byte _cField = 0x73;			// c-field is 0x73 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	
        private const Telegrams.TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;				// type of the telegram is long frame telegram
        private const byte _ciField = 0x51;			// ci-field is 0x51 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	
        private string _secondaryAddress;
        private bool _isAddressValid;

        #endregion
        #region public properties
        public byte PrimaryAddress { get; set; }

        #endregion

        #region constructor
        public SetSecondaryAdressTelegram(UIElement ui)
        {
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            // The UI sets SecondaryAddress through this reference; the setter throws on invalid
            // input.
            _telegramUI.SetTelegramServiceHandler(this);
            _mbusData = new List<MBusData>();
            NextTelegram = null;
            _isAddressValid = false;
        }
        #endregion

        #region ITelegram interface

        public string Name
        {
            get
            {
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("setSecondaryAddress") as string;
              
            }
        }

        public string Description
        {
            get
            {
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("SetSecondaryAddressDescription") as string;
            }
        }

        public byte CField
        {
            get { return _cField; }
        }

        public byte CIField
        {
            get { return _ciField; }
        }

        public UIElement GetUserControl()
        {
            return _userControl;
        }

        public Telegrams.TelegrammTypeEnum TelegrammType
        {
            get { return _telegramType; }
        }
        #endregion

        #region ILongFrame inteface
        public List<MBusData> Data
        {
            get { return _mbusData; }
        }

        /// <summary>
        /// Just for showing the secondary address in the user interface 
        /// As a secondary address the Meter serial number is used, written on the back of the meter. 
        /// The range you can set is Bus-Nr.: 00000000-99999999
        /// </summary>
        public string SecondaryAddress
        {
            get
            {
                return _secondaryAddress;
            }
            set
            {
                _secondaryAddress = value;
                // Set before validation so a failing value leaves the flag false; the rejected
                // value stays stored.
                _isAddressValid = true;
                String error = string.Empty;
                if(!MBusValidator.ValidateSecondaryAddress(_secondaryAddress,out error))
                {
                    _isAddressValid = false;
                    throw new Exception(error);
                }
            }
        }

        public bool ExecuteAndValidate()
        {
            // can not build telegram
            if(!_isAddressValid)
            {
                return false;
            }

            // validate Userinput
            if (!_telegramUI.ValidateUI())
            {
                return false;
            }
            _mbusData.Clear();
            MBusData data = new MBusData();
            data.DIF_Field = 0x0C;
            data.VIF_Field = 0x79;

            // add secondary address bytes, lowest byte first
            data.AddDataByte((byte)int.Parse(SecondaryAddress.Substring(6, 2), NumberStyles.HexNumber));
            data.AddDataByte((byte)int.Parse(SecondaryAddress.Substring(4, 2), NumberStyles.HexNumber));
            data.AddDataByte((byte)int.Parse(SecondaryAddress.Substring(2, 2), NumberStyles.HexNumber));
            data.AddDataByte((byte)int.Parse(SecondaryAddress.Substring(0, 2), NumberStyles.HexNumber));

            _mbusData.Add(data);
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
          
        }
        #endregion
    }
}
