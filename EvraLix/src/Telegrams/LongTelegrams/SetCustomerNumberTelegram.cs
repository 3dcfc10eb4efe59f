using System;
using System.Collections.Generic;
using EvraLix.Interfaces;
using EvraLix.Containers;
using System.Windows;
using EvraLix.Exceptions;
using EvraLix.Translation;
using EvraLix.M_BUS;
using System.Globalization;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Long Telegram for manufacturer specific telegrams, regarding enCONTROL105 communication
	/// see Manual enCONTROL 105: Technical Appendix Communications interface M-Bus V. 1.0
	/// </summary>
	public class SetCustomerNumberTelegram : Telegram, ILongFrame
	{
		#region private class fields
		private UIElement _userControl;				// UI regarding this frame
		private ITelegramUI _telegramUI;			// interface to the UI
		private List<MBusData> _mbusData;			// the telegrams data
		private const byte _cField = 0x73;			// c-field is 0x73 regarding "Standard content of the telegram regarding enCONTROL105"	
		private const Telegrams.TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;				// type of the telegram is long frame telegram
		private const byte _ciField = 0x51;			// ci-field is 0x51 regarding "Standard content of the telegram regarding enControl105"	
		private string _customerNumber;
		private bool _isAddressValid;

		#endregion

		#region constructor
		public SetCustomerNumberTelegram(UIElement ui)
		{
			_userControl = ui;
			_telegramUI = _userControl as ITelegramUI;
			// The UI needs this reference to push the entered customer number into CustomerNumber.
			_telegramUI.SetTelegramServiceHandler(this);
			_mbusData = new List<MBusData>();
			NextTelegram = null;
			_isAddressValid = false;
			// Starts with eight zeros, but _isAddressValid stays false until the setter has
			// accepted a value, so a telegram cannot be built from this default.
			_customerNumber = "00000000";
		}
		#endregion

		#region ITelegram interface

		public string Name
		{
			get
			{
				return TranslationManager.Instance.TranslationProvider.Translate("setCustomerNumber") as string;
			}
		}

		public string Description
		{
			get
			{
				return TranslationManager.Instance.TranslationProvider.Translate("setCustomerNumberDescription") as string;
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
		/// As a secondary address the Customer Number, written on the meter, is used. 
		/// The range you can set is Bus-Nr.: 00000000-99999999
		/// </summary>
		public string CustomerNumber
		{
			get
			{
				return _customerNumber;
			}
			set
			{
				_customerNumber = value;
				// The flag is set before validation so that a failing value leaves it false and
				// the exception still reaches the caller; the rejected value stays stored.
				_isAddressValid = true;
				String error = string.Empty;
				if (!MBusValidator.ValidateSecondaryAddress(_customerNumber, out error))
				{
					_isAddressValid = false;
					throw new Exception(error);
				}
			}
		}


		///
		/// Regarding enControl105: Technical Appendix Communications interface M-Bus V. 1.0
		public bool ExecuteAndValidate()
		{
			// can not build telegram
			if (!_isAddressValid)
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
			data.VIF_Field = 0xFD;
			data.VIFE1_Field = 0x11; // registration number

			// add customer number bytes, lowest byte first
			data.AddDataByte((byte)int.Parse(CustomerNumber.Substring(6, 2), NumberStyles.HexNumber));
			data.AddDataByte((byte)int.Parse(CustomerNumber.Substring(4, 2), NumberStyles.HexNumber));
			data.AddDataByte((byte)int.Parse(CustomerNumber.Substring(2, 2), NumberStyles.HexNumber));
			data.AddDataByte((byte)int.Parse(CustomerNumber.Substring(0, 2), NumberStyles.HexNumber));

			_mbusData.Add(data);
			return true;
		}

		public void HandleAnswer(ICollection<byte> answer)
		{

		}
		#endregion

	}
}
