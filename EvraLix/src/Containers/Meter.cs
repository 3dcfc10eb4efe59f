/*
 * Holds the settings and readout status of one meter and reports changes to its displayed
 * properties through INotifyPropertyChanged. The constructor fills in defaults through the same
 * setters, so the default secondary address also passes validation. PrimaryAddress and the three
 * index properties raise no change event, and the Baudrate default is written straight to its
 * field.
 */
namespace EvraLix.Containers
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using EvraLix.M_BUS;
    using EvraLix.Containers;
    using EvraLix.Translation;

    [Serializable]
    public class Meter : INotifyPropertyChanged
    {
        private string _secondaryAddress;
        private int _baudrate;
        private int _startIndex;
        private int _currentIndex;
        private int _endIndex;
        private string _name;
        private MBusMedium _medium;
        private MeterReadoutState _readoutState;
        private string _manufacturer;

        #region constructor

        public Meter()
            : base()
        {
            // The default name is the translated text for the key "meter", fixed at construction,
            // so a later language change does not update it.
            _name = TranslationManager.Instance.Translate("meter") as string;
            this.PrimaryAddress = 0x00;
            this.StartIndex = 0;
            this.EndIndex = 0;
            this.SecondaryAddress = "00000000";
            this.Manufacturer = string.Empty;
            this.Medium = MBusMedium.GetMedium(0x02); // electricity
            _baudrate = 2400;
            this.ReadoutState = MeterReadoutState.MeterReadoutStateNone;
        }

        #endregion

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Not validated and raises no event; any byte value is accepted.
        /// </summary>
        public byte PrimaryAddress { get; set; }

        public string SecondaryAddress
        {
            get { return _secondaryAddress; }
            set
            {
                // An invalid value throws ApplicationException with the validator's message before
                // the event is raised, and the previous address stays in place.
                string errorMessage = string.Empty;
                if (M_BUS.MBusValidator.ValidateSecondaryAddress(value, out errorMessage))
                {
                    _secondaryAddress = value;
                }
                else
                {
                    throw new ApplicationException(errorMessage);
                }
                OnPropertyChanged("SecondaryAddress");
            }
        }

        public string Manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; OnPropertyChanged("Manufacturer"); }
        }

        public MBusMedium Medium
        {
            get { return _medium; }
            set { _medium = value; OnPropertyChanged("Medium"); }
        }

        public int Baudrate
        {
            get { return _baudrate; }
            set { _baudrate = value; OnPropertyChanged("Baudrate"); }
        }

        public MeterReadoutState ReadoutState
        {
            get { return _readoutState; }
            set { _readoutState = value; OnPropertyChanged("ReadoutState"); }
        }

        public int StartIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }

        public int EndIndex
        {
            get { return _endIndex; }
            set { _endIndex = value; }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        #endregion

    }
}
