/*
 * Provides the short-frame telegram that carries only the SND_NKE control field. It needs no user
 * input, sends no data records and does nothing with the reply. ExecuteAndValidate always allows
 * the send, so sending it only changes the meter's communication state.
 */
using System.Collections.Generic;
using System.Windows;
using EvraLix.Interfaces;
using EvraLix.Translation;

namespace EvraLix.Telegrams.ShortTelegrams
{
    /// <summary>
    /// SND_NKE: resets the communication of the meter before the next request.
    /// </summary>
    public class InitMBusTelegram : Telegram, IShortFrame
    {
        #region private class fields
        private const byte _cField = 0x40;          // SND_NKE
        private const TelegrammTypeEnum _telegramType = TelegrammTypeEnum.ShortFrame;
        #endregion

        #region ITelegram interface
        public string Name
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("initMBus") as string; }
        }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("initMBusDescription") as string; }
        }

        public byte CField
        {
            get { return _cField; }
        }

        public TelegrammTypeEnum TelegrammType
        {
            get { return _telegramType; }
        }

        /// <summary>
        /// No control: selecting this telegram in the main window empties the telegram panel.
        /// </summary>
        public UIElement GetUserControl()
        {
            return null;
        }
        #endregion

        #region IShortFrame interface
        public bool ExecuteAndValidate()
        {
            return true;
        }

        public void HandleAnswer(ICollection<byte> answer)
        {
        }
        #endregion
    }
}
