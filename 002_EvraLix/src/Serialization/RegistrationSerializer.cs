using System.Xml.Serialization;

using EvraLix.Containers;

namespace EvraLix.Serialization
{
    /// <summary>
    /// Handles data serialization to/from XML for the registration object
    /// </summary>
    public class RegistrationSerializer
    {
        private const string FileName = "registration.xml";

        /// <summary>
        /// Store the registration to file
        /// </summary>
        /// <param name="address"></param>
        public static void ExportAddress(RegisterAddress address)
        {
            // Any write failure is swallowed by StoreData, so the caller never learns the save
            // failed.
            Serializer.StoreData<RegisterAddress>(address, FileName);
        }

        /// <summary>
        /// Loads the registration from file
        /// </summary>
        /// <returns>Registration address</returns>
        public static RegisterAddress LoadAddress()
        {
            // A missing or unreadable file returns the fresh empty RegisterAddress.
            return Serializer.LoadData<RegisterAddress>(new RegisterAddress(), FileName);
        }
       
    }
}
