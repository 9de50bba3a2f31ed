using System;
using System.Collections.Generic;

namespace CalnoVel.Models.Repositories
{
    /// <summary>
    /// Asynchronous access to one model type on the service; results arrive only through ok and
    /// error.
    /// </summary>
    public interface IEvmevoRepository<T> where T : EvmevoModel
    {
        void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true, bool useModelIdOnly = true, bool useModel = false);
        void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Load(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void LoadByPost(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Get(T model, IDictionary<string, object> parameters, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void GetRaw(T model, IDictionary<string, object> parameters, Action<string> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
    }
}
