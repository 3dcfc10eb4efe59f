/*
 * Pairs each base parameter with an activation flag and groups those pairs into a named set that
 * can be marked as default. A new set starts empty and not default, and InitParameterSet fills it
 * with one inactive entry per base parameter that EmuBaseParameter.GetAll returns.
 */
using EvraLix.Framework;

namespace EvraLix.Containers.EMU
{
    public class EmuParameter
    {
        public bool IsActive { get; set; }
        public EmuBaseParameter BaseParameter { get; set; }

        public EmuParameter()
        {
            IsActive = false;
        }
    }

    public class AllaLix
    {
        public AllaLix()
        {
            IsDefault = false;
            Parameters = new ThreadSafeObservableCollection<EmuParameter>();
        }

        /// <summary>
        /// Appends without clearing first, so calling it twice duplicates every entry.
        /// </summary>
        public void InitParameterSet()
        {
            foreach (var baseParameter in EmuBaseParameter.GetAll())
            {
                var parameter = new EmuParameter();
                parameter.BaseParameter = baseParameter;
                Parameters.Add(parameter);
            }
        }

        public string Name { get; set; }
        public ThreadSafeObservableCollection<EmuParameter> Parameters { get; set; }
        public bool IsDefault { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
