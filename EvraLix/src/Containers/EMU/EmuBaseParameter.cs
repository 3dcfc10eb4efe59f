/*
 * Builds and caches one ordered catalogue of entries, each pairing a display name with an integer
 * length. GetAll fills a static list on its first call, in a fixed order set by its sequence of
 * Add calls. Names come either straight from TranslationManager keys or from two private builders.
 * The builders join translated fragments chosen by private enum values for energy or measurement
 * kind, direction, phase and tariff. Later calls return the same list without rebuilding it, so
 * every name keeps the text the translation lookups returned during that first call.
 */
using EvraLix.Translation;
using System;
using System.Collections.Generic;

namespace EvraLix.Containers.EMU
{
    /// <summary>
    /// Each instance carries only a name and a length. The shared catalogue of instances is
    /// produced by the static GetAll, which uses the private constructor. Outside code can also
    /// create standalone instances through the public constructor and set both properties.
    /// </summary>
    public class EmuBaseParameter
    {
        /// <summary>
        /// Selects an optional prefix in GetParameterName. MinValue adds the "minimum" text and
        /// MaxValue adds the "maximum" text. NormalValue matches no case there, so it adds nothing.
        /// </summary>
        private enum ParameterValueType { NormalValue, MinValue, MaxValue }
        /// <summary>
        /// Picks the leading word in GetEnergyParameterName ("activeEnergy" or "reactiveEnergy").
        /// The choice also decides how FlowDirectionType is worded after it.
        /// </summary>
        private enum EnergyType { ActiveEnergy, ReactiveEnergy }
        /// <summary>
        /// Picks the measurement word in GetParameterName. ReactiePower is looked up with the key
        /// "reactivePower". Each other member maps to the key of the same name with a lowercase
        /// first letter.
        /// </summary>
        private enum ParameterType { ActivePower, ReactiePower, ApparentPower, Voltage, PhaseToPhaseVoltage, Current, FormFactor }
        /// <summary>
        /// In GetEnergyParameterName, Import and Export become "import"/"export" for active energy
        /// but "inductive"/"capacitive" for reactive energy. GetParameterName does not take this
        /// value at all.
        /// </summary>
        private enum FlowDirectionType { Import, Export }
        /// <summary>
        /// PhaseTotal matches no case in either builder, so a total entry's name carries no phase
        /// part. The three phase-pair members are handled only by GetParameterName.
        /// GetEnergyParameterName ignores them, just as it ignores PhaseTotal.
        /// </summary>
        private enum PhaseType { PhaseL1, PhaseL2, PhaseL3, PhaseTotal, PhaseL1L2, PhaseL2L3, PhaseL3L1 }
        /// <summary>
        /// Tariff1 to Tariff4 append the "tariff" text followed by a space and the digit 1 to 4.
        /// AllTariffs matches no case, so entries that are not tariff-specific get no tariff part.
        /// </summary>
        private enum TariffType { Tariff1, Tariff2, Tariff3, Tariff4, AllTariffs }
        /// <summary>
        /// Holds the catalogue once built. It stays null until the first GetAll call, and that null
        /// check is the only thing that decides whether the list is built. It is a static field, so
        /// all callers share this one list.
        /// </summary>
        private static ICollection<EmuBaseParameter> _parameterSets = null;

        /// <summary>
        /// Display text for the entry. For catalogue entries it is a translated string, or a
        /// concatenation of translated pieces. A direct `as string` lookup that does not yield a
        /// string leaves it null.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Integer length paired with the name. In the catalogue, each per-phase entry is two
        /// larger than the matching total entry: 9 vs 7 for active energy per tariff, 10 vs 8 for
        /// reactive energy, and 8 vs 6 for active power and current.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Leaves Name null and Length 0. This gives outside code a way to create and fill an
        /// instance itself, since the constructor that sets both is private.
        /// </summary>
        public EmuBaseParameter()
        {

        }

        /// <summary>
        /// Used only by GetAll to fill the catalogue. It stores the given name and length
        /// unchanged, without checking for null, empty text or a negative length.
        /// </summary>
        private EmuBaseParameter(string name, int length)
        {
            Name = name;
            Length = length;
        }

