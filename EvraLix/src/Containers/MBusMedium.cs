/*
 * Maps a one-byte medium code to a display name taken through the translation manager. A static
 * list of predefined codes is built on first access to Mediums and serves two purposes. It is the
 * lookup table for GetMedium, and it is the source of names for instances made with the public
 * constructor. Those instances have no name of their own and resolve one by matching their Code
 * against the list.
 */
namespace EvraLix.Containers
{
    using System;
    using System.Collections.Generic;

    using EvraLix.Translation;

    [Serializable]
    public class MBusMedium
    {
        /// <summary>
        /// Translation key; null for instances not built from the predefined list.
        /// </summary>
        private string _name;

        /// <summary>
        /// Null until Mediums is first read; after that it holds the predefined media.
        /// </summary>
        static ICollection<MBusMedium> _mediums;


        public MBusMedium()
        {
        }

        private MBusMedium(byte code, string name)
        {
            _name = name;
            this.Code = code;
        }

        public byte Code { get; set; }

        public string Name
        {
            get
            {
                // With no key of its own, the instance returns the name of the predefined entry
                // with the same Code. If no entry matches, the loop falls through and null is
                // passed to the translator.
                if (_name == null) // find medium with predefined code and take name
                {
                    foreach (MBusMedium medium in Mediums)
                    {
                        if (medium.Code == Code)
                        {
                            return medium.Name;
                        }
                    }
                }
                return TranslationManager.Instance.Translate(_name) as string;
            }
        }

        /// <summary>
        /// return a medium object with the code.. if code is not found, this method returns a new medium with the default code.
        /// </summary>
        /// <param name="code">medium code</param>
        /// <returns>medium instance</returns>
        public static MBusMedium GetMedium(byte code)
        {
            // Example: code 0x12 is not listed (0x10 to 0x14 are absent), so a new medium with
            // Code 0 comes back, and its Name resolves through the entry for 0x00, "other".
            foreach (MBusMedium medium in MBusMedium.Mediums)
            {
                if (medium.Code == code)
                {
                    return medium;
                }
            }

            return new MBusMedium();
        }

        public override string ToString()
        {
            return Name;
        }


        public static ICollection<MBusMedium> Mediums
        {
            get
            {
                if (_mediums == null)
                {
                    LoadAllMediums();
                }
                return _mediums; 
            }
        }

        /// <summary>
        /// Replaces _mediums with a fresh list of the fixed code and key pairs; each name is a
        /// translation key, not display text.
        /// </summary>
        private static void LoadAllMediums()
        {
            _mediums = new List<MBusMedium>();
            _mediums.Add(new MBusMedium(0x00, "other"));
            _mediums.Add(new MBusMedium(0x01, "oil"));
            _mediums.Add(new MBusMedium(0x02, "electricity"));
            _mediums.Add(new MBusMedium(0x03, "gas"));
            _mediums.Add(new MBusMedium(0x04, "heat"));
            _mediums.Add(new MBusMedium(0x05, "stream"));
            _mediums.Add(new MBusMedium(0x06, "warmWater"));
            _mediums.Add(new MBusMedium(0x07, "water"));
            _mediums.Add(new MBusMedium(0x08, "heatCostAllocator"));
            _mediums.Add(new MBusMedium(0x09, "compressedAir"));
            _mediums.Add(new MBusMedium(0x0A, "coolingLoadMeterOutlet"));
            _mediums.Add(new MBusMedium(0x0B, "coolingLoadMeterInlet"));
            _mediums.Add(new MBusMedium(0x0C, "heatInlet"));
            _mediums.Add(new MBusMedium(0x0D, "heatCoolingLoadMeter"));
            _mediums.Add(new MBusMedium(0x0E, "busSystemComponent"));
            _mediums.Add(new MBusMedium(0x0F, "unknownMedium"));
            _mediums.Add(new MBusMedium(0x15, "hotWater"));
            _mediums.Add(new MBusMedium(0x16, "coldWater"));
            _mediums.Add(new MBusMedium(0x17, "dualRegisterWaterMeter"));
            _mediums.Add(new MBusMedium(0x18, "pressure"));
            _mediums.Add(new MBusMedium(0x19, "adConverter"));

        }
    }
}
