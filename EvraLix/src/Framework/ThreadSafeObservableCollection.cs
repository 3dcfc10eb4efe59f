using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace EvraLix.Framework
{
    /// <summary>
    /// An ObservableCollection that may be changed from timer threads while lists are bound to
    /// it: every change, and so every change event, runs on the synchronization context the
    /// collection was created on (directly where there is none).
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        protected override void InsertItem(int index, T item)
        {
            RunOnContext(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            RunOnContext(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            RunOnContext(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            RunOnContext(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            RunOnContext(() => base.ClearItems());
        }

        private void RunOnContext(Action change)
        {
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
            {
                change();
            }
            else
            {
                _synchronizationContext.Send(state => change(), null);
            }
        }
    }
}
