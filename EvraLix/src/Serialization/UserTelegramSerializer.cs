using System.Collections.Generic;
using System.Xml.Serialization;

using EvraLix.Containers;
using EvraLix.Telegrams;
using EvraLix.Framework;

namespace EvraLix.Serialization
{
    /// <summary>
    /// Handles data serialization to/from XML for the user telegram list
    /// </summary>
    public class UserTelegramSerializer
    {
        const string UserTelegramFileName = "userTelegrams.xml";

        /// <summary>
        /// Export a collection of UserTelegram Objects to file
        /// </summary>
        /// <param name="setList">List of user telegrams to export</param>
        public static void ExportUserTelegrams(ICollection<UserTelegram> setList)
        {
            // The runtime type of setList decides the XML, so it should be the same collection
            // type that LoadUserTelegrams reads back.
            Serializer.StoreData<ICollection<UserTelegram>>(setList, UserTelegramFileName);
        }

        /// <summary>
        /// Loads the user telegram list from file
        /// </summary>
        /// <returns>List of user telegrams</returns>
        public static ThreadSafeObservableCollection<UserTelegram> LoadUserTelegrams()
        {
            // A missing or damaged file gives an empty collection rather than an error.
            return Serializer.LoadData<ThreadSafeObservableCollection<UserTelegram>>(new ThreadSafeObservableCollection<UserTelegram>(), UserTelegramFileName);
        }
    }
}
