using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using EvraLix.Containers;
using EvraLix.Interfaces;
using EvraLix.StringHelper;
using EvraLix.Translation;

namespace EvraLix.Telegrams
{
    /// <summary>
    /// A telegram the user put together, sent as a short or a long frame and stored with
    /// UserTelegramSerializer.
    /// </summary>
    public class UserTelegram : Telegram, ILongFrame, IShortFrame
    {
        #region public properties
        /// <summary>
        /// CField as hex text for the editor; text that is not exactly one hex byte throws.
        /// </summary>
        [XmlIgnore]
        public string CFieldText
        {
            get { return StringHelper.StringHelper.ConvertToHexString(CField); }
            set { CField = StringHelper.StringHelper.ConvertHexStringWithSpaceToByteArray(value).Single(); }
        }

        [XmlIgnore]
        public string CIFieldText
        {
            get { return StringHelper.StringHelper.ConvertToHexString(CIField); }
            set { CIField = StringHelper.StringHelper.ConvertHexStringWithSpaceToByteArray(value).Single(); }
        }

        /// <summary>
        /// The bytes of the first record as hex text with spaces; text that is not hex throws.
        /// </summary>
        [XmlIgnore]
        public string DataText
        {
            get
            {
                if (Data.Count == 0 || Data[0].Data == null)
                {
                    return string.Empty;
                }
                return Data[0].Data.ToArray().ConvertToHexStringWithSpace().TrimStart();
            }
            set
            {
                if (Data.Count == 0)
                {
                    Data.Add(new MBusData());
                }
                Data[0].Data = StringHelper.StringHelper.ConvertHexStringWithSpaceToByteArray(value);
            }
        }
        #endregion

        #region constructor
        public UserTelegram()
        {
            Data = new List<MBusData>();
        }
        #endregion

        #region ITelegram interface
        public string Name { get; set; }

        public string Description
        {
            get { return TranslationManager.Instance.TranslationProvider.Translate("userTelegrams") as string; }
        }

        public TelegrammTypeEnum TelegrammType { get; set; }

        public byte CField { get; set; }

        public byte CIField { get; set; }

        public UIElement GetUserControl()
        {
            return null;
        }
        #endregion

        #region ILongFrame inteface
        public List<MBusData> Data { get; set; }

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
