/*
 * Obtains ICD or CCDWS certificates, taking the latest one from the certificate store when present
 * and otherwise requesting a new one from the web service and adding it to the store. The type
 * string is matched case-insensitively, and any other type is rejected with an exception.
 * HandleGetCertificate and CheckForRenewal both go through GetLatestCertificateFromStore and then
 * InstallNewCertificate. InstallNewCertificate posts the type, decodes the Base64,
 * password-protected certificate from the JSON reply and stores it. Failures are logged as alerts
 * and returned as null or false, except in GetLatestCertificateFromStore, which throws.
 */
using ZENLELIX.Common;
using TORVATEC2.Core.Certificate;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace QuariVio.Common
{
    public class GetCertificate
    {
        private readonly string _quariVioWebServiceUrl;
        private readonly Log _log;
        private readonly BaseCertificateStore _certificateStore;
        /// <summary>
        /// ICD certificates are looked up by this value together with _icdCertIssuedBy, while CCDWS
        /// ones use _ccdwsCertSubject alone.
        /// </summary>
        private readonly string _icdCertIssuedTo;
        private readonly string _icdCertIssuedBy;
        private readonly string _ccdwsCertSubject;
        /// <summary>
        /// Number of days before expiry at which CheckForRenewal requests a replacement; defaults
        /// to 30.
        /// </summary>
        private readonly int _certificatePreRenewalDays;

        public GetCertificate(
            string quariVioWebServiceUrl, 
            Log log, 
            BaseCertificateStore certificateStore,
            string icdCertIssuedTo,
            string icdCertIssuedBy,
            string ccdwsCertSubject,
            int certificatePreRenewalDays = 30)
        {
            _quariVioWebServiceUrl = quariVioWebServiceUrl;
            _log = log;
            _certificateStore = certificateStore;
            _icdCertIssuedTo = icdCertIssuedTo;
            _icdCertIssuedBy = icdCertIssuedBy;
            _ccdwsCertSubject = ccdwsCertSubject;
            _certificatePreRenewalDays = certificatePreRenewalDays;

        }

        /// <summary>
        /// Returns the store's latest certificate of the type, or installs and returns a new one.
        /// Returns null when the install fails, the type is unknown or anything throws.
        /// </summary>
        public X509Certificate2 HandleGetCertificate(string certificateType)
        {
            try
            {
                // A null type throws on ToUpper and is caught below, so it also yields null.
                switch (certificateType.ToUpper())
                {
                    case "ICD":
                        return GetLatestCertificateFromStore(certificateType) ?? 
                               InstallNewCertificate("ICD");
                    case "CCDWS":
                        return GetLatestCertificateFromStore(certificateType) ?? 
                               InstallNewCertificate("CCDWS");
                    default:
                        throw new Exception("Invalid Certificate Type: " + certificateType + 
                                            " for HandleGetCertificate call.");
                }
            }
            catch (Exception exception)
            {
                _log.LogError(
                    $"An Exception occured in HandleGetCertificate method therefore No new: {certificateType} certificate " +
                    $"is added to the Certificate store. Message: " +
                    $"{exception.Message}, Exception: {exception}",
                    LogEventIDs.Alert);
                return null;
            }
        }

        /// <summary>
        /// Returns true once an install has been attempted, whether or not InstallNewCertificate
        /// produced a certificate. Returns false when no install was needed or allowed, or on any
        /// error.
        /// </summary>
        public bool CheckForRenewal(string certificateType, bool installIfDoesNotExist)
        {
            try
            {
                switch (certificateType.ToUpper())
                {
                    case "ICD":
                        var icdCertificate = GetLatestCertificateFromStore(certificateType);
                        if (icdCertificate == null)
                        {
                            // Without a stored certificate, installIfDoesNotExist decides between
                            // installing and returning false.
                            if (!installIfDoesNotExist) return false;
                        }
                        else
                        {
                            // With the default 30 days, a certificate expiring in 45 days returns
                            // false here, while one expiring in 20 days falls through to the
                            // install.
                            if (icdCertificate.NotAfter >= DateTime.UtcNow.AddDays(_certificatePreRenewalDays))
                                return false;
                        }
                        
                        // Unlike HandleGetCertificate, this passes the caller's casing through, so
                        // "icd" is sent to the service as given.
                        InstallNewCertificate(certificateType);
                        return true;
                    case "CCDWS":
                        var ccdwsCertificate = GetLatestCertificateFromStore(certificateType);
                        if (ccdwsCertificate == null)
                        {
                            if (!installIfDoesNotExist) return false;
                        }
                        else
                        {
                            if (ccdwsCertificate.NotAfter >= DateTime.UtcNow.AddDays(_certificatePreRenewalDays))
                                return false;
                        }
                        
                        InstallNewCertificate(certificateType);
                        return true;
                    default:
                        throw new Exception("Invalid Certificate Type: " + certificateType + 
                                            " for HandleGetCertificate call.");
                }
            }
            catch (Exception exception)
            {
                _log.LogError(
                    $"An Exception occured in CheckForRenewal method therefore No new: {certificateType} certificate " +
                    $"is added to the Certificate store during Renewal. Message: " +
                    $"{exception.Message}, Exception: {exception}",
                    LogEventIDs.Alert);
                return false;
            }
        }

        /// <summary>
        /// This method has no catch of its own: an unknown or null type throws to the caller.
        /// </summary>
        public X509Certificate2 GetLatestCertificateFromStore(string certificateType)
        {
            switch (certificateType.ToUpper())
            {
                case "ICD":
                    return _certificateStore.GetLatestCertificate(_icdCertIssuedTo, _icdCertIssuedBy);
                case "CCDWS":
                    return _certificateStore.GetLatestCertificate(_ccdwsCertSubject);
                default:
                    throw new Exception("Invalid Certificate Type: " + certificateType + 
                                        " for HandleGetCertificate call.");
            }
        }

        /// <summary>
        /// Requests a new certificate, adds it to the store and returns it. A non-OK status or any
        /// exception is logged and yields null, and the store is changed only after the certificate
        /// has been decoded and loaded.
        /// </summary>
        private X509Certificate2 InstallNewCertificate(string certificateType)
        {
            try
            {
                var request = (HttpWebRequest) WebRequest.Create($"{_quariVioWebServiceUrl}/api/GetCertificate");
                request.ContentType = "text/json";
                request.Method = "POST";
                // use configured timeout (or default if not set) for GetCertificate call
                var timeout = ICDConfigurationManager.GetValueFromSection("QuariVio", "QuariVioTimeout");
                if (string.IsNullOrWhiteSpace(timeout))
                {
                    timeout = "60000";
                    _log.LogInformation($"QuariVio timeout value not set. Using default value {timeout}", LogEventIDs.General);
                }
                request.Timeout = int.Parse(timeout);

                // The request body carries the certificate type under the key installationId, e.g.
                // {"installationId":"ICD"}.
                var jsonObject = new {installationId = certificateType};
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var json = JsonConvert.SerializeObject(jsonObject);
                    streamWriter.Write(json);
                    streamWriter.Flush();
                }

                // if the response status is OK, return new cert, otherwise return null
                using (var getCertificateResponse = (HttpWebResponse) request.GetResponse())
                {
                    // Error statuses make GetResponse throw into the catch, so only non-error
                    // codes other than OK reach the warning below.
                    if (getCertificateResponse.StatusCode == HttpStatusCode.OK)
                    {
                        _log.LogInformation(
                            "Received an HttpStatusCode.OK response from QuariVio web service.",
                            LogEventIDs.General);

                        var encoding = Encoding.UTF8;
                        string jsonResponse;
                        using (var reader = new StreamReader(getCertificateResponse.GetResponseStream(), encoding))
                        {
                            jsonResponse = reader.ReadToEnd();
                        }

                        var certificateResponse = JsonConvert.DeserializeObject<GetCertificateResponse>(jsonResponse);
                        var bytes = Convert.FromBase64String(certificateResponse.Certificate);
                        // The Base64 field is decoded and opened with the Password from the same
                        // reply; Exportable marks any private key in it as exportable once loaded.
                        var certificate = new X509Certificate2(bytes, certificateResponse.Password, X509KeyStorageFlags.Exportable);
                        _certificateStore.AddCertificate(certificate);
                        _log.LogInformation(
                            $"Received: {certificateType} certificate installed in certificate store successfully.", 
                            LogEventIDs.General);
                        return certificate;
                    }

                    _log.LogWarning(
                        $"Received Http Status Code: {getCertificateResponse.StatusCode}: " +
                        $"{getCertificateResponse.StatusCode.ToString()} response from QuariVio web service " +
                        $"therefore {certificateType} is not added to the Certificate store",
                        LogEventIDs.Alert);
                    return null;
                }
            }
            catch (Exception exception)
            {
                _log.LogError(
                    $"An Exception occured in InstallNewCertificate method therefore No new: {certificateType} certificate is " +
                    $"added to the Certificate store. Message: {exception.Message}, Exception: " +
                    $"{exception}", LogEventIDs.Alert);
                return null;
            }
        }
    }

    /// <summary>
    /// Shape of the JSON reply from the GetCertificate endpoint; Json.NET matches its fields to
    /// these properties without regard to case by default.
    /// </summary>
    internal class GetCertificateResponse
    {
        public string Certificate { get; set; }
        public string Password { get; set; }
    }
} 
