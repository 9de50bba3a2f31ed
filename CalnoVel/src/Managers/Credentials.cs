/*
 * Holds an access token in a read-only SecureString and hands it back as a plain string on
 * request. A null or whitespace token yields an empty store, so AreValid reports false; after
 * Dispose, Token returns null and AreValid is false.
 */
using System;
using System.Net;
using System.Security;

namespace CalnoVel.Managers
{
    public class Credentials : IDisposable
    {
        private bool _disposed;

        private readonly SecureString _token = new SecureString();

        public Credentials(string token)
        {
            if (!string.IsNullOrWhiteSpace(token))
            {
                foreach (var character in token)
                {
                    _token.AppendChar(character);
                }
            }

            // Sealing the store once it is filled means the token cannot change after
            // construction; a new token needs a new instance.
            _token.MakeReadOnly();
        }

        public string Token
        {
            get
            {
                return _disposed ? null : new NetworkCredential(string.Empty, _token).Password;
            }
        }

        public bool AreValid
        {
            get
            {
                return !_disposed && _token.Length > 0;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _token.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
