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
                _impl = value;
            }
        }

        public static void SetMock(IEvmevoRepository<T> repo) {
            _impl = repo;
        }

        public static void ResetMock() {
            // After a reset, the next read of Instance creates a fresh REST repository.
            _impl = null;
        }

        public void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            // _impl is read directly, not through Instance, so the lazy default is not created
            // here. Instance or SetMock must have run first.
            EvmevoRepository<T>._impl.Create(model, ok, error, useSessionID);
        }

        public void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.Update(model, ok, error, useSessionID);
        }

        public void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.Put(model, ok, error, useSessionID);
        }

        public void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true, bool useModelIdOnly = true, bool useModel = false)
        {
            EvmevoRepository<T>._impl.Delete(model, ok, error, useSessionID, useModelIdOnly);
        }

        public void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.Remove(model, ok, error, useSessionID);
        }

        public void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.LoadById(model, ok, error, useSessionID);
        }

        public void Load(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.Load(model, parameters, ok, error, useSessionID);
        }

        public void LoadByPost(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true) {
            EvmevoRepository<T>._impl.LoadByPost(model, parameters, ok, error, useSessionID);
        }

        public void Get(T model, IDictionary<string, object> parameters, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.Get(model, parameters, ok, error, useSessionID);
        }

        public void GetRaw(T model, IDictionary<string, object> parameters, Action<string> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            EvmevoRepository<T>._impl.GetRaw(model, parameters, ok, error, useSessionID);
        }
    }//class end
}