        /// <summary>
        /// Composes an energy entry's name from up to four translated pieces, in a fixed order:
        /// energy kind plus direction, then phase, then tariff. Phase and tariff parts each bring
        /// their own leading space, so a value that adds nothing leaves no extra space. Example:
        /// ActiveEnergy, Import, PhaseL1, Tariff1 yields the "activeEnergy" text, a space, the
        /// "import" text, a space, the "phaseL1" text, a space, the "tariff" text and " 1".
        /// ActiveEnergy, Import, PhaseTotal, AllTariffs stops after the "import" text.
        /// </summary>
        private static string GetEnergyParameterName(EnergyType energyType, FlowDirectionType direction, PhaseType phaseType, TariffType tariff)
        {
            // Starts empty so every later step can append. An enum value matched by no case simply
            // contributes nothing.
            string paraName = string.Empty;

            // The direction word is nested inside each energy kind because the same Import/Export
            // value is worded differently for active and reactive energy.
            switch (energyType)
            {
                case EnergyType.ActiveEnergy:
                    paraName = TranslationManager.Instance.Translate("activeEnergy") as string;
                    paraName += " ";
                    switch (direction)
                    {
                        case FlowDirectionType.Import:
                            paraName += TranslationManager.Instance.Translate("import") as string;
                            break;
                        case FlowDirectionType.Export:
                            paraName += TranslationManager.Instance.Translate("export") as string;
                            break;
                    }
                    break;
                case EnergyType.ReactiveEnergy:
                    // For reactive energy, Import is worded with the "inductive" key and Export
                    // with the "capacitive" key, instead of the import/export keys used for active
                    // energy.
                    paraName = TranslationManager.Instance.Translate("reactiveEnergy") as string;
                    paraName += " ";
                    switch (direction)
                    {
                        case FlowDirectionType.Import:
                            paraName += TranslationManager.Instance.Translate("inductive") as string;
                            break;
                        case FlowDirectionType.Export:
                            paraName += TranslationManager.Instance.Translate("capacitive") as string;
                            break;
                    }
                    break;
            }

            // Only the three single phases add text here. PhaseTotal and the phase-pair values add
            // nothing, which is how the totals at the top of the catalogue end up with no phase
            // part.
            switch (phaseType)
            {
                case PhaseType.PhaseL1:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL1") as string;
                    break;
                case PhaseType.PhaseL2:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL2") as string;
                    break;
                case PhaseType.PhaseL3:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL3") as string;
                    break;
            }

            // The tariff number is written as a literal digit after the translated word, so only
            // the word "tariff" itself is translated.
            switch (tariff)
            {
                case TariffType.Tariff1:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 1";
                    break;
                case TariffType.Tariff2:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 2";
                    break;
                case TariffType.Tariff3:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 3";
                    break;
                case TariffType.Tariff4:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 4";
                    break;
            }

            // Each `as string` lookup that returns a non-string contributes nothing to the
            // concatenation, because appending null to a string adds no characters.
            return paraName;
        }

        /// <summary>
        /// Gives the name of the entry that goes with a minimum or maximum value. It is the
        /// GetParameterName result for the same arguments, followed by a space and the "dateTime"
        /// text. In the catalogue, every entry named this way has Length 9.
        /// </summary>
        private static string GetParameterDateTimeName(ParameterValueType valueType, ParameterType parameterType, PhaseType phaseType, TariffType tariffType)
        {
            return GetParameterName(valueType, parameterType, phaseType, tariffType) + " " + (TranslationManager.Instance.Translate("dateTime") as string);
        }

