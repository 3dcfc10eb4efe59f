/*
 * Keeps one process-wide collection of parameter sets and tracks which set is selected, saving
 * that choice as an index in GlobalSettings. The lazily built instance loads the sets through
 * ParameterSetSerializer and pads any loaded set that is shorter than a freshly initialized
 * reference set. It then restores the last selected index. When nothing was loaded, it creates
 * three built-in sets whose active entries are switched on by fixed positions, so those positions
 * depend on the order InitParameterSet produces. Callers then read BytesUsed, the summed length of
 * the selected set's active entries, and GetParameterSetId, a hex bitmap of which positions are
 * active.
 */
using EvraLix.Containers.EMU;


using EvraLix.Serialization;

using EvraLix.Settings;

using EvraLix.StringHelper;

using System;

using System.Collections.Generic;


using System.Linq;




namespace EvraLix.Handlers
{
    public class ParameterHandler
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read, which then runs
        /// the constructor once.
        /// </summary>
        private static ParameterHandler _parameterHandler;

        /// <summary>
        /// Backing field of SelectedParameterSet; it is written even when the setter finds no
        /// matching set to remember.
        /// </summary>
        private AllaLix _parameterSet;

        /// <summary>
        /// Filled in the constructor; the selection setter walks it, so it must be non-null before
        /// any set is selected.
        /// </summary>
        public ICollection<AllaLix> ParameterSets { get; set; }





        /// <summary>
        /// The set whose active entries drive BytesUsed and GetParameterSetId; null until the
        /// constructor restores or creates one.
        /// </summary>
        public AllaLix SelectedParameterSet
        {
            get
            {
                return _parameterSet;
            }
            set
            {
                _parameterSet = value;

                // store selected parameter set for next sessions

                int i = 0;
                // Finds the position of the new value by a linear scan with == and saves that
                // position, so the next session's constructor can restore it. A value not in the
                // collection, including null, leaves the stored index unchanged. For example,
                // selecting the third set writes 2.
                foreach (AllaLix parm in ParameterSets)
                {
                    if (_parameterSet == parm)
                    {
                        GlobalSettings.Default.LastSelectedParameterSetIndex = i;
                        GlobalSettings.Default.Save();
                        // Stops at the first match, so if the same set appears twice the lower
                        // position is stored.
                        return;
                    }
                    i++;
                }
            }
        }



        /// <summary>
        /// Builds the handler on first access and returns the same object afterwards, so the
        /// constructor's loading and default-set creation happen once per process.
        /// </summary>
        public static ParameterHandler Instance
        {
            get
            {
                if (_parameterHandler == null)
                {
                    _parameterHandler = new ParameterHandler();
                }

                return _parameterHandler;
            }
        }



        /// <summary>
        /// Private so that all access goes through Instance. The empty-collection branch comes
        /// after the restore attempt, which selects nothing when the collection is empty, so the
        /// built-in sets decide the selection in that case.
        /// </summary>
        private ParameterHandler()
        {
            // The loader's collection is used as is, so it must accept Add for the padding and
            // default-set code below.
            ParameterSets = ParameterSetSerializer.LoadParameterSets();

            // A throwaway set initialized to the current full parameter list, used only as the
            // length and base-parameter template for padding.
            AllaLix refParmSet = new AllaLix();
            refParmSet.InitParameterSet();

            foreach (AllaLix parmSet in ParameterSets)
            {
                // Padding is positional: a loaded set's first entries are taken to line up with
                // the reference order, and only the missing tail is appended. For example, a
                // loaded set of 130 entries against a reference of 138 gets positions 130 through
                // 137 copied from the reference. A set that is already as long or longer is left
                // as is.
                if (parmSet.Parameters.Count() < refParmSet.Parameters.Count())
                {
                    for (int i = parmSet.Parameters.Count(); i < refParmSet.Parameters.Count(); i++)
                    {
                        // Each set gets its own inactive entry for the reference set's base
                        // parameter, so activating it in one set leaves the others alone.
                        EmuParameter parameter = new EmuParameter { BaseParameter = refParmSet.Parameters.ElementAt(i).BaseParameter };
                        parmSet.Parameters.Add(parameter);
                    }
                }
            }


            // Restores the selection made in an earlier session through the setter, which writes
            // the same index back to settings.
            int parameterSetIndex = GlobalSettings.Default.LastSelectedParameterSetIndex;

            // An index past the end, such as a stored 3 when only two sets loaded, selects nothing
            // here. SelectedParameterSet then stays null unless the empty-collection branch below
            // creates a set.
            if (ParameterSets.Count > parameterSetIndex)
            {
                SelectedParameterSet = ParameterSets.ElementAt(parameterSetIndex);
            }

            // The three built-in sets are created only when no sets were loaded; any loaded set,
            // even a single one, prevents them.
            if (ParameterSets.Count == 0)
            {
                AllaLix parameterSet = new AllaLix();
                parameterSet.Name = "Default parameter set";
                parameterSet.IsDefault = true;
                parameterSet.InitParameterSet();



                // The set must be added before it is selected, because the setter only saves an
                // index for a set it finds in ParameterSets; here it finds it at position 0.
                ParameterSets.Add(parameterSet);
                SelectedParameterSet = parameterSet;

                // Activation relies on InitParameterSet having already filled the list, since the
                // init methods address entries by position.
                InitDefaultParameters(parameterSet);





                // Second built-in set; it is added but not selected, so it sits at position 1.
                AllaLix setAllrounder2019 = new AllaLix();
                setAllrounder2019.Name = "Allrounder 2019";
                setAllrounder2019.IsDefault = true;
                setAllrounder2019.InitParameterSet();

                ParameterSets.Add(setAllrounder2019);

                InitParametersAllrounder2019(setAllrounder2019);





                // Third built-in set, at position 2 and not selected.
                AllaLix setProfessional2019 = new AllaLix();
                setProfessional2019.Name = "Professional 2019";
                setProfessional2019.IsDefault = true;
                setProfessional2019.InitParameterSet();

                ParameterSets.Add(setProfessional2019);

                InitParametersProfessional2019(setProfessional2019);
            }
        }

