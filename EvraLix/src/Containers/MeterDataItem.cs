/*
 * Describes one value read from a meter and turns it into display text. Value formats the
 * underlying IMBusValue according to MBusValueFormat, either as a number scaled by ValueMultiplier
 * or as a date decoded from the integer's bytes. ValueText, NameText and TariffText add the unit,
 * a translated maximum or minimum prefix, and a translated tariff label around it.
 */
namespace EvraLix.Containers
{
    using System;
    using System.Text;

    using EvraLix.M_BUS;

    [Serializable]
    public class MeterDataItem
    {
        /// <summary>
        /// MBusValue stays null, so Value returns an empty string until one is assigned.
        /// </summary>
        public MeterDataItem()
        {
            this.Name = string.Empty;
            this.ValueMultiplier = 0;
            this.MBusValueFormat = MBusValueFormat.NormalValue;
            this.UnitName = string.Empty;
        }

        #region properties

        public ValueType ValueType { get; set; }
        public string Name { get; set; }

        public string NameText
        {
            get
            {
                string typeText = string.Empty;
                // Only the maximum and minimum types get a prefix, giving the translated word, a
                // space, then Name; every other type yields Name unchanged.
                switch (this.ValueType)
                {
                    case ValueType.MaximumValue:
                        typeText = Translation.TranslationManager.Instance.Translate("maximum") as string;
                        typeText += " ";
                        break;
                    case ValueType.MininumValue:
                        typeText = Translation.TranslationManager.Instance.Translate("minimum") as string;
                        typeText += " ";
                        break;
                }
                typeText += this.Name;
                return typeText;
            }
        }

        public MBusValueFormat MBusValueFormat { get; set; }

        public string Value
        {
            get 
            {
                
                // With no MBusValue the text is empty regardless of format, so ValueText is then
                // just a space followed by the unit name.
                if (MBusValue == null)
                {
                    return string.Empty;
                }
                else
                {
                    switch (this.MBusValueFormat)
                    {
                        case MBusValueFormat.NormalValue:
                            return this.MBusValue.GetValue(this.ValueMultiplier);

                        case MBusValueFormat.DateTimeTypeF:
                            string stringValue;
                            try
                            {
                                // Each date format takes the value as an integer via GetValueAsInt
                                // with the multiplier, turns it into bytes with BitConverter in
                                // the machine's byte order, and hands those bytes to the matching
                                // MBusHelper converter. Any exception is caught and replaced by a
                                // fixed message, so a bad value never escapes the getter.
                                DateTime dateValue = MBusHelper.ConvertSystemTimeTypeFToDateTime(BitConverter.GetBytes(this.MBusValue.GetValueAsInt( this.ValueMultiplier)));
                                stringValue = dateValue.ToString();
                            }
                            catch
                            {
                                stringValue = "error converting DateTime Type F";
                            }
                            return stringValue;

                        case MBusValueFormat.DateTimeTypeG:
                            try
                            {
                                DateTime dateValue = MBusHelper.ConvertSystemTimeTypeGToDateTime(BitConverter.GetBytes(this.MBusValue.GetValueAsInt(this.ValueMultiplier)));
                                stringValue = dateValue.ToShortDateString();
                            }
                            catch
                            {
                                stringValue = "error converting Date Type G";
                            }
                            return stringValue;

                        case MBusValueFormat.DateTimeTypeI:
                            try
                            {
                                DateTime dateValue = MBusHelper.ConvertSystemTimeTypeIToDateTime(BitConverter.GetBytes(this.MBusValue.GetValueAsInt(this.ValueMultiplier)));
                                stringValue = dateValue.ToString();
                            }
                            catch
                            {
                                stringValue = "error converting Date Type I";
                            }
                            return stringValue;

                        case MBusValueFormat.DateTimeTypeJ:
                            try
                            {
                                DateTime dateValue = MBusHelper.ConvertSystemTimeTypeJToDateTime(BitConverter.GetBytes(this.MBusValue.GetValueAsInt(this.ValueMultiplier)));
                                stringValue = dateValue.ToString();
                            }
                            catch
                            {
                                stringValue = "error converting Date Type J";
                            }
                            return stringValue;

                    }
                    // Reached for any format that has no case of its own.
                    return "error";
                }
            }
        }

        public string ValueText
        {
            get
            {
                return this.Value + " " + this.UnitName;
            }
        }

        public string TariffText
        {
            get
            {
                // Tariffs 1 to 4 give the translated "tariff" word followed by the number; 0 and
                // any other value give an empty string, so tariff 5 shows no label.
                switch (this.Tariff)
                {
                    case 0:
                        return string.Empty;
                    case 1:
                        return Translation.TranslationManager.Instance.Translate("tariff") as string + " 1";

                    case 2:
                        return Translation.TranslationManager.Instance.Translate("tariff") as string + " 2";

                    case 3:
                        return Translation.TranslationManager.Instance.Translate("tariff") as string + " 3";

                    case 4:
                        return Translation.TranslationManager.Instance.Translate("tariff") as string + " 4";
                }
                return string.Empty;
            }
        }

        public IMBusValue MBusValue { get; set; }
        public int Tariff { get; set; }
        public long StorageNumber { get; set; }
        public int DeficeUnit { get; set; }
        public string UnitName { get; set; }
        public int ValueMultiplier { get; set; }
  
        #endregion
    }
}
