using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// The game's runtime models of one kind, by id. A registered model is pending until its
    /// references to other models are resolved; one whose references could not be resolved is
    /// failed until resolved again.
    /// </summary>
    public interface IWarehouse<T> : IEnumerable<T>
    {
        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        T Find(string id);
        IEnumerable<T> Find(Func<T, bool> filter);
        /// <summary>
        /// Replaces a model registered under the same id.
        /// </summary>
        void Register(string id, T model);
        void RegisterAndResolve(string id, T model);
        void Unregister(string id);
        void Clear();
        bool ResolveReferences(T model);
        bool ResolveReferences(string id);
        /// <summary>
        /// These return true when every model they resolved has its references.
        /// </summary>
        bool ResolveAllReferences();
        bool ResolvePending();
        bool ResolveFailed();
    }
}