        /// <summary>
        /// Composes a measurement name in four steps: optional minimum/maximum prefix, measurement
        /// word, phase, then tariff. The prefix and the measurement word each end with their own
        /// trailing space, while the phase and tariff parts each start with a leading space.
        /// Example: MaxValue, ActivePower, PhaseL1, AllTariffs appends the "maximum" text and a
        /// space, then the "activePower" text and a space, then a space and the "phaseL1" text. The
        /// tariff adds nothing.
        /// </summary>
        private static string GetParameterName(ParameterValueType valueType, ParameterType parameterType, PhaseType phaseType, TariffType tariffType)
        {
            // Starts empty so each switch can append. With NormalValue, the first appended text is
            // the measurement word.
            string paraName = string.Empty;

            // NormalValue matches no case, so plain readings have no prefix. Only MinValue and
            // MaxValue add one.
            switch (valueType)
            {
                case ParameterValueType.MinValue:
                    paraName += TranslationManager.Instance.Translate("minimum") as string;
                    paraName += " ";
                    break;
                case ParameterValueType.MaxValue:
                    paraName += TranslationManager.Instance.Translate("maximum") as string;
                    paraName += " ";
                    break;
            }

            // Every ParameterType member has a case here, so the measurement word is always
            // present. Each case appends a space after the word, whether or not phase or tariff
            // text follows.
            switch (parameterType)
            {
                case ParameterType.ActivePower:
                    paraName += TranslationManager.Instance.Translate("activePower") as string;
                    paraName += " ";
                    break;
                case ParameterType.ReactiePower:
                    paraName += TranslationManager.Instance.Translate("reactivePower") as string;
                    paraName += " ";
                    break;
                case ParameterType.ApparentPower:
                    paraName += TranslationManager.Instance.Translate("apparentPower") as string;
                    paraName += " ";
                    break;
                case ParameterType.Voltage:
                    paraName += TranslationManager.Instance.Translate("voltage") as string;
                    paraName += " ";
                    break;
                case ParameterType.PhaseToPhaseVoltage:
                    paraName += TranslationManager.Instance.Translate("phaseToPhaseVoltage") as string;
                    paraName += " ";
                    break;
                case ParameterType.Current:
                    paraName += TranslationManager.Instance.Translate("current") as string;
                    paraName += " ";
                    break;
                case ParameterType.FormFactor:
                    paraName += TranslationManager.Instance.Translate("formFactor") as string;
                    paraName += " ";
                    break;
            }

            // Unlike the energy builder, this one also covers the phase pairs L1L2, L2L3 and L3L1,
            // which the catalogue uses for the PhaseToPhaseVoltage entries. PhaseTotal still adds
            // nothing.
            switch (phaseType)
            {
                case PhaseType.PhaseL1:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL1") as string;
                    break;
                case PhaseType.PhaseL2:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL2") as string;
                    break;
                case PhaseType.PhaseL3:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL3") as string;
                    break;
                case PhaseType.PhaseL1L2:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL1L2") as string;
                    break;
                case PhaseType.PhaseL2L3:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL2L3") as string;
                    break;
                case PhaseType.PhaseL3L1:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("phaseL3L1") as string;
                    break;
            }

            // Same wording as the energy builder: the translated "tariff" word and a literal
            // digit. In the catalogue, the only entries here that use a specific tariff are the
            // maximum active power totals.
            switch (tariffType)
            {
                case TariffType.Tariff1:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 1";
                    break;
                case TariffType.Tariff2:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 2";
                    break;
                case TariffType.Tariff3:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 3";
                    break;
                case TariffType.Tariff4:
                    paraName += " ";
                    paraName += TranslationManager.Instance.Translate("tariff") as string;
                    paraName += " 4";
                    break;
            }

            // Returned as built. No trimming is done, so the spaces added by the steps above
            // remain part of the name.
            return paraName;
        }

