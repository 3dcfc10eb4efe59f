using System;
using System.Collections.Generic;
using EvraLix.Interfaces;
using EvraLix.Containers;
using EvraLix.M_BUS;
using System.Windows;
using EvraLix.Exceptions;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Long Telegram for setting the DateTime. See Comment to ExecuteAndValidate() for further
	/// information.
	/// </summary>
    public class SetDateTimeTelegram : Telegram, ILongFrame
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
        public SetDateTimeTelegram(UIElement ui)
        {
            _userControl = ui;
            _telegramUI = _userControl as ITelegramUI;
            // The UI sets DateAndTime through this reference before the telegram is built.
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
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("setDateTime") as string;
            }
        }

        public string Description
        {
            get
            {
                return Translation.TranslationManager.Instance.TranslationProvider.Translate("setDateTimeDescription") as string;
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
		/// Regarding "Technical appendix Communications interface M-Bus V. 1.0" enControl105
		/// </summary>
		/// <returns></returns>
        public bool ExecuteAndValidate()
        {
            // validate Userinput
            if (!_telegramUI.ValidateUI())
            {
                return false;
            }
            _mbusData.Clear();
            MBusData data = new MBusData();
            data.DIF_Field = 0x04;
            data.VIF_Field = 0x6D;
            // The converter writes into data.Data, so the list must exist before the call.
            if (data.Data == null)
            {
                data.Data = new List<byte>();
            }
            // The date and time is encoded as M-Bus type F into the data list, matching DIF 0x04,
            // a four-byte field.
            MBusHelper.ConvertToDateTimeTypeF(DateAndTime, data.Data);
            _mbusData.Add(data);
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
        }
        #endregion
    }
}
