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
            // A write failure is thrown on to the caller.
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
