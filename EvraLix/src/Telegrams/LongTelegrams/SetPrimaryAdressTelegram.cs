using System.Collections.Generic;
using EvraLix.Interfaces;
using EvraLix.Containers;
using System.Windows;
using EvraLix.Exceptions;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Long Telegram for setting the primary adress of the meter.
	/// </summary>
	public class SetPrimaryAdressTelegram : Telegram, ILongFrame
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
		public byte PrimaryAddress { get; set; }

		#endregion

		#region constructor
		public SetPrimaryAdressTelegram(UIElement ui)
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
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("SetPrimaryAddress") as string;
			}
		}

		public string Description
		{
			get
			{
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("SetPrimaryAddressDescription") as string;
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
		/// Before folowing a check, to initialize _mbusData, is done.
		/// Then in accordance to "Manufacturer Specific DIF/VIF field combinations" in Chapter 6.6 of 
		/// "Technical appendix Communications interface M-Bus V. 1.0" the _mbusData is build for the telegram.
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
			data.DIF_Field = 0x01;
			data.VIF_Field = 0x7A;
			// The whole address is one byte, so the range 0 to 255 is bounded by the type.
			data.AddDataByte(PrimaryAddress);
			_mbusData.Add(data);
			return true;
		}

		public void HandleAnswer(ICollection<byte> answer)
		{
        }
		#endregion
	}
}
