/*
 * Carries out the repository operations over HTTP through RestRequestManager, one request per
 * call. Each method takes host and base URL from T's ResourceInfo, fills URI parameters from the
 * model's URL bindings, and for Update, LoadById and Delete's default mode it appends an id
 * segment. Where a body is sent, it is the model in ToWire form. Replies arrive as strings and
 * become one T, a list of T or the raw text, depending on the method. Failures are wrapped in
 * EvmevoRestRepositoryError. Create and LoadByPost use POST, Update and Put use PATCH, Delete and
 * Remove use DELETE, and the load and get methods use GET.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using CalnoVel.Managers;
using CalnoVel.Models.Serialization;
using CalnoVel.Models.Attributes;

namespace CalnoVel.Models.Repositories
{
    /// <summary>
    /// Every call builds its URL from T's ResourceInfo host and URL and reports only through the ok
    /// and error callbacks. Nothing is returned.
    /// </summary>
    public class EvmevoRestRepository<T> : IEvmevoRepository<T> where T : EvmevoModel {

        private const string HEADER_JUG_SESSION_ID = "X-Session-ID";

        /// <summary>
        /// A new dictionary per call. useSessionID only chooses between this dictionary and null.
        /// </summary>
        private static Dictionary<string, string> GetHeaderOfSessionId() {
            // The dictionary comes back with no entries. So a request gets an empty header map
            // when useSessionID is true and null when it is false.
            var headers = new Dictionary<string, string>();

            return headers;
        }

        public void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            // The ResourceInfo depends only on T, so every Create for one type targets the same
            // host and base URL. Only the bindings differ per model.
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            // The model feeds the request twice: its bindings fill placeholders in the URL, and
            // ToWire serializes it as the POST body.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: ri.ResourceURL,
				method: RestRequestManager.POST,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model),
                postParams: EvmevoSerialization.Instance.ToWire(model),
                ok: delegate (string ret) {
                    // In Create both callbacks are optional, and a null one is skipped.
                    if(ok != null) {
                        // The reply body is parsed as a single T and handed to ok. The model
                        // argument itself is not updated by this method, so callers must read the
                        // callback's value to see what the server returned.
                        ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                    }
                },
                error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        // Code and message are copied as received. The same wrapping is used in
                        // every method of this class except Delete.
                        error(new EvmevoRestRepositoryError { Code = errorCode, Message = errorMessage});
                    }
            });
        }

        public void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            // "{id}" is filled from uriParams["id"]. It is set after the bindings, so the model's
            // Id wins over any binding also named id.
            string contextRoot = ri.ResourceURL + "/{id}";
            // The returned dictionary must be writable, because the id key is added to it on the
            // next line.
            var uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            // Example: with Id 42 and base URL items, the path is items/{id}, and uriParams
            // carries id = 42 for the substitution.
            uriParams["id"] = model.Id;

            // PATCH sends the full ToWire form of the model, not just the changed fields.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: contextRoot,
                method: RestRequestManager.PATCH,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
				postParams: EvmevoSerialization.Instance.ToWire (model),
                ok: delegate (string ret) {
                    // ok must not be null here, unlike in Create.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError {Code = errorCode, Message = errorMessage});
                    }
            });
        }

        /// <summary>
        /// Put differs from Update only in the URL. Any selection of a single record must come from
        /// placeholders in ResourceURL that are filled by the bindings.
        /// </summary>
        public void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true) {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            // Put targets the collection URL with bindings only, no "/{id}", and uses PATCH like
            // Update.
            var uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);

            RestRequestManager.Instance.Execute(
                hostname: ri.ResourceHost,
                contextRoot: ri.ResourceURL,
                method: RestRequestManager.PATCH,
                headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                postParams: EvmevoSerialization.Instance.ToWire (model),
                ok: delegate (string ret) {
                    // ok is required here too. A null one fails only when the reply arrives, not
                    // when Put is called.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError {Code = errorCode, Message = errorMessage});
                    }
                });
        }

        public void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true, bool useModelIdOnly  = true, bool useModel = false)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            string contextRoot;
            // Stays null in the bare-URL mode, so no placeholders are filled in that case.
            IDictionary<string, object> uriParams = null;
            // Three URL modes. The id form is the default and takes precedence over useModel.
            // Otherwise bindings only, or the bare URL with null uriParams.
            if (useModelIdOnly)
            {
                contextRoot = ri.ResourceURL + "/{id}";
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
                // As in Update, the model's Id replaces any binding that is also named id.
                uriParams["id"] = model.Id;
            }
            else if (useModel)
            {
                // Reached only when useModelIdOnly is false and useModel is true: bindings fill
                // placeholders in the URL, but no id segment is appended.
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
                contextRoot = ri.ResourceURL;
            }
            else
            {
                // Both flags are false, so the request goes to ResourceURL as declared and the
                // model is not read at all.
                contextRoot = ri.ResourceURL;
            }
            // The error argument is accepted but never invoked by Delete, because the error
            // delegate below ignores its input.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: contextRoot,
				method: RestRequestManager.DELETE,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: null,
                ok: delegate (string ret) {
                    // ok is required, and the response body is ignored.
                    ok();
                }, error: delegate (int errorCode, string errorMessage) {
                    // Do Nothing. There are some server errors with the DELETE request
                    // even though it does delete the version from the database.
                    }
                );
        }

        public void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            // No id segment is added, unlike Delete's default mode, so the target is chosen only
            // through bindings in ResourceURL.
            var uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);

            // Remove deletes on the collection URL and parses the reply body as the removed model.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: ri.ResourceURL,
				method: RestRequestManager.DELETE,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: null,
                ok: delegate (string ret) {
                    // Remove expects the server to send back the deleted entity. Whatever body
                    // arrives is passed to FromWire as it is.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError {Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }

        public void Load(T model, IDictionary<string, object> queryParams, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            // A null model leaves this null, so a type whose ResourceURL has no placeholders can
            // be listed without any model instance.
            IDictionary<string, object> uriParams = null;
            // model may be null. Then no bindings are expanded and only queryParams shape the
            // request.
            if (model != null)
            {
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }
            // queryParams is passed through unchanged, including when it is null.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: ri.ResourceURL,
                method: RestRequestManager.GET,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: queryParams,
                ok: delegate (string ret) {
                    // The reply body must be a JSON array of T.
                    ok(EvmevoSerialization.Instance.ListFromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError {Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }

        public void LoadByPost(T model, IDictionary<string, object> queryParams, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true) {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            IDictionary<string, object> uriParams = null;
            // Model handling is the same as in Load. Apart from the verb, the two methods build
            // the same request.
            if (model != null) {
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }
            // Parameters go out as query parameters, not as the POST body.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: ri.ResourceURL,
                method: RestRequestManager.POST,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: queryParams,
                ok: delegate (string ret) {
                    // As in Load, the body must be a JSON array, and ok receives an IList of T.
                    ok(EvmevoSerialization.Instance.ListFromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError {Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }

        public void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            string contextRoot = ri.ResourceURL + "/{id}";
            // model must not be null here, unlike Get, because its Id fills the path.
            var uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            // The Id override again beats any binding named id. No query parameters are sent with
            // this request.
            uriParams["id"] = model.Id;

            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: contextRoot,
                method: RestRequestManager.GET,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: null,
                ok: delegate (string ret) {
                    // Parsed as one T, unlike the list that Load returns.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError { Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }

        public void Get(T model, IDictionary<string, object> queryParams, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            string contextRoot = ri.ResourceURL;

            IDictionary<string, object> uriParams = null;
            // With a null model, the request goes to ResourceURL with no placeholders filled.
            if (model != null)
            {
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }

            // Get reads a single model from the collection URL narrowed by queryParams.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: contextRoot,
                method: RestRequestManager.GET,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: queryParams,
                ok: delegate (string ret) {
                    // Even if queryParams match several records, the body must be a single JSON
                    // object, because it is parsed as one T.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError { Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }

        public void GetRaw(T model, IDictionary<string, object> queryParams, Action<string> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            ResourceInfo ri = EvmevoSerialization.Instance.GetResourceInfo<T>();

            string contextRoot = ri.ResourceURL;

            IDictionary<string, object> uriParams = null;
            if (model != null)
            {
                uriParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }

            // The request is built exactly as in Get; only the handling of the reply differs.
            RestRequestManager.Instance.Execute (
				hostname: ri.ResourceHost,
				contextRoot: contextRoot,
                method: RestRequestManager.GET,
				headers: useSessionID ? GetHeaderOfSessionId() : null,
                uriParams: uriParams,
                queryParams: queryParams,
                ok: delegate (string ret) {
                    // The body is handed over unparsed, so any reply shape is accepted.
                    ok(ret);
                }, error: delegate (int errorCode, string errorMessage) {
                    if(error != null) {
                        error(new EvmevoRestRepositoryError { Code = errorCode, Message = errorMessage});
                    }
                }
            );
        }
    }
}
