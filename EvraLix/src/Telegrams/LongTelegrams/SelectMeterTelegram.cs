/*
 * Defines a long-frame telegram with fixed C and CI field bytes and no data blocks. It has no user
 * control, passes validation unconditionally and ignores any answer. Its name and description are
 * looked up through the translation provider on every read.
 */
using System.Collections.Generic;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.Translation;
using System.Windows;
using EvraLix.M_BUS;

namespace EvraLix.Telegrams.LongTelegrams
{
	public class SelectMeterTelegram : Telegram, ILongFrame
	{
		#region private class fields
		private List<MBusData>	_mbusData;				// the telegrams data
		private const byte		_cField = 0x73;			// c-field is 0x73
		private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.LongFrame;			// type of the telegram is long frame telegram
		private const byte		_ciField = 0x52;			// ci-field is 0x52
		#endregion

		#region constructor
		public SelectMeterTelegram()
		{
			NextTelegram = null;
			// Data returns this same list, so callers share it and may change it; nothing in this
			// class ever adds to it.
			_mbusData = new List<MBusData>();
		}
		#endregion

		#region ITelegram interface
		public string Name
		{
			get
			{
				return TranslationManager.Instance.TranslationProvider.Translate("selectMeter") as string;
			}
		}

		public string Description
		{
			get
			{
				return TranslationManager.Instance.TranslationProvider.Translate("selectMeterDescription") as string;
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
			return null;
		}

		public TelegrammTypeEnum TelegrammType
		{
			get { return _telegramType; }
		}
		#endregion

		#region ILongFrame interface
		public List<MBusData> Data
		{
			get { return _mbusData; }
		}

		public bool ExecuteAndValidate()
		{
			// no userinput to validate => return always true!!!
			return true;
		}

		/// <summary>
		/// The answer is not inspected, so any reply, or none, leaves this telegram's state
		/// unchanged.
		/// </summary>
		public void HandleAnswer(ICollection<byte> answer)
		{
		}
		#endregion
	}
}
