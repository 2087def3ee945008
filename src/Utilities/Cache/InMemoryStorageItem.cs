/*
 * Wraps a cached value with its key and two timestamps. Created is always taken from the local
 * clock when the wrapper is built, while LastUpdated is passed in by the caller. All setters are
 * private, so nothing changes after construction.
 */
using System;

namespace SeldaLor.Utilities.Cache
{
    class InMemoryStorageItem<T>
    {
        public string Id { get; private set; }
        public DateTime Created { get; private set; }
        public DateTime LastUpdated { get; private set; }
        public T Item { get; private set; }

        public InMemoryStorageItem(string id, DateTime lastUpdated, T item)
        {
            Id = id;
            LastUpdated = lastUpdated;
            Item = item;
            Created = DateTime.Now;
        }
    }
}