        /// <summary>
        /// Recomputed on every read, so it reflects IsActive changes made since the last read.
        /// </summary>
        public int BytesUsed
        {
            get
            {
                return CalculateteUsedBytes();
            }
        }

        /// <summary>
        /// Sums BaseParameter.Length over the selected set's active entries and returns 0 when
        /// nothing is selected. For example, three active entries of lengths 4, 4 and 2 give 10,
        /// whatever the inactive entries hold.
        /// </summary>
        private int CalculateteUsedBytes()
        {
            int cnt = 0;

            if (SelectedParameterSet == null)
            {
                return cnt;
            }

            foreach (EmuParameter parameter in SelectedParameterSet.Parameters)
            {
                if (parameter.IsActive)
                {
                    cnt += parameter.BaseParameter.Length;
                }
            }

            return cnt;
        }


        /// <summary>
        /// Writes every set in ParameterSets through the serializer.
        /// </summary>
        private void SaveParameterSets()
        {
            ParameterSetSerializer.ExportParameterSets(ParameterSets);
        }

        /// <summary>
        /// Switches on a fixed list of positions in a set produced by InitParameterSet; entries not
        /// listed keep the state they had. The highest position used is 137, so the list must hold
        /// at least 138 entries or ElementAt throws.
        /// </summary>
        private void InitDefaultParameters(AllaLix defaultParameterSet)
        {

            //-----------------------
            // Day entry
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(2).IsActive = true;
            //-----------------------
            // hour entry
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(12).IsActive = true;


            //-----------------------
            // Log. access Latest Counter
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(16).IsActive = true;



            //-----------------------
            // Access Day entry       1 <26h.Bit1> Rep1.K4.Msg1 [Access counter day entry]
            // <02h RepK4>
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(44).IsActive = true;


            //-----------------------
            // Access hour entry       1 <27h.Bit1> Rep1.K4.Msg0 per [Access counter day entry]
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(48).IsActive = true;



            /*
            Energy Registers:
            */


            //-----------------------
            // Forward Active Energy(01) 
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(73).IsActive = true;



            //-----------------------
            // Forward Active Tariff 1 & 2 Energy 
            // note: follows after each other
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(74).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(75).IsActive = true;



            //-----------------------
            // Reactive Active Energy (1) 
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(76).IsActive = true;


            //-----------------------
            // Reactive Tariff 1 & 2 Energy 
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(77).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(78).IsActive = true;



            //-----------------------
            // Instantaneous Power
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(79).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(80).IsActive = true;





            /*
            Registers Readout
            */

            //-----------------------
            //Instantaneous Power
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(96).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(97).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(98).IsActive = true;



            //-----------------------
            // Forward Active  
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(102).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(103).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(104).IsActive = true;


            //-----------------------
            //Reverse Active 
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(108).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(109).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(110).IsActive = true;



            //-----------------------
            // Forward Reactive 
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(114).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(115).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(116).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(117).IsActive = true;





            //-----------------------
            // B max reg
            //-----------------------
            defaultParameterSet.Parameters.ElementAt(130).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(131).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(132).IsActive = true;

            defaultParameterSet.Parameters.ElementAt(133).IsActive = true;
            defaultParameterSet.Parameters.ElementAt(134).IsActive = true;
            // 137 is switched on while 135 and 136 are not, so this set's bitmap ends with bit 1
            // of byte 17.
            defaultParameterSet.Parameters.ElementAt(137).IsActive = true;

        }





