/*
 * Gives every caller one shared backend per model type. Instances hold no state, and each method
 * forwards its arguments unchanged to whatever Instance returns at call time. Because that lookup
 * happens on every call, SetMock, ResetMock and the Instance setter take effect at once, even for
 * repository objects created earlier, and tests can swap in a fake without touching callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalnoVel.Models.Repositories
{
    /// <summary>
    /// Static facade: all instances for a given T forward to one shared implementation. Each closed
    /// T has its own _impl. REST is the default, and tests swap it through SetMock or the Instance
    /// setter.
    /// </summary>
    public class EvmevoRepository<T> : IEvmevoRepository<T> where T : EvmevoModel {
        /// <summary>
        /// Null means no backend has been chosen yet; otherwise it holds whichever backend was
        /// written last, by SetMock, the setter or the lazy default.
        /// </summary>
        private static IEvmevoRepository<T> _impl;

        public static IEvmevoRepository<T> Instance {
            get {
                if (_impl == null) {
                    // The default is created on first read of Instance.
                    _impl = new EvmevoRestRepository<T>();
                }

                return _impl;
            }
            set {
                // Assigning null here has the same effect as ResetMock: the next get builds a new
                // REST repository.
                _impl = value;
            }
        }

        public static void SetMock(IEvmevoRepository<T> repo) {
            // SetMock and the Instance setter write the same field, so whichever runs last wins.
            _impl = repo;
        }

        public static void ResetMock() {
            // After a reset, the next read of Instance creates a fresh REST repository.
            _impl = null;
        }

        public void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            // Instance is read again on every call rather than cached in the object, so a backend
            // swapped after construction is still used.
            EvmevoRepository<T>.Instance.Create(model, ok, error, useSessionID);
        }

        public void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.Update(model, ok, error, useSessionID);
        }

        public void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.Put(model, ok, error, useSessionID);
        }

        public void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true, bool useModelIdOnly = true, bool useModel = false)
        {
            // The facade's own default values decide the three flags, because it always passes
            // them explicitly and the backend's defaults never apply on this path.
            EvmevoRepository<T>.Instance.Delete(model, ok, error, useSessionID, useModelIdOnly, useModel);
        }

        public void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.Remove(model, ok, error, useSessionID);
        }

        public void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.LoadById(model, ok, error, useSessionID);
        }

        public void Load(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.Load(model, parameters, ok, error, useSessionID);
        }

        public void LoadByPost(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true) {
            EvmevoRepository<T>.Instance.LoadByPost(model, parameters, ok, error, useSessionID);
        }

        public void Get(T model, IDictionary<string, object> parameters, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.Get(model, parameters, ok, error, useSessionID);
        }

        public void GetRaw(T model, IDictionary<string, object> parameters, Action<string> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>.Instance.GetRaw(model, parameters, ok, error, useSessionID);
        }
    }//class end
}
