using System.Collections.Generic;
using System.Linq;
using EvraLix.Interfaces;
using EvraLix.Containers;
using EvraLix.M_BUS;
using System.Windows;
using EvraLix.Exceptions;
using EvraLix.Translation;

namespace EvraLix.Telegrams.LongTelegrams
{
	/// <summary>
	/// Long Telegram for setting a new Baudrate of the meter.
	/// </summary>
	public class SetBaudrateTelegram : Telegram, ILongFrame
	{
		#region private class fields
		private UIElement						_userControl;				// UI regarding this frame
		private ITelegramUI						_telegramUI;				// interface to the UI
		private List<MBusData>					_mbusData;					// the telegrams data
		private const byte						_cField = 0x73;				// c-field is 0x73 regarding "Standard content of the telegram regarding  OMS-Specification VOL.2 Annex Q 4)"	
		private const TelegrammTypeEnum			_telegramType = TelegrammTypeEnum.LongFrame;				// type of the telegram is long frame telegram
		/// <summary>
		/// Not constant, because ExecuteAndValidate sets it from Baudrate; before that call it is
		/// zero.
		/// </summary>
		private byte							_ciField;					// ci-field depends on the selected baudrate

		#endregion
		#region public properties
		public int Baudrate { get; set; }

		#endregion

		#region constructor
		public SetBaudrateTelegram(UIElement setbaudrateUI)
		{
			_userControl = setbaudrateUI;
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
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("SetNewBaudrate") as string;
			}
		}

		public string Description
		{
			get
			{
				return Translation.TranslationManager.Instance.TranslationProvider.Translate("SetNewBaudrate") as string;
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
		/// In accordance to "Code 65    Bus internal control command" in Chapter 6.4.4 of 
		/// "M-Bus Specification for Physical and Link Layer" the ci-field is set for the telegram.
		/// </summary>
		/// <returns></returns>
		public bool ExecuteAndValidate()
		{
			
			// validate Userinput
			if (!_telegramUI.ValidateUI())
			{
				return false;
			}
			// The baudrate travels only in the CI field, 300 to 9600 mapping to 0xB8 to 0xBD, and
			// no data records are added.
			switch(Baudrate)
			{
				case 300:
					_ciField = 0xB8;
					break;
				case 600:
					_ciField = 0xB9;
					break;
				case 1200:
					_ciField = 0xBA;
					break;
				case 2400:
					_ciField = 0xBB;
					break;
				case 4800:
					_ciField = 0xBC;
					break;
				case 9600:
					_ciField = 0xBD;
					break;
				default:
					// Any other rate is refused with an exception instead of returning false.
					throw new TelegramInputException(TranslationManager.Instance.TranslationProvider.Translate("BaudrateInputWrong") as string);
			}
			return true;
		}

		public void HandleAnswer(ICollection<byte> answer)
		{
			// The stored meter rate changes only when the meter answers with the single
			// acknowledge byte 0xE5, so a lost answer leaves the old rate.
			if(answer != null && answer.Count > 0 && answer.First() == MBusConstants.MBusAck)
			{
				if(ActiveMeter != null)
				{
					ActiveMeter.Baudrate = Baudrate;
				}
				
			}
		}
		#endregion
	}
}
