using System;
using System.Security.Cryptography.X509Certificates;
using ZENLELIX.Common.Logging;

namespace TORVATEC2.Core.Certificate
{
    /// <summary>
    /// Reads the certificates of one Windows certificate store (X509Store). Opening a store can
    /// fail for a moment, e.g. while a smart card is read, so each reload tries a given number of
    /// times before it gives up.
    /// </summary>
    public class WindowsCertificateStore
    {
        private readonly string _storeName;
        private readonly StoreLocation _storeLocation;
        private readonly Logger _logger;
        private readonly int _maxAttempts;

        public WindowsCertificateStore(string storeName, StoreLocation storeLocation, Logger logger, int maxAttempts)
        {
            _storeName = storeName;
            _storeLocation = storeLocation;
            _logger = logger;
            _maxAttempts = maxAttempts;
        }

        /// <summary>
        /// The certificates read by the last ReloadAllCertificates; empty before it and after a
        /// reload whose attempts all failed.
        /// </summary>
        public X509Certificate2Collection Certificates { get; private set; } = new X509Certificate2Collection();

        /// <summary>
        /// Reads the store again. Each failed attempt is logged; when the last one fails too the
        /// store counts as empty.
        /// </summary>
        public void ReloadAllCertificates()
        {
            for (var attempt = 1; attempt <= _maxAttempts; attempt++)
            {
                try
                {
                    using (var store = new X509Store(_storeName, _storeLocation))
                    {
                        store.Open(OpenFlags.ReadOnly);
                        // A copy: Mono empties the store's own collection when the store closes.
                        Certificates = new X509Certificate2Collection(store.Certificates);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"Attempt {attempt} of {_maxAttempts} to read the certificate store {_storeLocation}/{_storeName} failed.", ex);
                }
            }

            Certificates = new X509Certificate2Collection();
        }
    }
}
