/*
 * Finds client certificates in a certificate store that were issued by one of a configured list of
 * issuers and carry both a provider number and an office number. It then either deletes the ones
 * that expired more than a day ago or reports the currently valid ones to the web service. Both
 * public methods reload the store, split the comma-separated issuer list and apply the same issuer
 * and detail checks before acting. Both log failures and return false instead of throwing.
 * Check-in builds a CheckInRequest with one Certificate entry per valid certificate, serializes it
 * as JSON and posts it over HTTP, authenticating with the first valid certificate.
 */
using ZENLELIX.Common;
using TORVATEC2.Core.Certificate;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace QuariVio.Common
{
    /// <summary>
    /// Holds the settings shared by removal and check-in; none of the fields change after
    /// construction.
    /// </summary>
    public class CheckIn
    {
        private readonly Guid _installationId;
        private readonly string _quariVioWebServiceUrl;
        private readonly Log _log;
        private readonly BaseCertificateStore _certificateStore;
        /// <summary>
        /// Comma-separated issuer names; a blank value makes both methods log an alert and return
        /// false without scanning the store.
        /// </summary>
        private readonly string _providerCertIssuedBy;

        public CheckIn(
            Guid installationId,
            string quariVioWebServiceUrl,
            string providerCertIssuedBy,
            Log log,
            BaseCertificateStore certificateStore)
        {
            _installationId = installationId;
            _quariVioWebServiceUrl = quariVioWebServiceUrl;
            _providerCertIssuedBy = providerCertIssuedBy;
            _log = log;
            _certificateStore = certificateStore;
        }

        /// <summary>
        /// Deletes matching client certificates whose validity ended more than a day ago. Returns
        /// true only when at least one was found and every deletion ran without an exception. An
        /// exception part-way through leaves earlier deletions in place and returns false.
        /// </summary>
        public bool HandleExpiredCertificatesRemoval()
        {
            try
            {
                _log.LogInformation($"RemoveExpiredCertificates Call received", LogEventIDs.General);
                if (string.IsNullOrWhiteSpace(_providerCertIssuedBy))
                {
                    _log.LogError($"ProviderCertIssuesdBy value is not provided in icd.ini for config file, certificate removal will not be performed",
                        LogEventIDs.Alert);
                    return false;
                }

                // Empty entries are dropped, so "A,,B" yields two issuers; whitespace around each
                // is trimmed later, during the comparison.
                var issuers = _providerCertIssuedBy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var removeCertificates = new List<X509Certificate2>();
                _certificateStore.ReloadAllCertificates();
                foreach (var certificate in _certificateStore.Certificates)
                {
                    var certDetail = CertificateHelper.GetCertificateDetails(certificate);

                    // A one-day grace: at 10:00 on day 5 the cutoff is 10:00 on day 4, so a
                    // certificate ending at 09:00 on day 4 is removed and one ending at 11:00 on
                    // day 4 is kept. The issuer test drops the first three characters of the
                    // issuer name (the "CN=" of a name starting that way) and compares
                    // case-insensitively against each trimmed configured issuer. An issuer name
                    // shorter than three characters throws and ends in the outer catch.
                    if (certificate.NotAfter < DateTime.Now.AddDays(-1)
                        && certificate.HasPrivateKey
                        && issuers.Any(issuer => certificate.Issuer.Substring(3).ToLower().Equals(issuer.Trim().ToLower()))
                        && !string.IsNullOrWhiteSpace(certDetail.ProviderNumber)
                        && !string.IsNullOrWhiteSpace(certDetail.OfficeNumber))
                    {
                        removeCertificates.Add(certificate);
                    }
                }

                if (!removeCertificates.Any())
                {
                    _log.LogInformation($"No expired certificates found to be removed.", LogEventIDs.General);
                    return false;
                }
                _log.LogInformation($"Total of {removeCertificates.Count} expired Client Certificates found to be removed.",
                    LogEventIDs.General);

                // Candidates are collected first and deleted in this second pass, so the store's
                // collection is not changed while it is being enumerated.
                foreach (var certificate in removeCertificates)
                {
                    _certificateStore.DeleteCertificate(certificate);

                    // Details are read from the in-memory certificate object after deletion, only
                    // to build the log message; stores other than the Windows and Java kinds are
                    // deleted from without any log line.
                    var certDetail = CertificateHelper.GetCertificateDetails(certificate);
                    if (_certificateStore is WindowsCertificateStore)
                    {
                        _log.LogInformation("An expired Certificate Removed for ProviderId: " +
                                            certDetail.ProviderNumber + ", OfficeId: " + certDetail.OfficeNumber + ".",
                            LogEventIDs.General);
                    }
                    else if (_certificateStore is JavaCertificateStore)
                    {
                        // The logged alias is provider-office, e.g. provider 123 and office 45
                        // give "123-45". It falls back to the certificate name when either number
                        // is blank.
                        var alias = (string.IsNullOrWhiteSpace(certDetail.ProviderNumber) ||
                                     string.IsNullOrWhiteSpace(certDetail.OfficeNumber))
                            ? certDetail.Name
                            : certDetail.ProviderNumber + "-" + certDetail.OfficeNumber;
                        _log.LogInformation(
                            "An expired Certificate Removed with Alias: " + alias,
                            LogEventIDs.General);
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                _log.LogError(
                    $"An Exception occured in HandleExpiredCertificatesRemoval method. Message: {exception.Message}, " +
                    $"Exception: {exception}", LogEventIDs.Alert);
                return false;
            }
        }

        /// <summary>
        /// Reports the currently valid matching certificates to the web service and returns true
        /// only when the POST comes back with status OK. No matches, a blank issuer setting or any
        /// exception returns false.
        /// </summary>
        public bool HandleCheckIn()
        {
            try
            {
                _log.LogInformation("Checkin Call received", LogEventIDs.General);

                if (string.IsNullOrWhiteSpace(_providerCertIssuedBy))
                {
                    _log.LogError($"ProviderCertIssuesdBy value is not provided in icd.ini for config file, no Checkin will be performed",
                        LogEventIDs.Alert);
                    return false;
                }
                var issuers = _providerCertIssuedBy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var checkinCertificates = new List<X509Certificate2>();
                _certificateStore.ReloadAllCertificates();
                foreach (var certificate in _certificateStore.Certificates)
                {
                    var certDetail = CertificateHelper.GetCertificateDetails(certificate);

                    // Unlike removal, this keeps only certificates inside their validity window at
                    // the moment of the check, with both bounds inclusive; the issuer and detail
                    // checks are the same as in HandleExpiredCertificatesRemoval.
                    if (certificate.NotBefore <= DateTime.Now
                        && certificate.NotAfter >= DateTime.Now
                        && certificate.HasPrivateKey
                        && issuers.Any(issuer => certificate.Issuer.Substring(3).ToLower().Equals(issuer.Trim().ToLower()))
                        && !string.IsNullOrWhiteSpace(certDetail.ProviderNumber)
                        && !string.IsNullOrWhiteSpace(certDetail.OfficeNumber))
                    {
                        checkinCertificates.Add(certificate);
                    }
                }

                if (!checkinCertificates.Any())
                {
                    _log.LogInformation($"No valid client certificates found to be checked in.", LogEventIDs.General);
                    return false;
                }
                _log.LogInformation($"Total of {checkinCertificates.Count} valid Client Certificates found to be checked in.",
                    LogEventIDs.General);

                // Version is that of the assembly that called HandleCheckIn, which need not be
                // this one.
                var checkInRequest = new CheckInRequest
                {
                    InstallationId = _installationId,
                    OperatingSystem = RuntimeInformation.OSDescription,
                    Version = System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString()
                };

                foreach (var certificate in checkinCertificates)
                {
                    var certDetail = CertificateHelper.GetCertificateDetails(certificate);
                    // The thumbprint is sent as Signature, and Expiry is NotAfter converted to UTC
                    // and rendered as yyyy-MM-ddTHH:mm:ssZ.
                    checkInRequest.Certificates.Add(new Certificate
                    {
                        ProviderNumber = certDetail.ProviderNumber,
                        OfficeNumber = certDetail.OfficeNumber,
                        SerialNumber = certDetail.SerialNumber,
                        Signature = certificate.Thumbprint,
                        Expiry = certificate.NotAfter.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'")
                    });
                }

                // This inner try logs HTTP and configuration failures separately from failures
                // while scanning the store; both paths still return false.
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create($"{_quariVioWebServiceUrl}/api/CheckIn");
                    request.ContentType = @"text/json";
                    request.Method = "POST";
                    // use configured timeout (or default if not set) for CheckIn call
                    var timeout = ICDConfigurationManager.GetValueFromSection("QuariVio", "QuariVioTimeout");
                    if (string.IsNullOrWhiteSpace(timeout))
                    {
                        // The timeout is in milliseconds, so the default is 60 seconds; a
                        // non-numeric configured value makes int.Parse throw and lands in the
                        // catch below.
                        timeout = "60000";
                        _log.LogInformation($"QuariVio timeout value not set. Using default value {timeout}", LogEventIDs.General);
                    }
                    request.Timeout = int.Parse(timeout);

                    // Only the first valid certificate authenticates the connection, while the
                    // JSON body lists every valid certificate.
                    var certificate = checkinCertificates.First();
                    request.ClientCertificates.Add(certificate);

                    // The using block closes the request stream before GetResponse is called, so
                    // the whole body has been written when the response is requested.
                    using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                    {
                        var json = JsonConvert.SerializeObject(checkInRequest);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                    }

                    // the check in succeeded only if the response status is OK
                    using (var checkInResponse = (HttpWebResponse)request.GetResponse())
                    {
                        // Error statuses make GetResponse throw into the catch below, so this
                        // check separates OK from other non-error codes, which return false
                        // without a log line.
                        var successStatus = checkInResponse.StatusCode == HttpStatusCode.OK;
                        if (successStatus)
                        {
                            _log.LogInformation("All the client certificates are checked in successfully.",
                                LogEventIDs.General);
                        }
                        return successStatus;
                    }
                }
                catch (Exception exception)
                {
                    _log.LogError($"An Exception received from Http Request in certificate CheckIn. Message: {exception.Message}, " +
                                  $"Exception: {exception}", LogEventIDs.Alert);
                    return false;
                }
            }
            catch (Exception exception)
            {
                _log.LogError($"An Exception occured in HandleCheckIn method. Message: {exception.Message}, " +
                              $"Exception: {exception}", LogEventIDs.Alert);
                return false;
            }
        }
    }

    /// <summary>
    /// Body of the check-in POST, serialized by Json.NET using these property names.
    /// </summary>
    public class CheckInRequest
    {
        public Guid InstallationId { get; set; }

        public string OperatingSystem { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Initialized here so HandleCheckIn can Add entries without creating the list first.
        /// </summary>
        public List<Certificate> Certificates { get; set; } = new List<Certificate>();
    }

    /// <summary>
    /// One reported certificate; every value is a string, as filled in by HandleCheckIn.
    /// </summary>
    public class Certificate
    {
        public string ProviderNumber { get; set; }

        public string OfficeNumber { get; set; }

        public string SerialNumber { get; set; }

        public string Signature { get; set; }

        public string Expiry { get; set; }
    }
}
