/*
 * Renews client certificates by generating a signing request, posting it as JSON to a web service
 * and installing the returned certificates into a Windows or Java certificate store. Two entry
 * points feed one shared renewal routine. One authenticates with an access code. The other scans
 * the store for active provider certificates whose provider-and-office group expires within the
 * pre-renewal window, and authenticates each renewal with the old certificate. The renewal routine
 * picks its key generation and installation steps by the runtime type of the injected store, and
 * the key made for the request is kept until the response is installed. Failures are logged and
 * returned as false rather than thrown to callers.
 */
using QuariVio.CSRGenerator;
using Newtonsoft.Json;
using ZENLELIX.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace QuariVio.Common
{
    public class GetNewQuariVio
    {
        /// <summary>
        /// Sent as InstallationId in every request body, whichever authentication mode is used.
        /// </summary>
        private readonly Guid _installationId;
        /// <summary>
        /// Base address; the path /api/GetNewQuariVio is appended to it by plain string
        /// concatenation.
        /// </summary>
        private readonly String _quariVioWebServiceUrl;
        /// <summary>
        /// Comma-separated issuer names; a store certificate qualifies for automatic renewal only
        /// if its issuer, minus its first three characters, matches one entry ignoring case and
        /// surrounding spaces.
        /// </summary>
        private readonly String _providerCertIssuedBy;
        /// <summary>
        /// Days before expiry at which a provider-office group becomes due: with 30, a group whose
        /// newest certificate expires in 20 days is renewed, while one expiring in 40 days is not.
        /// </summary>
        private readonly int _certificatePreRenewalDays;
        private readonly Log _log;
        /// <summary>
        /// Its concrete type, Windows or Java store, selects both the key-generation path and the
        /// install path in RenewCertificate; any other type makes renewal end as false.
        /// </summary>
        private readonly TORVATEC2.Core.Certificate.BaseCertificateStore _certificateStore;

        /// <summary>
        /// Only stores the settings; no store access or network call happens until a Handle method
        /// runs.
        /// </summary>
        public GetNewQuariVio(Guid installationId, String quariVioWebServiceUrl, String providerCertIssuedBy, Log log, TORVATEC2.Core.Certificate.BaseCertificateStore certificateStore, int certificatePreRenewalDays = 30)
        {
            _installationId = installationId;
            _quariVioWebServiceUrl = quariVioWebServiceUrl;
            _providerCertIssuedBy = providerCertIssuedBy;
            _certificatePreRenewalDays = certificatePreRenewalDays;
            _log = log;
            _certificateStore = certificateStore;
        }

        /// <summary>
        /// Renews with an access code as the credential and no client certificate. It returns false
        /// for a blank code without contacting the service, and false for any exception.
        /// </summary>
        public bool HandleGetNewQuariVio(String accessCode, ICertificateRequestGenerator certificateRequestGenerator)
        {
            try
            {
                _log.LogInformation("GetNewQuariVio Call received with Access Code.", LogEventIDs.Information, "General");

                if (string.IsNullOrWhiteSpace(accessCode))
                {
                    _log.LogWarning("Access Code can not be null or empty. No new quariVio will be requested.", LogEventIDs.Error, "Urgent");
                    return false;
                }

                // Passing the access code makes RenewCertificate put it in the request body
                // instead of attaching a client certificate.
                return RenewCertificate(certificateRequestGenerator, accessCode);
            }
            catch (Exception exception)
            {
                _log.LogError($"An Exception occured in HandleGetNewQuariVio method with Access Code. Message: {exception.Message}, Exception: {exception}", LogEventIDs.Error, "Urgent");
                return false;
            }
        }

        /// <summary>
        /// Automatic renewal: collects eligible certificates, narrows them to one per due
        /// provider-office group, and renews each using that certificate for client authentication.
        /// </summary>
        public bool HandleGetNewQuariVio(ICertificateRequestGenerator certificateRequestGenerator)
        {
            try
            {
                _log.LogInformation("GetNewQuariVio Call received without Access Code.", LogEventIDs.Information, "General");

                List<X509Certificate2> certificates = GetUserCertificatesFromCertificateStore();

                _log.LogInformation($"Fetched a total of {certificates.Count} client certificates from the User Certificate Store.", LogEventIDs.Information, "General");

                // Filter out certificates that do not need renewal
                List<X509Certificate2> certificatesNeedingRenewal = FilterCertificatesNeedingRenewal(certificates);

                _log.LogInformation($"Only a total of {certificatesNeedingRenewal.Count} client certificates needs to be renewed at the moment.", LogEventIDs.Information, "General");

                var allOk = true;

                foreach (var certificate in certificatesNeedingRenewal)
                {
                    var allOkForThisOne = RenewCertificate(certificateRequestGenerator, null, certificate);
                    // Combined with &= so a failure does not stop later certificates from being
                    // attempted; the result is true only if every due certificate renewed, and
                    // also true when none were due.
                    allOk &= allOkForThisOne;

                    // Details come from the old certificate, so the log names the group even when
                    // renewal failed.
                    var certDetails = CertificateHelper.GetCertificateDetails(certificate);

                    if(allOkForThisOne)
                        _log.LogInformation($"Client certificate: Provider Id {certDetails.ProviderNumber}, Office Id: {certDetails.OfficeNumber} renewed successfully.", LogEventIDs.Information, "General");
                    else
                        _log.LogError($"Client certificate: Provider Id {certDetails.ProviderNumber}, Office Id: {certDetails.OfficeNumber} failed to be renewed.", LogEventIDs.Error, "Urgent");
                }

                return allOk;
            }
            catch (Exception exception)
            {
                _log.LogError($"An Exception occured in HandleGetNewQuariVio method without Access Code. Message: {exception.Message}, Exception: {exception}", LogEventIDs.Error, "Urgent");
                return false;
            }
        }

        /// <summary>
        /// Builds a signing request with a fresh key, sends it authenticated either by accessCode
        /// or by the given client certificate, and installs the returned certificates. It returns
        /// true on an OK response even if nothing was installed, and false on any other status, a
        /// blank request or an exception.
        /// </summary>
        private bool RenewCertificate(ICertificateRequestGenerator certificateRequestGenerator, String accessCode = null, X509Certificate2 certificate = null)
        {
            try
            {
                System.Security.Cryptography.RSACryptoServiceProvider rsa = null;
                var certificateSigningRequest = string.Empty;
                // Alias for the Java store's new key pair; the same value creates the key, builds
                // the request and later receives the signed certificate, so it must stay unchanged
                // for the whole call.
                var randomId = Guid.NewGuid().ToString();


                //Generate Certificate Request
                switch (_certificateStore)
                {
                    case TORVATEC2.Core.Certificate.WindowsCertificateStore winstore:
                        // The Windows path returns the private key through rsa, which is kept so
                        // it can be attached to the issued certificate below.
                        certificateSigningRequest = certificateRequestGenerator.GenerateCertificateRequest(out rsa);
                        if (string.IsNullOrWhiteSpace(certificateSigningRequest))
                        {
                            _log.LogWarning("WindowsCertificateStore: A Certificate Signing Request could not be generated. CSR: " + certificateSigningRequest, LogEventIDs.Error, "General");
                            return false;
                        }
                        break;
                    case TORVATEC2.Core.Certificate.JavaCertificateStore javaStore:
                        javaStore.GenerateKeyPair(randomId);
                        certificateSigningRequest = javaStore.GenerateKeySigningRequest(randomId);
                        if (string.IsNullOrWhiteSpace(certificateSigningRequest))
                        {
                            _log.LogWarning("JavaCertificateStore: A Certificate Signing Request could not be generated. CSR: " + certificateSigningRequest, LogEventIDs.Error, "General");
                            return false;
                        }
                        break;
                    default:
                        // Thrown inside the try, so an unsupported store type ends as a logged
                        // false result.
                        throw new NotImplementedException($"No implementation found for Certificate Store Type: {_certificateStore.GetType()} to generate a Certificate Request");
                }


                //Send Certificate Request
                var webRequest = (HttpWebRequest)WebRequest.Create(_quariVioWebServiceUrl + "/api/GetNewQuariVio");
                webRequest.ContentType = "text/json";
                webRequest.Method = "POST";

                // if certificate is passed that means that client certificate should be sent with the request.
                // else send access code in the request.
                GetNewQuariVioRequest quariVioRequest;
                // A blank accessCode means the automatic path: the old certificate is attached for
                // client authentication and AccessCode is left null in the body.
                if (string.IsNullOrWhiteSpace(accessCode))
                {
                    _log.LogInformation("Access Code was not provided therefore a Client Certificate will be sent to validate the request when calling QuariVio Web service.", LogEventIDs.Information, "General");
                    quariVioRequest = new GetNewQuariVioRequest
                    {
                        InstallationId = _installationId,
                        CertificateRequest = certificateSigningRequest
                    };

                    webRequest.ClientCertificates.Add(certificate);
                }
                else
                {
                    _log.LogInformation("An Access Code was provided and will be sent to validate the request when calling QuariVio Web service.", LogEventIDs.Information, "General");
                    quariVioRequest = new GetNewQuariVioRequest
                    {
                        InstallationId = _installationId,
                        AccessCode = accessCode,
                        CertificateRequest = certificateSigningRequest
                    };
                }

                // The body is written and the stream disposed before GetResponse, which completes
                // the request.
                using (StreamWriter requestWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    string request = JsonConvert.SerializeObject(quariVioRequest);
                    requestWriter.Write(request);
                    requestWriter.Flush();
                }


                // Set response Certificates
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {
                    // GetResponse throws WebException for error status codes, and the outer catch
                    // turns that into false; this check separates OK from other non-error
                    // statuses.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        _log.LogInformation("Received an HttpStatusCode.OK response from QuariVio web service.", LogEventIDs.Information, "General");
                        Encoding enc = Encoding.UTF8;
                        string responseJson;
                        using (StreamReader responseReader = new StreamReader(response.GetResponseStream(), enc))
                        {
                            responseJson = responseReader.ReadToEnd();
                        }

                        var responseObject = JsonConvert.DeserializeObject<GetNewQuariVioResponse>(responseJson);

                        // The response carries one base64 blob; Import parses it into a collection
                        // that may hold the issued certificate together with CA certificates.
                        var certificateBytes = Convert.FromBase64String(responseObject.CertificateResponse);
                        X509Certificate2Collection certCollection = new X509Certificate2Collection();
                        certCollection.Import(certificateBytes);

                        var anyCertificateInstalled = false;
                        // A certificate can match more than one of the checks below, and each
                        // match installs it into the place that check names.
                        foreach (X509Certificate2 mycert in certCollection)
                        {
                            // Intermediate CA subjects go to the current user's intermediate
                            // authority store on Windows; the Java store takes them without a
                            // store choice.
                            if (mycert.Subject == "CN=CanDentAssocTestCA" || mycert.Subject == "CN=CanDentAssocCA")
                            {
                                switch (_certificateStore)
                                {
                                    case TORVATEC2.Core.Certificate.WindowsCertificateStore winstore:
                                        _certificateStore.AddCertificate(mycert, StoreName.CertificateAuthority, StoreLocation.CurrentUser);
                                        anyCertificateInstalled = true;
                                        break;
                                    case TORVATEC2.Core.Certificate.JavaCertificateStore javaStore:
                                        _certificateStore.AddCertificate(mycert);
                                        anyCertificateInstalled = true;
                                        break;
                                    default:
                                        throw new Exception($"An unknown certificate store: {_certificateStore.GetType()}");
                                }
                            }
                            // The root CA subject goes to the current user's trusted root store on
                            // Windows.
                            if (mycert.Subject == "CN=CanDentAssocROOTCA")
                            {
                                switch (_certificateStore)
                                {
                                    case TORVATEC2.Core.Certificate.WindowsCertificateStore winstore:
                                        _certificateStore.AddCertificate(mycert, StoreName.Root, StoreLocation.CurrentUser);
                                        anyCertificateInstalled = true;
                                        break;
                                    case TORVATEC2.Core.Certificate.JavaCertificateStore javaStore:
                                        _certificateStore.AddCertificate(mycert);
                                        anyCertificateInstalled = true;
                                        break;
                                    default:
                                        throw new Exception($"An unknown certificate store: {_certificateStore.GetType()}");
                                }
                            }
                            // Every certificate whose issuer is not the root CA is treated as the
                            // new client certificate; the root itself names the root as issuer and
                            // is excluded.
                            if (mycert.Issuer != "CN=CanDentAssocROOTCA")
                            {
                                if (_certificateStore is TORVATEC2.Core.Certificate.WindowsCertificateStore)
                                {
                                    // Attaches the key made for the signing request, so the
                                    // installed certificate has a private key, which the store
                                    // scan requires before picking it up for a later renewal.
                                    mycert.PrivateKey = rsa;
                                    _certificateStore.AddCertificate(mycert);
                                    anyCertificateInstalled = true;
                                }
                                if (_certificateStore is TORVATEC2.Core.Certificate.JavaCertificateStore jStore)
                                {
                                    // import the certificate in the certificate store
                                    jStore.ImportSignedKey(randomId, mycert);

                                    //delete the old key
                                    var certificateDetail = CertificateHelper.GetCertificateDetails(mycert);
                                    // Build alias name for the certificate from provider Id and office id
                                    var certificateAlias = string.IsNullOrWhiteSpace(certificateDetail.ProviderNumber) ||
                                                string.IsNullOrWhiteSpace(certificateDetail.OfficeNumber)
                                                ? certificateDetail.Name
                                                : $"{certificateDetail.ProviderNumber}-{certificateDetail.OfficeNumber}";

                                    // The old entry is removed first so the new key can take over
                                    // the same alias in UpdateKeyAlias.
                                    jStore.DeleteAlias(certificateAlias);

                                    //update the key to the new installed certificate
                                    jStore.UpdateKeyAlias(randomId, certificateAlias);

                                }
                            }
                        }

                        if (anyCertificateInstalled)
                        {
                            _log.LogInformation("Received certificates are installed in certificate store successfully.", LogEventIDs.Information, "General");
                        }
                        else
                        {
                            _log.LogWarning($"No new certificates are installed in certificate store. Received {certCollection.Count} certificates in total", LogEventIDs.Information, "General");
                        }

                        // True here even when no certificate matched a check, which is only logged
                        // as a warning.
                        return true;
                    }
                    else
                    {
                        _log.LogWarning($"Received Http Status Code: {response.StatusCode}: {response.StatusCode} response from QuariVio web service therefore No new client certificates are added to the Certificate store", LogEventIDs.Error, "Urgent");
                        return false;
                    }
                }

            }
            catch (Exception exception)
            {
                _log.LogError($"An Exception occured in HandleWebServiceCall method therefore No new client certificates are added to the Certificate store. Message: {exception.Message}, Exception: {exception}", LogEventIDs.Error, "Urgent");
                return false;
            }
        }

        /// <summary>
        /// Keeps certificates that have a private key, a configured issuer, an expiry still in the
        /// future and both provider and office numbers; expiry here is compared with local time.
        /// </summary>
        private List<X509Certificate2> GetUserCertificatesFromCertificateStore()
        {
            // RemoveEmptyEntries drops empty items, so 'A,,B' gives two issuers; an entry made
            // only of spaces is kept and becomes empty after Trim at comparison.
            var listConfigIssuedBy = _providerCertIssuedBy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var userCertificates = new List<X509Certificate2>();

            // Reloaded before enumeration so the scan works on the store's current contents.
            _certificateStore.ReloadAllCertificates();


            // get client certificates that are expiring soon
            foreach (X509Certificate2 cert in _certificateStore.Certificates)
            {
                var certificateDetail = CertificateHelper.GetCertificateDetails(cert);

                // Substring(3) drops the first three characters of the issuer, so 'CN=Issuer A'
                // becomes 'Issuer A' before the case-insensitive comparison.
                if (cert.HasPrivateKey && //requires PrivateKey to Auhenticate
                    listConfigIssuedBy.Any(issuer => cert.Issuer.Substring(3).ToLower().Equals(issuer.Trim().ToLower())) && //issued by one of the defined issuers in config
                    cert.NotAfter > DateTime.Now && //certificate expires in future - it should be an active certificate
                    !string.IsNullOrWhiteSpace(certificateDetail.ProviderNumber) &&
                    !string.IsNullOrWhiteSpace(certificateDetail.OfficeNumber))
                {
                    // certificate contains private key and does not belong to a subsidiary. Add in the filtered list for further checking
                    userCertificates.Add(cert);
                }
            }

            return userCertificates;
        }

        /// <summary>
        /// Groups certificates by provider number concatenated with office number. For each group
        /// with no certificate valid beyond now plus the pre-renewal days in UTC, it returns the
        /// group's latest-expiring certificate, so the result holds at most one certificate per
        /// group.
        /// </summary>
        private List<X509Certificate2> FilterCertificatesNeedingRenewal(List<X509Certificate2> certificates)
        {
            List<X509Certificate2> certificatesNeedingRenewal = new List<X509Certificate2>();

            // With 30 days, a group whose certificates expire in 10 and 25 days yields the 25-day
            // one; adding a third certificate expiring in 60 days drops the group, since that
            // certificate already covers it.
            foreach (var groupedCerts in certificates.GroupBy(c => CertificateHelper.GetCertificateDetails(c).ProviderNumber + CertificateHelper.GetCertificateDetails(c).OfficeNumber))
            {
                // Certificates lacking both numbers are skipped; the store scan already excludes
                // those.
                if(!string.IsNullOrWhiteSpace(groupedCerts.Key))
                {
                    // if NOT any of the certs has a NotAfter > (datetimenow + _certificatePreRenewalDays)
                    if (!groupedCerts.Any(pc => pc.NotAfter > DateTime.UtcNow.AddDays(_certificatePreRenewalDays)))
                    {
                        // FirstOrDefault cannot return null here because every group has at least
                        // one member.
                        var latestCert = groupedCerts.OrderByDescending(c => c.NotAfter).FirstOrDefault();
                        if(latestCert.NotAfter < DateTime.UtcNow.AddDays(_certificatePreRenewalDays))
                            certificatesNeedingRenewal.Add(latestCert);
                    }
                }
            }

            return certificatesNeedingRenewal;
        }
    }
}