        /// <summary>
        /// Uses the same positional scheme as InitDefaultParameters. Compared with it, this set
        /// leaves out positions 2, 44, 48, 77 to 80, 102 to 104, 108 to 110 and 130 to 132, and
        /// adds 135.
        /// </summary>
        private void InitParametersAllrounder2019(AllaLix defaultSetAllrounder2019)
        {



            //--
            // timestamp of the latest meter reading 
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(12).IsActive = true;



            //-----------------------
            // Unix date/time Meter Access
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(16).IsActive = true;






            /*
             Energy Registers
            */


            //-----------------------
            // Forward Active Energy(01)
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(73).IsActive = true;



            //-----------------------
            //Forward Active Tariff 1 & 2 Energy
            //note: follows after each other
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(74).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(75).IsActive = true;



            //-----------------------
            //Reactive Active Energy (1) 
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(76).IsActive = true;







            /*
            Registers Readout
            */

            //-----------------------
            //Instantaneous Power
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(96).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(97).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(98).IsActive = true;





            //-----------------------
            //Forward Active Energy (returns AP_T4)
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(114).IsActive = true;


            //-----------------------
            //Forward Active Tariff 1 & 2 Energy
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(115).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(116).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(117).IsActive = true;




            //-----------------------
            // B max reg	
            //-----------------------
            defaultSetAllrounder2019.Parameters.ElementAt(133).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(134).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(135).IsActive = true;
            defaultSetAllrounder2019.Parameters.ElementAt(137).IsActive = true;


        }







        /// <summary>
        /// Compared with InitDefaultParameters, this set leaves out positions 2, 102 to 104 and 108
        /// to 110, and adds 28, 32, 60, 64, 84 and 135. It keeps the full 130 to 135 range plus
        /// 137.
        /// </summary>
        private void InitParametersProfessional2019(AllaLix defaultSetProfessional2019)
        {
            //-----------------------
            // extended identifier Message Time stamp bit <0Ch(bit8-12)>
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(12).IsActive = true;



            //-----------------------
            // Unix date/time Meter Access
            // note: follows after extended identifier Message Time stamp
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(16).IsActive = true;



            //-----------------------
            // Date/Time of the latest change of the Communication/Measurment profile
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(28).IsActive = true;



            //-----------------------
            // Credentials counter-message “Meter Access” 
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(32).IsActive = true;



            //-----------------------
            // Date/Time of the latest meter readings	
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(44).IsActive = true;


            //-----------------------
            // unix date/time of the latest meter readings according to the “Autem” standard	
            // note: follows after "Date/Time of the latest meter readings"
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(48).IsActive = true;



            //-----------------------
            // Date/Time of the latest change of the Communication/Measurment profile	
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(60).IsActive = true;



            //-----------------------
            // Credentials counter-message “with Datalogger data” (0x02)	
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(64).IsActive = true;





            /*
            Energy Registers:
            */


            //-----------------------
            // Forward Active Energy(01) 
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(73).IsActive = true;



            //-----------------------
            // Forward Active Tariff 1 & 2 Energy 
            // note: follows after each other
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(74).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(75).IsActive = true;



            //-----------------------
            // Reactive Active Energy (1) 
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(76).IsActive = true;


            //-----------------------
            // Reactive Tariff 1 & 2 Energy 
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(77).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(78).IsActive = true;



            //-----------------------
            // Instantaneous Power
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(79).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(80).IsActive = true;

            defaultSetProfessional2019.Parameters.ElementAt(84).IsActive = true;




            /*
            Registers Readout
            */

            //-----------------------
            //Instantaneous Power
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(96).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(97).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(98).IsActive = true;





            //-----------------------
            //  Forward Active Energy (returns AP_T4)
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(114).IsActive = true;


            //-----------------------
            //  Forward Active Tariff 1 & 2 Energy
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(115).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(116).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(117).IsActive = true;



            //-----------------------
            // B max reg	Requires Plugin
            //-----------------------
            defaultSetProfessional2019.Parameters.ElementAt(130).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(131).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(132).IsActive = true;

            defaultSetProfessional2019.Parameters.ElementAt(133).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(134).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(135).IsActive = true;
            defaultSetProfessional2019.Parameters.ElementAt(137).IsActive = true;
        }



        /// <summary>
        /// Encodes which positions of the selected set are active as an 18-byte bitmap, returned as
        /// hex text with spaces, or an empty string when nothing is selected. The bitmap has room
        /// for positions 0 to 143.
        /// </summary>
        public string GetParameterSetId()
        {
            byte[] b = new byte[18];

            for (int i = 0; i < b.Length; i++)
            {
                b[i] = 0;
            }

            // Reads through Instance rather than this; with the single instance these are the same
            // object.
            if (ParameterHandler.Instance.SelectedParameterSet == null)
            {
                return string.Empty;
            }

            for (int i = 0; i < ParameterHandler.Instance.SelectedParameterSet.Parameters.Count; i++)
            {
                if (ParameterHandler.Instance.SelectedParameterSet.Parameters.ElementAt(i).IsActive)
                {
                    // Position i lands in byte i / 8 at bit i % 8, least significant bit first.
                    // For example, position 12 sets bit 4 of byte 1 (0x10), and position 137 sets
                    // bit 1 of byte 17 (0x02).
                    int bytePos = i / 8;
                    int bitPos = i - bytePos * 8;
                    // OR keeps bits already set by lower positions in the same byte.
                    b[bytePos] |= (byte)(1 << bitPos);
                }

            }

            // Byte 0 comes first in the string, so the leftmost pair covers positions 0 to 7.
            return b.ToArray().ConvertToHexStringWithSpace();
        }
    }
}
