/*
 * Pairs a display name with a settings panel so the panel can be listed.
 */
using System.Windows.Controls;

namespace XEvraLix.Configuration
{
    public class UIConfiguration
    {
        public UIConfiguration(string name, IXConfiguration ui)
        {
            this.Name = name;
            this.UI = ui;
        }

        public IXConfiguration UI
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Lists and combo boxes that show this object display this name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }  
}
