using System.Collections.Generic;
using EvraLix.Interfaces;
using EvraLix.Containers;
using System.Windows;
using EvraLix.Exceptions;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Long Telegram for setting or clearing the ActiveTariff and 
	/// do a reset or write maximum process.
	/// </summary>
	public class SetActiveTariffResetMaximumTelegram : Telegram, ILongFrame
	{
		#region private class fields
		private UIElement											_userControl;			// UI regarding this frame
		private ITelegramUI											_telegramUI;			// interface to the UI
		private List<MBusData>										_mbusData;				// the telegrams data
		private const byte											_cField = 0x73;			// c-field is 0x73 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	
		private const Telegrams.TelegrammTypeEnum					_telegramType = TelegrammTypeEnum.LongFrame;				// type of the telegram is long frame telegram
		private const byte											_ciField = 0x51;		// ci-field is 0x51 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	

		#endregion

		#region public properties
		public int ActiveTariff { get; set; }
		public bool ResetMaximumActivePower { get; set; }
		#endregion

		#region constructor
		public SetActiveTariffResetMaximumTelegram(UIElement ui)
		{
			_userControl = ui;
			_telegramUI = _userControl as ITelegramUI;
			// The UI is told about this telegram so it can set ActiveTariff and
			// ResetMaximumActivePower before ExecuteAndValidate runs; a UI that does not implement
			// ITelegramUI leaves _telegramUI null and this call throws.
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
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("setActiveTarffResetMaximum") as string;
			}
		}

		public string Description
		{
			get
			{
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("setActiveTarffResetMaximumDescription") as string;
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

		public bool ExecuteAndValidate()
		{
			// validate Userinput
			if (!_telegramUI.ValidateUI())
			{
				return false;
			}

			// Clearing first keeps repeated calls from piling up old data records; the list always
			// holds exactly one record after success.
			_mbusData.Clear();
			MBusData data = new MBusData();
			data.DIF_Field = 0x01;
			data.VIF_Field = 0xFF;
			data.VIFE1_Field = 0x13; //Active Tariff and maximum programing

			// Only the low four bits carry the tariff, so values above 15 wrap, for example 18
			// becomes 2.
			byte activetariff = (byte)(ActiveTariff & 0x0F);
			if (ResetMaximumActivePower)
			{
				// Bit 4 requests the maximum reset; tariff 3 with reset gives 0x13.
				activetariff = (byte)(activetariff | 0x10);
			}

			data.AddDataByte(activetariff);

			_mbusData.Add(data);
			return true;
		}

		public void HandleAnswer(ICollection<byte> answer)
		{
			
		}
		#endregion
	}
}
