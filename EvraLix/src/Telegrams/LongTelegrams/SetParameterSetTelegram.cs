using System;
using System.Collections.Generic;
using System.Linq;
using EvraLix.Interfaces;
using EvraLix.Containers;
using EvraLix.M_BUS;
using System.Windows;
using EvraLix.Handlers;
using EvraLix.Exceptions;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Telegram for the storage and activation of configuration(Parameter) sets.
	/// </summary>
    public class SetParameterSetTelegram : Telegram, ILongFrame
    {
        #region private class fields
        private UIElement _userControl;				// UI regarding this frame
        private ITelegramUI _telegramUI;			// interface to the UI
        private List<MBusData> _mbusData;			// the telegrams data
        private const byte _cField = 0x73;			// c-field is 0x73 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	
        private const Telegrams.TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;				// type of the telegram is long frame telegram
        private const byte _ciField = 0x51;			// ci-field is 0x51 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	




        #endregion
        #region public properties
        public DateTime DateAndTime { get; set; }

        #endregion

        #region constructor
        public SetParameterSetTelegram(UIElement ui)
        {
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            _telegramUI.SetTelegramServiceHandler(this);
            _mbusData = new List<MBusData>();
            NextTelegram = null;
        }
        #endregion

        #region ITelegram interface

        public string Name
        {
            get
            {
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("chooseParameterSet") as string;
            }
        }

        public string Description
        {
            get
            {
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("chooseParameterSetDescription") as string;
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

        ///
        /// Regarding Molly V1.42
        /// Manufacturer specific datapoint: set active configuration, can not used for setting time
        public bool ExecuteAndValidate()
        {
            // validate Userinput
            if (!_telegramUI.ValidateUI())
            {
                return false;
            }
            _mbusData.Clear();
            MBusData data = new MBusData();
            // Only a default set with this exact name switches the telegram to the single DIF 127
            // record with no VIF or data; any other set sends its parameter bitmap.
            if (ParameterHandler.Instance.SelectedParameterSet.IsDefault && ParameterHandler.Instance.SelectedParameterSet.Name == "Default parameter set")
            {
                data.DIF_Field = 127; //off state
            }
            else
            {
                // Eighteen bytes hold at most 144 parameter flags; a set with more parameters
                // would index past the array.
                byte[] optionalParams = new byte[18];
                data.DIF_Field = 0x0D;
                data.VIF_Field = 0xFD;
                data.VIFE1_Field = 0x0B;
                // This length byte must match optionalParams.Length, since the receiver reads that
                // many bytes after it.
                data.AddDataByte(18); //length of bytes to follow
                //reset helper parameters
                for (int i = 0; i < optionalParams.Length; i++)
                {
                    optionalParams[i] = 0;
                }
                for (int i = 0; i < ParameterHandler.Instance.SelectedParameterSet.Parameters.Count; i++)
                {
                    if (ParameterHandler.Instance.SelectedParameterSet.Parameters.ElementAt(i).IsActive)
                    {
                        // Parameter i goes to byte i / 8, bit i % 8; parameter 10 sets bit 2 of
                        // byte 1.
                        int paramblock = i / 8;
                        int shift = i - (paramblock) * 8;
                        optionalParams[paramblock] |= (byte)(1 << shift);
                    }
                }
                for (int i = 0; i < optionalParams.Length; i++)
                {
                    data.AddDataByte(optionalParams[i]);
                }
            }
           
            _mbusData.Add(data);
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {

        }
        #endregion
    }
}