        /// <summary>
        /// Returns the shared catalogue, creating it on the first call. Callers receive the list
        /// object itself, not a copy. Adding, removing or editing entries through the returned
        /// reference changes what every later caller of GetAll sees. Entry order is the order of
        /// the Add calls below, and nothing here sorts or removes duplicates.
        /// </summary>
        public static ICollection<EmuBaseParameter> GetAll()
        {
            // Building happens only while the field is null. Once assigned, later calls skip
            // straight to the return, and the translation lookups are not repeated.
            if (_parameterSets == null)
            {
                // The field is assigned before the first Add. The list is therefore already
                // non-null while it is still being filled.
                _parameterSets = new List<EmuBaseParameter>();
                // The first five entries use a single translation key as their whole name, with
                // lengths 22, 6, 6, 7 and 6.
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("parameterSetIdentification") as string, 22));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("dateTime") as string, 6));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("fabricationNo") as string, 6));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("customerNumber") as string, 7));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("onTime") as string, 6));
                // Totals for both energy kinds and both directions: PhaseTotal and AllTariffs add
                // no phase or tariff text. Active totals have Length 6 and reactive totals Length
                // 8.
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.AllTariffs), 6));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.AllTariffs), 6));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.AllTariffs), 8));
                //Tariff 1
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff1), 7));
                //Tariff 2
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff2), 7));
                //Tariff 3
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff3), 7));
                //Tariff 4
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff4), 7));
                //Export Tariff 1
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff1), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff1), 7));
                //Export Tariff 2
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff2), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff2), 7));
                //Export Tariff 3
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff3), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff3), 7));
                //Export Tariff 4
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff4), 9));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ActiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff4), 7));
                //Reactive Tariff 1 Import
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff1), 8));
                //Reactive Tariff 2 Import
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff2), 8));
                //Reactive Tariff 3 Import
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff3), 8));
                //Reactive Tariff 4 Import
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL1, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL2, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseL3, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Import, PhaseType.PhaseTotal, TariffType.Tariff4), 8));
                //Reactive Tariff 1 Export
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff1), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff1), 8));
                //Reactive Tariff 2 Export
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff2), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff2), 8));
                //Reactive Tariff 3 Export
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff3), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff3), 8));
                //Reactive Tariff 4 Export
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL1, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL2, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseL3, TariffType.Tariff4), 10));
                _parameterSets.Add(new EmuBaseParameter(GetEnergyParameterName(EnergyType.ReactiveEnergy, FlowDirectionType.Export, PhaseType.PhaseTotal, TariffType.Tariff4), 8));
                //Current Power
                //Actual Power
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ActivePower, PhaseType.PhaseL1, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ActivePower, PhaseType.PhaseL2, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ActivePower, PhaseType.PhaseL3, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.AllTariffs), 6));

                // Reactive and apparent power share the same lengths: 10 for each phase and 8 for
                // the total.
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ReactiePower, PhaseType.PhaseL1, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ReactiePower, PhaseType.PhaseL2, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ReactiePower, PhaseType.PhaseL3, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ReactiePower, PhaseType.PhaseTotal, TariffType.AllTariffs), 8));

                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ApparentPower, PhaseType.PhaseL1, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ApparentPower, PhaseType.PhaseL2, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ApparentPower, PhaseType.PhaseL3, TariffType.AllTariffs), 10));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.ApparentPower, PhaseType.PhaseTotal, TariffType.AllTariffs), 8));

                //Actual Power max values
                //Tariff 1
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.Tariff1), 7));
                //Tariff 2
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.Tariff2), 7));
                //Tariff 3
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.Tariff3), 7));
                //Tariff 4
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.Tariff4), 7));
                //Total
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseTotal, TariffType.AllTariffs), 6));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL1, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL2, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL3, TariffType.AllTariffs), 8));
                //DateTime of max values
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL1, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL2, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.ActivePower, PhaseType.PhaseL3, TariffType.AllTariffs), 9));

                //Actual Voltage
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Voltage, PhaseType.PhaseL1, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Voltage, PhaseType.PhaseL2, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Voltage, PhaseType.PhaseL3, TariffType.AllTariffs), 7));

                // The phase-pair values work only because GetParameterName handles them. Passed to
                // the energy builder, they would add no phase text.
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.PhaseToPhaseVoltage, PhaseType.PhaseL1L2, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.PhaseToPhaseVoltage, PhaseType.PhaseL2L3, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.PhaseToPhaseVoltage, PhaseType.PhaseL3L1, TariffType.AllTariffs), 7));

                //Voltage minimum values
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL1, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL2, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL3, TariffType.AllTariffs), 7));
                //Date time
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL1, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL2, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Voltage, PhaseType.PhaseL3, TariffType.AllTariffs), 9));

                //Voltage maximum values
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL1, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL2, TariffType.AllTariffs), 7));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL3, TariffType.AllTariffs), 7));
                //Date Time
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL1, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL2, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Voltage, PhaseType.PhaseL3, TariffType.AllTariffs), 9));
                //Actual Current
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Current, PhaseType.PhaseL1, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Current, PhaseType.PhaseL2, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Current, PhaseType.PhaseL3, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.Current, PhaseType.PhaseTotal, TariffType.AllTariffs), 6));
                //Minimum Current
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL1, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL2, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL3, TariffType.AllTariffs), 8));
                //DateTime
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL1, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL2, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MinValue, ParameterType.Current, PhaseType.PhaseL3, TariffType.AllTariffs), 9));
                //Maximum Current
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL1, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL2, TariffType.AllTariffs), 8));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL3, TariffType.AllTariffs), 8));
                //DateTime
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL1, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL2, TariffType.AllTariffs), 9));
                _parameterSets.Add(new EmuBaseParameter(GetParameterDateTimeName(ParameterValueType.MaxValue, ParameterType.Current, PhaseType.PhaseL3, TariffType.AllTariffs), 9));

                //Actual form factor
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.FormFactor, PhaseType.PhaseL1, TariffType.AllTariffs), 6));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.FormFactor, PhaseType.PhaseL2, TariffType.AllTariffs), 6));
                _parameterSets.Add(new EmuBaseParameter(GetParameterName(ParameterValueType.NormalValue, ParameterType.FormFactor, PhaseType.PhaseL3, TariffType.AllTariffs), 6));
                //General Data

                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("netFrequency") as string, 5));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("resetCounter") as string, 5));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("trafoRatio") as string, 5));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("activeTariff") as string, 4));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("errorFlags") as string, 4));

                // These four keys start with a capital letter, unlike the lowercase keys used
                // elsewhere in this file. Lookups here use them exactly as written. Their lengths
                // are 10 for the two active entries and 12 for the two reactive ones.
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("ActiveEnergyTotalImport64Bit") as string, 10));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("ActiveEnergyTotalExport64Bit") as string, 10));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("ReactiveEnergyTotalInductive64Bit") as string, 12));
                _parameterSets.Add(new EmuBaseParameter(TranslationManager.Instance.Translate("ReactiveEnergyTotalCapacitive64Bit") as string, 12));
            }

            // Returns the same list instance on every call, including the first.
            return _parameterSets;
        }
    }
}
