/*
 * Keeps each model under its id, along with the order of first registration and two sets that
 * track resolution. Register puts an id in pending. Each ResolveReferences(string) call then takes
 * the id out of pending and adds it to, or removes it from, failed according to the result. The
 * bulk resolvers walk a copy of an id list, so the loop survives the set changes made during
 * resolution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
    /// <summary>
    /// The warehouse of one model type. Subclasses that link models to others override
    /// ResolveReferences(T); by default a model has nothing to resolve. Enumerates in registration
    /// order.
    /// </summary>
    public class DataWarehouse<T> : IWarehouse<T>
        where T : class
    {
        private readonly Dictionary<string, T> _models = new Dictionary<string, T>();
        private readonly List<string> _order = new List<string>();
        private readonly HashSet<string> _pending = new HashSet<string>();
        private readonly HashSet<string> _failed = new HashSet<string>();

        /// <summary>
        /// A null id throws ArgumentNullException from the dictionary; an unknown id gives null.
        /// </summary>
        public T Find(string id)
        {
            T model;
            _models.TryGetValue(id, out model);
            return model;
        }

        public IEnumerable<T> Find(Func<T, bool> filter)
        {
            // ToList returns a snapshot, so later registrations do not show in it.
            return this.Where(filter).ToList();
        }

        public void Register(string id, T model)
        {
            // Registering a known id again replaces its model but keeps the id's first place in
            // the order.
            if (!_models.ContainsKey(id))
            {
                _order.Add(id);
            }
            _models[id] = model;
            _failed.Remove(id);
            // Any registration, new or replacing, clears a past failure and waits for the next
            // resolve.
            _pending.Add(id);
        }

        public void RegisterAndResolve(string id, T model)
        {
            Register(id, model);
            ResolveReferences(id);
        }

        public void Unregister(string id)
        {
            _models.Remove(id);
            _order.Remove(id);
            _pending.Remove(id);
            _failed.Remove(id);
        }

        public void Clear()
        {
            _models.Clear();
            _order.Clear();
            _pending.Clear();
            _failed.Clear();
        }

        /// <summary>
        /// A model resolved through the interface leaves the pending and failed sets as they were.
        /// </summary>
        bool IWarehouse<T>.ResolveReferences(T model)
        {
            return ResolveReferences(model);
        }

        /// <summary>
        /// False for an unknown id.
        /// </summary>
        public bool ResolveReferences(string id)
        {
            if (!_models.ContainsKey(id))
            {
                return false;
            }
            // The id leaves pending whether it succeeds or fails, so after a failure only
            // ResolveFailed will try it again.
            _pending.Remove(id);
            if (ResolveReferences(_models[id]))
            {
                _failed.Remove(id);
                return true;
            }
            _failed.Add(id);
            return false;
        }

        public bool ResolveAllReferences()
        {
            return Resolve(_order);
        }

        public bool ResolvePending()
        {
            return Resolve(_pending);
        }

        public bool ResolveFailed()
        {
            return Resolve(_failed);
        }

        protected virtual bool ResolveReferences(T model)
        {
            return true;
        }

        private bool Resolve(IEnumerable<string> ids)
        {
            bool resolved = true;
            // The copy is needed because ResolveReferences(id) edits _pending and _failed, and
            // enumerating those sets while they change would throw.
            foreach (string id in ids.ToList())
            {
                // &= keeps going after a failure, so every id is tried. The result is true only if
                // all succeed, and it is true for an empty list.
                resolved &= ResolveReferences(id);
            }
            return resolved;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a copied list, so changes made during the loop do not affect it.
            return _order.Select(id => _models[id]).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
