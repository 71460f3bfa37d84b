using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils;

namespace Zaltanix.Kernel.Collections
{
    /// <summary>
    /// Unique elements, each known only in part until it is updated, and each expiring a fixed
    /// lifetime (in seconds of the time provider's clock) after it was added or last updated.
    /// Asking about an element that is not in the list throws KeyNotFoundException.
    /// </summary>
    public class ExpirablePartialUniqueList<T>
    {
        private class Entry
        {
            public DateTime updated;
            public bool complete;
        }

        private readonly ITimeProvider _timeProvider;
        private readonly float _lifetime;
        private readonly Dictionary<T, Entry> _entries = new Dictionary<T, Entry>();

        public ExpirablePartialUniqueList(ITimeProvider timeProvider, float lifetime)
        {
            _timeProvider = timeProvider;
            _lifetime = lifetime;
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        /// <summary>
        /// Throws ArgumentException when the element is already in the list.
        /// </summary>
        public void Add(T element)
        {
            _entries.Add(element, new Entry { updated = _timeProvider.GetServerTime() });
        }

        public bool Remove(T element)
        {
            return _entries.Remove(element);
        }

        public bool IsComplete(T element)
        {
            return _entries[element].complete;
        }

        /// <summary>
        /// Expired once its whole lifetime has passed.
        /// </summary>
        public bool IsExpired(T element)
        {
            return CalculateTimeToExpire(element) <= 0f;
        }

        /// <summary>
        /// Seconds left of the element's lifetime; negative once it has expired.
        /// </summary>
        public float CalculateTimeToExpire(T element)
        {
            Entry entry = _entries[element];
            return _lifetime - (float)(_timeProvider.GetServerTime() - entry.updated).TotalSeconds;
        }

        /// <summary>
        /// The element's data is now whole and fresh: it is complete and its lifetime starts again.
        /// </summary>
        public void SetAsUpdated(T element)
        {
            Entry entry = _entries[element];
            entry.updated = _timeProvider.GetServerTime();
            entry.complete = true;
        }
    }
}
