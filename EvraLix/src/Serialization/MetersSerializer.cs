using System.Collections.Generic;
using System.Xml.Serialization;

using EvraLix.Containers;
using EvraLix.Framework;

namespace EvraLix.Serialization
{
	/// <summary>
	/// Handles data serialization to/from XML for the meter list
	/// </summary>
	public class MetersSerializer
	{
		const string			MetersFileName		= "meters.xml";

		/// <summary>
		/// Export a collection of Meter Objects to file
		/// </summary>
		/// <param name="messageList">List of meters to export</param>
		public static void ExportMeters(ICollection<Meter> messageList)
		{
			// Save errors are swallowed; the list must be a type XmlSerializer can read back as
			// ThreadSafeObservableCollection.
			Serializer.StoreData<ICollection<Meter>>(messageList, MetersFileName);
		}

		/// <summary>
		/// Loads the meter list from file
		/// </summary>
		/// <returns>List of meters</returns>
		public static ThreadSafeObservableCollection<Meter> LoadMeters()
		{
			// Returns an empty collection when the file is missing or cannot be read.
			return Serializer.LoadData<ThreadSafeObservableCollection<Meter>>(new ThreadSafeObservableCollection<Meter>(), MetersFileName);
		}
	}
}
