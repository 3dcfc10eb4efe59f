/*
 * Wraps the collection of data items for one meter; a new instance starts with one default item in
 * an observable collection, so it is not empty at first.
 */
namespace EvraLix.Containers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class MeterData
    {
        public MeterData()
        {
            MeterDataItems = new ObservableCollection<MeterDataItem>();
            MeterDataItems.Add(new MeterDataItem());
            
        }

        public ICollection<MeterDataItem> MeterDataItems { get; set; }

    }
}
