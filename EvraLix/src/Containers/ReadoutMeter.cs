/*
 * Holds one meter's readout (header, groups of data items and a time stamp) and appends it to
 * semicolon-separated text files. Export writes a translated header and then one row per data item
 * with name, tariff, value, unit and a time column. ExportDataloggerEntry instead writes all
 * values of one readout as a single row, adding a column header only when the file is new. Both
 * append to the file as UTF-16 text, and both flatten line breaks in values to commas.
 */
using EvraLix.StringHelper;
using EvraLix.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace EvraLix.Containers
{
    public class ReadoutMeter : INotifyPropertyChanged
    {
        private bool _isDataloggerReadout;

        public ReadoutMeter( Meter meter )
        {
            Meter = meter;
            MeterData = new List<MeterData>( );
            // Starts with one empty MeterData entry, so the collection is not empty before data is
            // filled in.
            MeterData.Add( new MeterData( ) );
            // The time stamp is the moment of construction until it is set; Export writes it for
            // readouts that are not datalogger readouts.
            MeterDataTime = DateTime.Now;
            MBusHeader = new MBusReadoutHeader( );
        }

        public Meter Meter { get; set; }

        public MBusReadoutHeader MBusHeader { get; set; }

        public ICollection<MeterData> MeterData { get; set; }

        public DateTime MeterDataTime { get; set; }

        /// <summary>
        /// Uses DateTime.ToString with the current culture.
        /// </summary>
        public string MeterDataTimeText
        {
            get
            {
                return MeterDataTime.ToString( );
            }
        }

        public bool IsDataloggerReadout
        {
            get
            {
                return _isDataloggerReadout;
            }
            set
            {
                _isDataloggerReadout = value;
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string name )
        {
            // Copying the handler first keeps a subscriber removed on another thread from turning
            // it null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion

        public void Export( string filePath )
        {
            // The true argument appends to an existing file, and Encoding.Unicode writes the text
            // as UTF-16.
            using( StreamWriter file = new StreamWriter( filePath, true, Encoding.Unicode, 512 ) )
            {
                // The header line is written on every call, so repeated exports to one file repeat
                // it before each data block.
                string headLine = TranslationManager.Instance.Translate( "name" ) as string;
                headLine += ";";
                headLine += TranslationManager.Instance.Translate( "tariff" ) as string;
                headLine += ";";
                headLine += TranslationManager.Instance.Translate( "value" ) as string;
                headLine += ";";
                headLine += TranslationManager.Instance.Translate( "unit" ) as string;
                headLine += ";";

                // Datalogger readouts label the last column as UTC time, and others as plain date
                // and time.
                if( IsDataloggerReadout )
                {
                    headLine += TranslationManager.Instance.Translate( "dateTimeUtc" ) as string;
                }
                else
                {
                    headLine += TranslationManager.Instance.Translate( "dateTime" ) as string;
                }
                file.WriteLine( headLine );
                foreach( var item in MeterData )
                {
                    foreach( var dataItem in item.MeterDataItems )
                    {
                        string line = dataItem.NameText;
                        line += ";";
                        line += dataItem.Tariff.ToString( );
                        line += ";";
                        // Line breaks inside a value become commas so each data item stays on one
                        // line of the file.
                        if( dataItem.Value.Contains( '\n' ) )
                        {
                            line += dataItem.Value.Replace( '\n', ',' );
                        }
                        else
                        {
                            line += dataItem.Value;
                        }
                        line += ";";
                        line += dataItem.UnitName;
                        line += ";";
                        if( IsDataloggerReadout )
                        {
                            // Every row of a datalogger readout takes its time from the tenth item
                            // (index 9) of its own MeterData group. Each group therefore needs at
                            // least ten items, or ElementAt throws ArgumentOutOfRangeException.
                            line += item.MeterDataItems.ElementAt( 9 ).Value; // For Datalogger entries
                        }
                        else
                        {
                            line += MeterDataTimeText;
                        }
                        file.WriteLine( line );
                    }
                }
                file.Flush( );
                file.Close( );
            }
        }

        public void ExportDataloggerEntry( string filePath )
        {
            
            // Checked before the StreamWriter opens, because opening in append mode creates the
            // file and the check would then always find it.
            var fileExits = File.Exists( filePath );
            using( StreamWriter file = new StreamWriter( filePath, true, Encoding.Unicode, 512 ) )
            {
                if( !fileExits )
                {
                    string headLine = "";
                    foreach( var item in MeterData )
                    {
                        foreach( var dataItem in item.MeterDataItems )
                        {
                            headLine += dataItem.NameText;
                            if( dataItem.UnitName?.Length > 0 )
                            {
                                // Energy units get the tariff in the header: name Energy, unit kWh
                                // and tariff 1 give "Energy Tarif 1 [kWh];". Items without a unit
                                // get only their name.
                                if( dataItem.UnitName.Contains("Wh") || dataItem.UnitName.Contains("varh") )
                                {
                                    headLine += " Tarif ";
                                    headLine += dataItem.Tariff.ToString( );
                                }
                                headLine += " [";
                                headLine += dataItem.UnitName;
                                headLine += "]";
                            }
                            headLine += ";";
                        }
                    }
                    file.WriteLine( headLine );


                }
                // Values are written in the same nested order as the header, so the columns line
                // up only while each readout has the same groups and items in the same order.
                string dataLine = "";
                foreach( var item in MeterData )
                {
                    foreach( var dataItem in item.MeterDataItems )
                    {
                        if( dataItem.Value.Contains( '\n' ) )
                        {
                            dataLine += dataItem.Value.Replace( '\n', ',' );
                        }
                        else
                        {
                            dataLine += dataItem.Value;
                        }
                        dataLine += ";";
                    }
                }
                file.WriteLine( dataLine );
                file.Flush( );
                file.Close( );
            }
        }
    }
}
