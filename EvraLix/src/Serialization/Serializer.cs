using System;
using System.IO;
using System.Xml.Serialization;

using EvraLix.Containers;

namespace EvraLix.Serialization
{
    /// <summary>
    /// Serialization  for reading/writing configuration files
    /// </summary>
    internal static class Serializer
    {
		/// <summary>
		/// All files share this folder under the user's roaming application data.
		/// </summary>
		static readonly string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Contoso_Metering\\MB-Connect";

        /// <summary>
        /// Generic function to store data to file
        /// </summary>
        internal static void StoreData<U>(U Data, String fileName)
        {
            // Ensure environment really exists
            if(!Directory.Exists(filePath))
            {
                // Creating the folder sits outside the try, so a failure here does throw to the
                // caller.
                Directory.CreateDirectory(filePath);                
            }
            try
            {
                // Passing false overwrites any existing file.
                using (StreamWriter writer = new StreamWriter(filePath + "\\" + fileName, false))
                {
                    // The runtime type is used, so the concrete collection type is written, not
                    // the declared interface.
                    XmlSerializer x = new XmlSerializer(Data.GetType());
                    x.Serialize(writer, Data);
                }
            }
            catch (Exception)
            {
                // A failed write reaches the caller, which must not take the data as saved.
                throw;
            }
        }

        /// <summary>
        /// generic function to restore data from file
        /// </summary>
        internal static U LoadData<U>(U list, String fileName)
         {
             try
             {
                 using (StreamReader reader = new StreamReader(filePath + "\\" + fileName))
                 {
                     XmlSerializer x = new XmlSerializer(list.GetType());
                     // On any read or parse failure the passed default is returned unchanged; a
                     // damaged file is first copied beside itself, so the next save keeps its data.
                     list = (U)x.Deserialize(reader);
                 }
             }
            catch (Exception)
            {
                if (File.Exists(filePath + "\\" + fileName))
                {
                    File.Copy(filePath + "\\" + fileName, filePath + "\\" + fileName + ".bak", true);
                }
            }
            return list;
        }
    }
}
