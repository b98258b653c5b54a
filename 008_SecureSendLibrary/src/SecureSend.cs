using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace SecureSendLibrary
{
    public class SecureSend : SecureSendRestClient
    {
        #region Enums
        /// <summary>
        /// Possible values of the size field used in searches
        /// </summary>
        public enum MessageCriteria
        {
            /// <summary>
            /// The Description strings are the exact values sent to the service. "any" is special:
            /// the search methods send it as an empty string.
            /// </summary>
            [Description("any")]
            Any,
            [Description("equals")]
            Equal,
            [Description("more than")]
            More,
            [Description("less than")]
            Less
        }

        /// <summary>
        /// Possible values of the status field used in the search message operations.
        /// </summary>
        public enum MessageStatus
        {
            [Description("any")]
            Any,
            [Description("downloaded")]
            Downloaded,
            [Description("not downloaded")]
            NotDownloaded
        }

        /// <summary>
        /// Possible message types used on the search message operations
        /// </summary>
        public enum MessageType
        {
            [Description("sent")]
            Sent,
            [Description("received")]
            Received
        }

        #endregion Enums

        #region Private Variables
        private readonly RestClient _client;
        private readonly string _url;
        private readonly string _providerId;
        private readonly string _officeId;
        /// <summary>
        /// This field is static, so it is shared by every SecureSend instance. Each constructor
        /// call overwrites it, and the issuer check uses whatever value the most recently built
        /// instance passed.
        /// </summary>
        private static string _providerCertificateIssuedBy;
        private readonly int _timeout;
        #endregion

        /// <summary>
        /// Gets the description of an Enum
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetEnumDescription(Enum value)
        {
            // Reads the Description attribute of the enum member, for example
            // MessageStatus.NotDownloaded gives "not downloaded". A member without the attribute
            // falls back to its name. A value that is not a defined member makes GetField return
            // null and throws.
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes != null && attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        #region Constructor
        /// <summary>
        /// Creates a new client for the Secure Send API
        /// </summary>
        /// <param name="webApiBaseUrl">Base URL of the Web API</param>
        /// <param name="providerCertificateIssuedBy">Organisation that issues the certificate</param>
        /// <param name="timeout">Specified time the system should wait before timing out</param>
        /// <param name="providerId">Identifier of the healthcare provider</param>
        /// <param name="officeId">Identifier of the health records office</param>
        public SecureSend(string webApiBaseUrl, string providerCertificateIssuedBy = null, int timeout = 60, string providerId = null, string officeId = null)
        {
            // A trailing slash is ensured so that relative resources such as "api/..." are
            // appended to the full base path. Without it, the last path segment of the base URL
            // would be replaced.
            _url = webApiBaseUrl.EndsWith("/") ? webApiBaseUrl : webApiBaseUrl + "/";
            _providerId = providerId;
            _officeId = officeId;
            _providerCertificateIssuedBy = providerCertificateIssuedBy;
            // timeout is given in seconds, and RestClient expects milliseconds. The default of 60
            // becomes 60000.
            _timeout = timeout * 1000;
            // A single RestClient serves every call. DownloadFile and similar methods change its
            // BaseUrl for their own request only, and GetSessionToken sets its certificates, which
            // persist across calls on the same instance.
            _client = new RestClient(_url) { Timeout = _timeout, Authenticator = new QuerySegmentFiller() };
        }

        /// <summary>
        /// RestSharp 106 moves the query of a resource ("...?messageId={messageId}") into query-string
        /// parameters when the request is made, so the UrlSegment parameters no longer reach those
        /// placeholders. The client calls this hook before it builds each URL: every query value that
        /// is still a "{name}" placeholder takes the value of the UrlSegment parameter of that name.
        /// </summary>
        private class QuerySegmentFiller : RestSharp.Authenticators.IAuthenticator
        {
            public void Authenticate(IRestClient client, IRestRequest request)
            {
                foreach (var query in request.Parameters.Where(p => p.Type == ParameterType.QueryString).ToList())
                {
                    var segment = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.UrlSegment && "{" + p.Name + "}" == Convert.ToString(query.Value));
                    if (segment != null)
                        query.Value = segment.Value;
                }
            }
        }
        #endregion Constructor

        #region private methods for handling files

        /// <summary>
        /// Creates the file locally
        /// </summary>
        /// <param name="info">File information</param>
        /// <param name="directory">Directory where the original file will be saved</param>
        /// <param name="filename">Filename of the original file</param>
        private static void CreateFile(byte[] info, string directory, string filename)
        {
            // The name is lower-cased and joined to the directory with a backslash. An existing
            // file with the same name is overwritten by File.Create.
            using (FileStream fs = File.Create(directory + @"\" + filename.ToLower()))
            {
                // Add some information to the file.
                fs.Write(info, 0, info.Length);
                // Flush runs before the using block disposes the stream, so all bytes are on disk
                // before the caller is handed the path.
                fs.Flush();
            }
        }
        #endregion private methods for handling files

        #region For Senders
        #region Form 1 Controller - Initiation

        /// <summary>
        /// Creates a new session for the set of credentials used on the operation
        /// </summary>
        /// <param name="name">Name of the Sender.</param>
        /// <returns>A session token</returns>
        public Guid GetSessionToken(string name)
        {
            // The certificate is chosen by the providerId and officeId given to the constructor.
            // If either is null, no certificate can match, and the call fails with a 404 before
            // any request is sent.
            var certificate = GetClientCertificate(_providerId, _officeId);
            if (certificate == null)
                throw new HttpException(404, "Certificate not found.");
            // The Name form value goes with the client certificate. The certificate, not the name,
            // identifies the caller.
            var mRequest = new RestRequest("api/exchangedocument/GetSessionToken", Method.POST) { RequestFormat = DataFormat.Json, AlwaysMultipartFormData = true };
            mRequest.AddParameter("Name", name);
            mRequest.AddHeader("version", "1");
            // The certificate is set on the shared RestClient, not on this request alone. It
            // therefore stays attached to every later call made through this instance.
            _client.ClientCertificates = new X509CertificateCollection { certificate };
            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        break;
                    // In this certificate flow, 403 means the certificate was rejected and 401
                    // means the owner has not enabled the service.
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Invalid certificate.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "The certificate owner has not enabled Secure Send.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            else
            {
                // A request that did not complete, for example because of a timeout or a DNS or
                // TLS failure, is reported as 503 carrying the transport error message, so callers
                // see one status for all transport failures.
                throw new HttpException(503, response.ErrorException.Message);
            }
                
            // On 200 the body must be a bare GUID string. new Guid throws FormatException for
            // anything else, including a GUID wrapped in JSON quotes.
            return new Guid(response.Content);
        }

        /// <summary>
        /// This overload authenticates with an external token instead of a certificate. It requires
        /// providerId and officeId from the constructor and sends them as providerValues[0].
        /// </summary>
        public Guid GetSessionToken(string name, string type, string authenticationToken, string authenticationName)
        {
            // Inputs are checked locally and reported as 400 before any network call, so a blank
            // argument never reaches the service.
            if (string.IsNullOrWhiteSpace(name))
                throw new HttpException(400, "Invalid Parameter: Name.");
            if (string.IsNullOrWhiteSpace(type))
                throw new HttpException(400, "Invalid Parameter: Type.");
            if (string.IsNullOrWhiteSpace(authenticationToken))
                throw new HttpException(400,"Invalid Parameter: AuthenticationToken.");
            if (string.IsNullOrWhiteSpace(authenticationName))
                throw new HttpException(400, "Invalid Parameter: AuthenticationName.");
            if (string.IsNullOrWhiteSpace(_providerId) || string.IsNullOrWhiteSpace(_officeId) )
                throw new HttpException(400, "Invalid Parameter: ProviderId AND/OR OfficeId.");


            // The {name} placeholders are filled by the UrlSegment parameters below. Each
            // placeholder name must match its AddParameter name exactly, or the literal "{...}"
            // text is sent instead.
            var mRequest = new RestRequest("api/exchangedocument/GetSessionToken?userName={userName}&type={type}&authenticationName={authenticationName}&authenticationToken={authenticationToken}&providerValues[0][key]={providerId}&providerValues[0][value]={officeId}", Method.POST) { RequestFormat = DataFormat.Json};
            mRequest.AddHeader("version", "1");
            mRequest.AddParameter("userName", name, ParameterType.UrlSegment);
            mRequest.AddParameter("type", type, ParameterType.UrlSegment);
            mRequest.AddParameter("authenticationName", authenticationName, ParameterType.UrlSegment);
            mRequest.AddParameter("authenticationToken", authenticationToken, ParameterType.UrlSegment);
            mRequest.AddParameter("providerId", _providerId, ParameterType.UrlSegment);
            mRequest.AddParameter("officeId", _officeId, ParameterType.UrlSegment);
            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        break;
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing or invalid");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            else
            {
                throw new HttpException(503, response.ErrorException.Message);
            }

            return new Guid(response.Content);
        }
        
        /// <summary>
        /// Creates a new session for the set of credentials used on the operation
        /// </summary>
        /// <param name="username">Username of the Sender.</param>
        /// <param name="password">Password of the Sender.</param>
        /// <returns>A Session object that contains token and duration</returns>
        public Session GetSessionToken(string username, string password)
        {
            // Multipart form data puts Username and Password in the request body rather than in
            // the URL.
            var mRequest = new RestRequest("api/exchangedocument/GetSessionToken", Method.POST) { RequestFormat = DataFormat.Json, AlwaysMultipartFormData = true };
            mRequest.AddParameter("Username", username);
            mRequest.AddParameter("Password", password);
            mRequest.AddHeader("version", "1");

            var response = _client.Execute<Session>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        break;
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing or invalid");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Invalid credentials.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            else
            {
                throw new HttpException(503, response.ErrorException.Message);
            }
            // Unlike the other overloads, this one returns the deserialized Session, which holds
            // the token and its duration.
            return response.Data;
        }

        #endregion

        #region Form 2 Controller - Find Recipient

        /// <summary>
        /// Search the Provider Directory for Provider matches given provided mandatory Search Criteria and optional Search Criteria
        /// </summary>
        /// <param name="token">Authentication Token</param>
        /// <param name="firstName">First Name of the Principal/Recipient being searched.</param>
        /// <param name="middleName">Middle Name of the Principal/Recipient being searched.</param>
        /// <param name="lastName">Last Name of the Principal/Recipient being searched.</param>
        /// <param name="city">The city of the Provider being searched.</param>
        /// <param name="phone">The phone number to search.</param>
        /// <param name="postal">The postal code of the Provider being searched.</param>
        /// <param name="address">The street address of the Provider being searched.</param>
        /// <param name="provinceId">Reference ID of the Provider being to use for search.</param>
        /// <param name="specialtyId">Reference Id of the speciality to use for search.</param>
        /// <param name="email">The email address of the Provider being searched.</param>
        /// <param name="company">Company name associated with the Provider.</param>
        /// <param name="language">Language Code to use for the specialty/province/discipline information. Defaults to 'EN'</param>
        /// <returns></returns>
        public IList<Provider> SearchForProvider(Guid token, string firstName, string middleName, string lastName, string city, string phone, string postal, string address, int? provinceId,
                                                        int? specialtyId, string email, string company = "", string language = "EN")
        {
            var mRequest = new RestRequest(
                "api/exchangedocument/SearchForRecipient?firstName={firstName}&middleName={middleName}&lastName={lastName}&city={city}&phone={phone}&postal={postal}&address={address}&provinceId={provinceId}&specialtyId={specialtyId}&email={email}&company={company}&language={language}",
                Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("token", token.ToString());
            // This endpoint is called with API version 3, while most others use 1 or 2. The
            // version header selects the service contract, so changing it can change the response
            // shape.
            mRequest.AddHeader("version", "3");
            mRequest.AddParameter("firstName", firstName, ParameterType.UrlSegment);
            mRequest.AddParameter("middleName", middleName, ParameterType.UrlSegment);
            mRequest.AddParameter("lastName", lastName, ParameterType.UrlSegment);
            mRequest.AddParameter("city", city, ParameterType.UrlSegment);
            mRequest.AddParameter("phone", phone, ParameterType.UrlSegment);
            mRequest.AddParameter("postal", postal, ParameterType.UrlSegment);
            mRequest.AddParameter("address", address, ParameterType.UrlSegment);
            // A null province or specialty is sent as 0, so the URL never contains an empty
            // numeric segment.
            mRequest.AddParameter("provinceId", provinceId ?? 0, ParameterType.UrlSegment);
            mRequest.AddParameter("specialtyId", specialtyId ?? 0, ParameterType.UrlSegment);
            mRequest.AddParameter("email", email, ParameterType.UrlSegment);
            mRequest.AddParameter("company", company, ParameterType.UrlSegment);
            mRequest.AddParameter("language", language, ParameterType.UrlSegment);

            var response = _client.Execute<List<Provider>>(mRequest);
            // As in SearchMessage, ResponseStatus is not checked, so a request that never
            // completed is reported with status code 0 through the default branch.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return response.Data;
                case HttpStatusCode.Forbidden:
                    throw new HttpException(403, "Token has expired.");
                case HttpStatusCode.BadRequest:
                    throw new HttpException(400, "Type value is invalid.");
                case HttpStatusCode.NotFound:
                    throw new HttpException(404, "Service not found. No remote connection.");
                case HttpStatusCode.NotAcceptable:
                    throw new HttpException(406, "Required parameter missing.");
                case HttpStatusCode.RequestEntityTooLarge:
                    throw new HttpException(413, "Too many matches found.");
                case HttpStatusCode.InternalServerError:
                    throw new HttpException(500, "Server Error");
                case HttpStatusCode.ServiceUnavailable:
                    throw new HttpException(503, "Service not available");
                default:
                    throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
            }
        }


        /// <summary>
        /// Gets the list of most frequent recipients of the sender
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="officeId">Identifier of the party's office. Use SecureSend OID if missing.</param>
        /// <param name="providerId">Identifier of the caller. Use SecureSend ID if missing</param>
        /// <param name="language">Indicates the language of the recipient(s).</param>
        /// <returns></returns>
        public IList<Provider> GetMostFrequentRecipients(Guid token, string officeId = null, string providerId = null, string language = "EN")
        {
            // A blank officeId or providerId falls back to the value given to the constructor.
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? _providerId : providerId;
            // The ids and language are concatenated straight into the query without encoding,
            // unlike the UrlSegment parameters used elsewhere. A value containing '&' or '#' would
            // change the query.
            var mRequest = new RestRequest("api/exchangedocument/GetMostFrequentRecipients?providerValues[0][key]=" + detailedProviderId + "&providerValues[0][value]=" + detailedOfficeId + "&language=" + language, Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            var response = _client.Execute<List<Provider>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // A 403 is reported as token expiry only when no data was deserialized. A 403 that
                // came with a parseable body goes on to the generic error below.
                if (response.Data == null && response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new HttpException(403, "Token has expired.");
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Data;
                }
                if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                    throw new HttpException(503, "Service not available");

                throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion

        #region Form 3 Controller - Compose

        /// <summary>
        /// Sends a new message to a single member recipient
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="filePath">Full list of file paths to be sent</param>
        /// <param name="recipientDetail">Provider who receives the message</param>
        /// <param name="subject">Subject of the message</param>
        /// <param name="recipientType">Type of the recipient</param>
        /// <param name="note">Message to be sent</param>
        /// <param name="responseTo">Message this one responds to</param>
        /// <param name="password">Optional password to open the file</param>
        /// <param name="officeId">Identifier of the office that sends the message</param>
        /// <param name="providerId">Provider ID of the party who sends the message</param>
        /// <returns>HttpStatusCode returned by the service</returns>
        public HttpStatusCode SendMessage(Guid token, IEnumerable<string> filePath, Provider recipientDetail, string subject, string recipientType,
            string note, string responseTo, string password = "", string officeId = null, string providerId = null)
        {
            // Wraps the single recipient in a list. A null recipient is skipped by the other
            // overload, which then returns BadRequest.
            return SendMessage(token, filePath, new List<Provider> { recipientDetail }, subject, recipientType, note, responseTo, password, officeId, providerId);
        }

        /// <summary>
        /// Sends a new message to one or more member recipients
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="filePath">Full list of file paths to be sent</param>
        /// <param name="recipientDetails">Providers who receive the message</param>
        /// <param name="subject">Subject of the message</param>
        /// <param name="recipientType">Type of the recipient</param>
        /// <param name="note">Message to be sent</param>
        /// <param name="responseTo">Message this one responds to</param>
        /// <param name="password">Optional password to open the file</param>
        /// <param name="officeId">Identifier of the office that sends the message</param>
        /// <param name="providerId">Provider ID of the party who sends the message</param>
        /// <returns>HttpStatusCode returned by the service, BadRequest if there are no recipients</returns>
        public HttpStatusCode SendMessage(Guid token, IEnumerable<string> filePath, IEnumerable<Provider> recipientDetails, string subject, string recipientType,
            string note, string responseTo, string password = "", string officeId = null, string providerId = null)
        {
            // Each recipient becomes "UIN-OfficeID", and the recipients are comma-joined. For
            // example, two providers give "111-22,333-44". Null entries are skipped.
            var recipients = new List<string>();
            if (recipientDetails != null)
            {
                foreach (var recipient in recipientDetails)
                {
                    if (recipient != null)
                        recipients.Add(recipient.UIN + "-" + recipient.OfficeID);
                }
            }
            var recipientString = string.Join(",", recipients);
            // When there are no usable recipients, BadRequest is returned directly and no request
            // is sent.
            if (string.IsNullOrWhiteSpace(recipientString))
                return HttpStatusCode.BadRequest;

            var mRequest = new RestRequest("api/exchangedocument/SendMessage", Method.POST) { RequestFormat = DataFormat.Json, AlwaysMultipartFormData = true };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());

            // Each path is attached under its bare file name. The file must exist when the request
            // runs, and a null filePath throws here.
            foreach (var file in filePath)
            {
                mRequest.AddFile(Path.GetFileName(file), file);
            }
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? _providerId : providerId;
            mRequest.AddParameter("FromProviderId", detailedProviderId);
            mRequest.AddParameter("FromOfficeId", detailedOfficeId);
            mRequest.AddParameter("RecipientDetails", recipientString);
            mRequest.AddParameter("Subject", subject);
            mRequest.AddParameter("Note", note);
            mRequest.AddParameter("ResponseTo", responseTo);
            mRequest.AddParameter("RecipientType", recipientType);
            mRequest.AddParameter("Password", password);

            // The asynchronous call is blocked on with .Result. Any status the server returns,
            // including errors, is handed back as is rather than thrown.
            var response = _client.ExecuteTaskAsync(mRequest).Result;
            if (response.ResponseStatus == ResponseStatus.Completed)
                return response.StatusCode;
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 3 Controller - Compose

        #region Form 4 Controller - Confirm

        /// <summary>
        /// Returns a list of activity log based on parameters passed.
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="startDate">Filter by start date of date range of the message activity.</param>
        /// <param name="endDate">Filter by end date of date range of the message activity.</param>
        /// <param name="name">Filter by name of the sender.</param>
        /// <param name="officeId">Providefr office ID of the sender</param>
        /// <param name="providerId">Provider ID of the sender.</param>
        /// <returns></returns>
        public IList<ActivityLog> GetActivityLog(Guid token, DateTime? startDate = null, DateTime? endDate = null, string name = "", string officeId = null,
            string providerId = null)
        {
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? _providerId : providerId;
            // The dates are sent as yyyy-MM-dd with the invariant culture. A null date adds
            // nothing after "startDate=".
            var mRequest = new RestRequest("api/exchangedocument/GetActivityLog?providerValues[0][key]=" + detailedProviderId + "&providerValues[0][value]=" + detailedOfficeId +
                "&name=" + name + "&startDate=" + startDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) +
                "&endDate=" + endDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Method.POST)
            { RequestFormat = DataFormat.Json };

            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            var response = _client.Execute<List<ActivityLog>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "No values specified for providerValues parameter.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient’s details do not match the token used.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Returns the activity log entries of a specific activity log identifier.
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="activityLogId">Identifier of the activity log.</param>
        /// <returns></returns>
        public IList<ActivityLog> GetActivityLog(Guid token, Guid activityLogId)
        {
            // The provider values are sent empty on purpose, so the entries are chosen by
            // activityLogId alone.
            var mRequest = new RestRequest("api/exchangedocument/GetActivityLog?providerValues[0][key]=&providerValues[0][value]=&activityLogId=" + activityLogId, Method.POST)
            { RequestFormat = DataFormat.Json };

            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            var response = _client.Execute<List<ActivityLog>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "No values specified for providerValues parameter.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient’s details do not match the token used.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 4 Controller - Confirm

        #region Form 5 Controller - Status

        /// <summary>
        /// Archives one or more messages
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="messageIds">Identifiers of the messages to archive.</param>
        /// <returns>True if the messages were archived, otherwise throws the appropriate error code</returns>
        public bool ArchiveMessage(Guid token, Guid[] messageIds)
        {
            // The ids become messageId[0]=...&messageId[1]=..., in array order. An empty array
            // sends the bare "ArchiveMessage?" with no ids, and a null array throws.
            var restUrl = "api/exchangedocument/ArchiveMessage?";
            var paramString = "";
            for (var counter = 0; counter < messageIds.Length; counter++)
            {
                paramString = paramString + (counter == 0 ? "" : "&") + "messageId[" + counter + "]=" + messageIds[counter].ToString().Trim();
            }

            var mRequest = new RestRequest(restUrl + paramString, Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                    // Both 200 and 202 count as archived.
                    case HttpStatusCode.Accepted:
                        return true;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired or invalid.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "MessageId was not provided.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Invalid messageId.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Checks if a message has been viewed
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="messageId">Identifier of the message.</param>
        /// <returns>True if the message was viewed, otherwise false</returns>
        public bool IsMessageViewed(Guid token, Guid messageId)
        {
            var mRequest = new RestRequest("api/exchangedocument/IsMessageViewed?messageId=" + messageId, Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        // Only a body that equals "message viewed", ignoring case, counts as
                        // viewed. Any other text on a 200 response returns false.
                        return response.Content.ToLower().Equals("message viewed");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "MessageId provided not found.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }
        
        /// <summary>
        /// Search for a received message based on a set of parameters
        /// </summary>
        /// <param name="token">Token returned from the GetSessionToken method</param>
        /// <param name="fromDate">Start of date range of the message to search for</param>
        /// <param name="toDate">End of date range of the message to search for</param>
        /// <param name="size">Size of the message to search for. This is a mandatory field if sizeCriteria value is not SecureSend.MessageCriteria.Any</param>
        /// <param name="status">Indicates the current status of the message, downloaded or not</param>
        /// <param name="sizeCriteria">Criteria to use for in-return for the size of the message. Pls refer to SecureSend.MessageCriteria enum for reference</param>
        /// <param name="subject">Subject of the message</param>
        /// <param name="officeId">For legacy purposes - and should never be used in newer implementations</param>
        /// <param name="providerId">For legacy purposes - and should never be used in newer implementations</param>
        /// <returns></returns>
        public IList<MessageFileDetails> SearchReceivedMessages(Guid token, DateTime fromDate, DateTime toDate, double size, MessageStatus status, MessageCriteria sizeCriteria,
            string subject = "", string officeId = null, string providerId = null)
        {
            var mRequest = new RestRequest("api/exchangedocument/SearchMessages?type={type}&recipientProviderId={recipientProviderId}&recipientOfficeId={recipientOfficeId}&" +
                                            "fromDate={fromDate}&toDate={toDate}&size={size}&status={status}&sizeCriteria={sizeCriteria}&subject={subject}", Method.POST)
            { RequestFormat = DataFormat.Json };
            // The office and provider ids are sent empty when not given. Unlike most methods, this
            // one does not fall back to the configured ids.
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? "" : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? "" : providerId;
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("recipientProviderId", detailedProviderId, ParameterType.UrlSegment);
            mRequest.AddParameter("recipientOfficeId", detailedOfficeId, ParameterType.UrlSegment);
            // The type is fixed to "received". SearchSentMessages uses the same endpoint with
            // "sent" and sender-side parameter names.
            mRequest.AddParameter("type", "received", ParameterType.UrlSegment);
            // DateTime.MinValue, the default for DateTime, means "no start date" and sends an
            // empty value. Any other date is sent as yyyy-MM-dd, for example 2020-03-07.
            mRequest.AddParameter("fromDate", fromDate == DateTime.MinValue ? "" : fromDate.ToString("yyyy-MM-dd"), ParameterType.UrlSegment);
            // With no end date given, today's UTC date is used, so the range always has an upper
            // bound.
            mRequest.AddParameter("toDate", toDate == DateTime.MinValue ? DateTime.UtcNow.ToString("yyyy-MM-dd") : toDate.ToString("yyyy-MM-dd"), ParameterType.UrlSegment);
            // A size of 0 sends an empty value. Any other size is formatted with the current
            // culture, so 1.5 may be sent as "1,5" on a machine whose decimal separator is a
            // comma.
            mRequest.AddParameter("size", size == 0 ? "" : size.ToString(), ParameterType.UrlSegment);
            // The description "any" is sent as an empty status, which leaves status out of the
            // filter. Other values are sent as their description, for example "not downloaded".
            var statusStr = GetEnumDescription(status);
            mRequest.AddParameter("status", statusStr.Equals("any") ? "" : statusStr, ParameterType.UrlSegment);
            var sizeCriteriaStr = GetEnumDescription(sizeCriteria);
            mRequest.AddParameter("sizeCriteria", sizeCriteriaStr.Equals("any") ? "" : sizeCriteriaStr, ParameterType.UrlSegment);
            mRequest.AddParameter("subject", subject, ParameterType.UrlSegment);

            var response = _client.Execute<List<MessageFileDetails>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required field(s) missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Invalid value specified for parameter.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 5 Controller - Status
        #endregion For Senders

        #region For Recipients

        #region Form 2 Controller - Received List

        /// <summary>
        /// Gets the information of the messages received by the office
        /// </summary>
        /// <param name="token">Token returned from the GetSessionToken method</param>
        /// <param name="officeId">Identifier of the office. Uses the configured office if missing</param>
        /// <returns>List of received message details</returns>
        public IList<MessageFileDetails> GetReceivedMessagesInformation(Guid token, string officeId = null)
        {
            // The officeId placeholder is filled below, falling back to the configured office.
            var mRequest = new RestRequest("api/exchangedocument/GetReceivedMessagesInformation?officeId={officeId}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            mRequest.AddParameter("officeId", detailedOfficeId, ParameterType.UrlSegment);

            var response = _client.Execute<List<MessageFileDetails>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // Errors are mapped only when nothing was deserialized, and then only for 400, 401,
                // 403, 500 and 503. Every other outcome returns Data as is, which may be null.
                if (response.Data == null)
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            throw new HttpException(400, "Required parameter missing.");
                        case HttpStatusCode.Unauthorized:
                            throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                        case HttpStatusCode.ServiceUnavailable:
                            throw new HttpException(503, "Service not available");
                        case HttpStatusCode.Forbidden:
                            throw new HttpException(403, "Token has expired.");
                        case HttpStatusCode.InternalServerError:
                            throw new HttpException(500, "Server error.");
                    }
                }
                return response.Data;
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Gets the information of the messages sent by the office
        /// </summary>
        /// <param name="token">Token returned from the GetSessionToken method</param>
        /// <param name="officeId">Identifier of the office. Uses the configured office if missing</param>
        /// <returns>List of sent message details</returns>
        public IList<MessageFileDetails> GetSentMessagesInformation(Guid token, string officeId = null)
        {
            // Unlike the received list, every non-200 status here is thrown.
            var mRequest = new RestRequest("api/exchangedocument/GetSentMessagesInformation?officeId={officeId}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            mRequest.AddParameter("officeId", detailedOfficeId, ParameterType.UrlSegment);

            var response = _client.Execute<List<MessageFileDetails>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Search for a sent message based on a set of parameters
        /// </summary>
        /// <param name="token">Token returned from the GetSessionToken method</param>
        /// <param name="fromDate">Start of date range of the message to search for</param>
        /// <param name="toDate">End of date range of the message to search for</param>
        /// <param name="size">Size of the message to search for. This is a mandatory field if sizeCriteria value is not SecureSend.MessageCriteria.Any</param>
        /// <param name="status">Indicates the current status of the message, downloaded or not</param>
        /// <param name="sizeCriteria">Criteria to use for in-return for the size of the message. Pls refer to SecureSend.MessageCriteria enum for reference</param>
        /// <param name="subject">Subject of the message</param>
        /// <param name="officeId">For legacy purposes - and should never be used in newer implementations</param>
        /// <param name="providerId">For legacy purposes - and should never be used in newer implementations</param>
        /// <returns></returns>
        public IList<MessageFileDetails> SearchSentMessages(Guid token, DateTime fromDate, DateTime toDate, double size, MessageStatus status, MessageCriteria sizeCriteria,
            string subject = "", string officeId = null, string providerId = null)
        {
            var mRequest = new RestRequest("api/exchangedocument/SearchMessages?type={type}&senderProviderId={senderProviderId}&senderOfficeId={senderOfficeId}&" +
                                            "fromDate={fromDate}&toDate={toDate}&size={size}&status={status}&sizeCriteria={sizeCriteria}&subject={subject}", Method.POST)
            { RequestFormat = DataFormat.Json };
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? "" : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? "" : providerId;
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("senderProviderId", detailedProviderId, ParameterType.UrlSegment);
            mRequest.AddParameter("senderOfficeId", detailedOfficeId, ParameterType.UrlSegment);
            // The mirror of SearchReceivedMessages: same endpoint and the same date, size and enum
            // handling, but with sender id parameters and type "sent".
            mRequest.AddParameter("type", "sent", ParameterType.UrlSegment);
            mRequest.AddParameter("fromDate", fromDate == DateTime.MinValue ? "" : fromDate.ToString("yyyy-MM-dd"), ParameterType.UrlSegment);
            mRequest.AddParameter("toDate", toDate == DateTime.MinValue ? DateTime.UtcNow.ToString("yyyy-MM-dd") : toDate.ToString("yyyy-MM-dd"), ParameterType.UrlSegment);
            mRequest.AddParameter("size", size == 0 ? "" : size.ToString(), ParameterType.UrlSegment);
            var statusStr = GetEnumDescription(status);
            mRequest.AddParameter("status", statusStr.Equals("any") ? "" : statusStr, ParameterType.UrlSegment);
            var sizeCriteriaStr = GetEnumDescription(sizeCriteria);
            mRequest.AddParameter("sizeCriteria", sizeCriteriaStr.Equals("any") ? "" : sizeCriteriaStr, ParameterType.UrlSegment);
            mRequest.AddParameter("subject", subject, ParameterType.UrlSegment);

            var response = _client.Execute<List<MessageFileDetails>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required(s) field missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Invalid value specified for parameter.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 2 Controller - Received List

        #region Form 3 Controller - Review

        /// <summary>
        /// Downloads a single file of a message
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="fileReference">Reference of the file to be downloaded</param>
        /// <param name="messageId">Unique identifier of the message that holds the file</param>
        /// <param name="fileLocation">The local path to save the file.</param>
        /// <param name="downloadBaseUrl">The URL to be used for the download operation</param>
        /// <returns>Returns the local path and filename of the downloaded file</returns>
        public string DownloadFile(Guid token, string fileReference, Guid messageId, string fileLocation, string downloadBaseUrl)
        {
            // The reference and message id fill the URL placeholders through UrlSegment
            // parameters.
            var mRequest = new RestRequest("api/exchangedocument/DownloadFile?fileReference={fileReference}&messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };

            // A non-blank downloadBaseUrl replaces the shared client's BaseUrl for this call only;
            // it is set back to the API's URL once the response is in.
            if (!string.IsNullOrWhiteSpace(downloadBaseUrl))
                _client.BaseUrl = new Uri(downloadBaseUrl);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("fileReference", fileReference, ParameterType.UrlSegment);
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        // The body is turned into a file only on 200, so an error body is never
                        // written to disk.
                        var fileDetails = response.RetrieveFile();
                        return CreateLocalFile(fileDetails, fileLocation);
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient details does not match the token used.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired or file is no longer available.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Invalid value specified for required parameter.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Message Id provided not found.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "File is still processing. Try again later.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Downloads a single file of a message using a search message file object
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="fileLocation">The local path to save the file.</param>
        /// <param name="fileDetails">Details of the file to be downloaded</param>
        /// <returns>Returns the local path and filename of the downloaded file</returns>
        public string DownloadFile(Guid token, string fileLocation, MessageFileDetails fileDetails)
        {
            var mRequest = new RestRequest("api/exchangedocument/DownloadFile?fileReference={fileReference}&messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };

            // Same as the other DownloadFile overload, but the base URL, reference and message id
            // come from a search result. A null fileDetails throws here.
            if (!string.IsNullOrWhiteSpace(fileDetails.DownloadBaseURL))
                _client.BaseUrl = new Uri(fileDetails.DownloadBaseURL);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("fileReference", fileDetails.FileReference, ParameterType.UrlSegment);
            mRequest.AddParameter("messageId", fileDetails.MessageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var fileDetail = response.RetrieveFile();
                        return CreateLocalFile(fileDetail, fileLocation);
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient details does not match the token used.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired or file is no longer available.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "Invalid value specified for required parameter.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Message Id provided not found.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "File is still processing. Try again later.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Downloads the non-member message report
        /// </summary>
        /// <param name="token">Unique client session identifier</param>
        /// <param name="messageId">Unique message identifier</param>
        /// <param name="fileLocation">The local path to save the resource package.</param>
        /// <returns>Returns the report local path and filename if successfull otherwise it throws the appropriate error</returns>
        public string GetMessageReport(Guid token, Guid messageId, string fileLocation)
        {

            // The report for a message is saved under fileLocation, and its path is returned on
            // 200.
            var mRequest = new RestRequest("api/exchangedocument/GetMessageReport?messageId={messageId}", Method.POST)
            { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // 200 is handled before the switch, so the switch covers only error statuses.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var fileDetails = response.RetrieveFile();
                    return CreateLocalFile(fileDetails, fileLocation);
                }

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired or invalid.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Missing messageId");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match token used.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Invalid messageId provided.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message Report not available.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "Message Report is still processing. Try again later.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "One or more invalid messageIds");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Downloads a group of message files.
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method (of the non-member user's doctor/party) or from Verify (which means this is being run by the non-member user).</param>
        /// <param name="messageId">MessageId of the message that's being worked with.</param>
        /// <param name="fileDetails">Dictionary - Key = FileReference, Value = Original File Name</param>
        /// <param name="fileLocation">The local path to save the resource package.</param>
        /// <param name="downloadBaseUrl">DownloadBaseURL that is returned in the search message request.</param>
        /// <returns>Returns the file contents as in a zip file format and downloads a zip file with all the contents requested</returns>
        /// <remarks>
        /// "fileDetails" can be acquired from using methods SearchMessages (ReceivedMessage), SearchMessage and Verify which will return the file_reference and original_file_name and "DownloadBaseURL"     
        /// </remarks>  
        public string DownloadMessageFiles(Guid token, Guid messageId, IList<KeyValuePair<string,string>> fileDetails, string fileLocation, string downloadBaseUrl)
        {
            // Each entry adds &fileDetails[i][key]=reference&fileDetails[i][value]=name, in list
            // order. The values are not encoded, so names containing spaces, '&' or '#' reach the
            // URL unescaped.
            var paramString = "";
            var counter = 0;
            foreach (var item in fileDetails)
            {
                paramString = paramString + "&fileDetails[" + counter + "][key]=" + item.Key + "&fileDetails[" +
                              counter + "][value]=" + item.Value;
                counter++;
            }

            // The request is built once the query string is known, because it has to be appended
            // to the resource text. Headers and parameters are added only after that, so none are
            // lost.
            var mRequest = new RestRequest("api/exchangedocument/DownloadMessageFiles?messageId={messageId}" + paramString, Method.POST)
            { RequestFormat = DataFormat.Json };


            if (!string.IsNullOrWhiteSpace(downloadBaseUrl))
                _client.BaseUrl = new Uri(downloadBaseUrl);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var fileDetail = response.RetrieveFile();
                        return CreateLocalFile(fileDetail, fileLocation);
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired or invalid.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Invalid messageId provided.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired and files are no longer available.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "One or more invalid messageIds");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "Message is still processing. Try again later.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Downloads a group of message files.
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method (of the non-member user's doctor/party) or from Verify (which means this is being run by the non-member user).</param>
        /// <param name="fileDetails">IEnumerable of Search Message File details, acquired from using methods SearchMessages (ReceivedMessage), SearchMessage and Verify which will return the file_reference and original_file_name and "DownloadBaseURL"</param>
        /// <param name="fileLocation">The local path to save the resource package.</param>
        /// <returns>Returns the file contents as in a zip file format and downloads a zip file with all the contents requested</returns>
        public string DownloadMessageFiles(Guid token, string fileLocation, IEnumerable<MessageFileDetails> fileDetails)
        {
            var restUrl = "api/exchangedocument/DownloadMessageFiles?messageId={messageId}";
            var counter = 0;

            var messageId = "";
            var downloadBaseUrl = "";
            var paramString = "";
            // The messageId and base URL are taken from the last item, so every item should belong
            // to the same message. An empty sequence leaves messageId empty and keeps the current
            // base URL.
            foreach (var item in fileDetails)
            {
                messageId = item.MessageId;
                downloadBaseUrl = item.DownloadBaseURL;
                paramString = paramString + "&fileDetails[" + counter + "][key]=" + item.FileReference + "&fileDetails[" +
                              counter + "][value]=" + item.OriginalFileName;
                counter++;
            }

            // The placeholder in restUrl is filled below, after the file pairs have been appended
            // to it.
            var mRequest = new RestRequest(restUrl + paramString, Method.POST) { RequestFormat = DataFormat.Json };

            if (!string.IsNullOrWhiteSpace(downloadBaseUrl))
                _client.BaseUrl = new Uri(downloadBaseUrl);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var fileDetail = response.RetrieveFile();
                        return CreateLocalFile(fileDetail, fileLocation);
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired or invalid.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Invalid messageId provided.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired and files are no longer available.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "One or more invalid file details for messageId used.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "Message is still processing. Try again later.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Downloads the compressed version of a message (all the files included on the message) using the original message filename
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="messageId">Unique identifier of the message to be downloaded</param>
        /// <param name="fileLocation">The local path to save the resource package.</param>
        /// <param name="downloadBaseUrl">The URL to be used for the download operation</param>
        /// <returns>Returns the file contents as in a zip file format and downloads a zip file with all the contents requested</returns>
        /// <remarks>This will download all the attachments as a compressed file saved in the local server of this middleware</remarks>
        public string DownloadMessage(Guid token, Guid messageId, string fileLocation, string downloadBaseUrl)
        {
            // Returns the whole message as one compressed file saved under fileLocation.
            var mRequest = new RestRequest("api/exchangedocument/DownloadMessage?messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };

            if (!string.IsNullOrWhiteSpace(downloadBaseUrl))
                _client.BaseUrl = new Uri(downloadBaseUrl);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var fileDetails = response.RetrieveFile();
                        return CreateLocalFile(fileDetails, fileLocation);
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient details does not match the token used.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired and no longer available.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Message Id not provided.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "File is still processing. Try again later.");
                    case HttpStatusCode.NotAcceptable:
                        throw new HttpException(406, "One or more invalid file details for messageId used.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Download the compressed version of a message (all the files included on the message) using a search message file object
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="fileDetails">Unique identifier of the message to be downloaded</param>
        /// <param name="fileLocation">The local path to save the resource package.</param>
        /// <returns>Returns the file contents as in a zip file format and downloads a zip file with all the contents requested</returns>
        public string DownloadMessage(Guid token, string fileLocation, MessageFileDetails fileDetails)
        {
            var mRequest = new RestRequest("api/exchangedocument/DownloadMessage?messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };

            // The message id and download host come from the search result; the host is used for
            // this call only.
            if (!string.IsNullOrWhiteSpace(fileDetails.DownloadBaseURL))
                _client.BaseUrl = new Uri(fileDetails.DownloadBaseURL);
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", fileDetails.MessageId, ParameterType.UrlSegment);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            _client.BaseUrl = new Uri(_url);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var fileDetail = response.RetrieveFile();
                        return CreateLocalFile(fileDetail, fileLocation);
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient details does not match the token used.");
                    case HttpStatusCode.MethodNotAllowed:
                        throw new HttpException(405, "Message has expired and no longer available.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "Message Id not provided.");
                    case HttpStatusCode.PreconditionFailed:
                        throw new HttpException(412, "File is still processing. Try again later.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service is unavailable");
                    default:
                        throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 3 Controller - Review

        #region Form 4 Controller - Confirm

        /// <summary>
        /// Searches the server for the messages based on the messageId
        /// </summary>
        /// <param name="token">Token received from get session toke operation.</param>
        /// <param name="messageId">Message Identifier of the message to perform the search on</param>
        /// <returns>List of message final details</returns>
        public IList<MessageFileDetails> SearchMessage(Guid token, Guid messageId)
        {
            var mRequest = new RestRequest("api/exchangedocument/SearchMessages?type={type}&messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);
            // An empty type with a messageId asks the SearchMessages endpoint for that single
            // message, whatever its direction.
            mRequest.AddParameter("type", "", ParameterType.UrlSegment);

            var response = _client.Execute<List<MessageFileDetails>>(mRequest);
            // ResponseStatus is not checked here. A transport failure leaves StatusCode at 0 and
            // lands in the default branch, which throws with code 0.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return response.Data;
                case HttpStatusCode.Forbidden:
                    throw new HttpException(403, "Token has expired.");
                case HttpStatusCode.BadRequest:
                    throw new HttpException(400, "Required parameters are missing or invalid.");
                case HttpStatusCode.NotAcceptable:
                    throw new HttpException(406, "Invalid value specified for required parameter.");
                case HttpStatusCode.Unauthorized:
                    throw new HttpException(401, "Sender or recipient's details does not match the token used.");
                case HttpStatusCode.InternalServerError:
                    throw new HttpException(500, "Server error.");
                case HttpStatusCode.ServiceUnavailable:
                    throw new HttpException(503, "Service is unavailable");
                default:
                    throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
            }
        }
        #endregion Form 4 Controller - Confirm

        #endregion For Recipients

        #region Required Methods
        #region Certificate handling
        /// <summary>
        /// Gets the client certificate to use on the operation.
        /// </summary>
        /// <param name="providerId">Identifier of the provider to use for the client certificate selection</param>
        /// <param name="officeId">Office ID of the provider</param>
        /// <returns>The client certificate that matches the providerId and officeId</returns>
        private X509Certificate2 GetClientCertificate(string providerId, string officeId)
        {
            // Only the current user's personal store is searched. A certificate installed for the
            // local machine is never found here.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                // MaxAllowed opens the store with the highest access the process is granted.
                store.Open(OpenFlags.MaxAllowed);
                var certificates = store.Certificates.GetEnumerator();
                while (certificates.MoveNext())
                {
                    var cert = certificates.Current;
                    try
                    {

                        // The first certificate that passes the issuer check, has matching party
                        // and office references, and has not yet expired is returned. GetOfficeRef
                        // is tested for null first. If GetPartyRef returns null, Equals throws,
                        // the inner catch swallows it, and the loop moves on to the next
                        // certificate. NotAfter is compared with local time.
                        if (GetOfficeRef(cert) != null && GetPartyRef(cert).Equals(providerId) && GetOfficeRef(cert).Equals(officeId) && cert.NotAfter > DateTime.Now)
                        {
                            return cert;
                        }
                    }
                    catch (Exception)
                    {
                        // nothing to do here
                    }
                }
            }
            finally
            {
                // The store is closed on every path, including the early return of a matching
                // certificate.
                store.Close();
            }
            // Null is returned when no certificate matched. This includes the case where no issuer
            // was configured, because the issuer check then rejects every certificate.
            return null;
        }

        /// <summary>
        /// Verifies the certificate is issued by the healthcare provider with which 
        /// the client certificate would be used for the session information
        /// </summary>
        /// <param name="cert">The client certificate</param>
        public static bool VerifyCertIssuer(X509Certificate2 cert)
        {
            // With no issuer configured, every certificate fails this check, so the
            // certificate-based GetSessionToken always ends with "Certificate not found."
            if (_providerCertificateIssuedBy.IsNullOrWhiteSpace())
                return false;
            // Every "CN=" is removed and the whole remaining Issuer string is compared
            // case-insensitively. An issuer with several components, such as "CN=X, O=Y", becomes
            // "x, o=y" and only matches a configured value written the same way.
            return cert.Issuer.Replace("CN=", "").ToLower().Equals(_providerCertificateIssuedBy.ToLower());

        }

        /// <summary>
        /// Gets the office reference from the certificate information
        /// </summary>
        /// <param name="x509Cert">The client certificate</param>
        /// <returns>The office reference of the provider</returns>
        private static string GetOfficeRef(X509Certificate2 x509Cert)
        {
            try
            {
                if (!VerifyCertIssuer(x509Cert))
                    return null;
                // The subject is split on commas only. A component whose value itself contains a
                // comma is therefore cut into pieces.
                var dnSplit = x509Cert.Subject.Split(',');
                if (dnSplit != null)
                {
                    for (int i = 0; i <= dnSplit.GetUpperBound(0); i++)
                    {
                        string dnValue = dnSplit[i].Trim();

                        // The match is made on the upper-cased component but anywhere in it. The
                        // substring below still assumes the prefix sits at the very start, which
                        // the Trim above gives for an ordinary subject component.
                        if (dnValue.ToUpper().IndexOf("OU=ID SITE OID - ", StringComparison.Ordinal) > -1)
                        {
                            // 17 is the length of "OU=ID SITE OID - ", so what remains is the
                            // dotted value after that prefix.
                            dnValue = dnValue.Substring(17);
                            var dnOffset = dnValue.LastIndexOf(".", StringComparison.Ordinal);
                            return dnValue.Substring(dnOffset + 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any parsing error yields null rather than an exception, and the caller treats
                // null as "not this certificate".
                return null;
            }

            return null;
        }

        /// <summary>
        /// Gets the party reference from the certificate information
        /// </summary>
        /// <param name="x509Cert"></param>
        /// <returns>The party reference of the provider</returns>
        private static string GetPartyRef(X509Certificate2 x509Cert)
        {
            try
            {
                if (!VerifyCertIssuer(x509Cert))
                    return null;
                var dnSplit = x509Cert.Subject.Split(',');
                if (dnSplit != null)
                {
                    for (int i = 0; i <= dnSplit.GetUpperBound(0); i++)
                    {
                        string dnValue = dnSplit[i].Trim();

                        // This uses the same scheme as GetOfficeRef, but with the shorter "OU=ID
                        // OID - " prefix. "OU=ID SITE OID - " does not contain "OU=ID OID - ", so
                        // the two lookups never pick up each other's component.
                        if (dnValue.ToUpper().IndexOf("OU=ID OID - ", StringComparison.Ordinal) > -1)
                        {
                            // 12 is the length of "OU=ID OID - ".
                            dnValue = dnValue.Substring(12);
                            var dnOffset = dnValue.LastIndexOf(".", StringComparison.Ordinal);
                            // For example, "OU=ID OID - 9.8.7" gives "7".
                            return dnValue.Substring(dnOffset + 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }
        #endregion Certificate handling
        #endregion Required Methods

        #region Non Members

        #region Form 3 Controller - Compose

        /// <summary>
        /// Sends a new message to a non-member
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="filePath">Full list of file paths to be sent</param>
        /// <param name="recipientName">Name of the recipient</param>
        /// <param name="recipientEmail">Email of the recipient</param>
        /// <param name="subject">Email's subject</param>
        /// <param name="note">Message to be sent</param>
        /// <param name="password">Optional password to open the file</param>
        /// <param name="includeReplyLink">TRUE if a response reply link should be included regardless if the non-member is enrolled or not, FALSE no reply link</param>
        /// <param name="officeId">Identifier of the provider who sends the new message</param>
        /// <param name="providerId">Provider ID of the party who sends the message</param>
        /// <returns>Success message</returns>
        public HttpStatusCode SendMessageToNonMember(Guid token, IEnumerable<string> filePath, string recipientName, string recipientEmail,
            string subject, string note, string password = "", bool includeReplyLink = false, string officeId = null, string providerId = null)
        {
            // Wraps the single name and email as one NonMemberRecipient and delegates.
            return SendMessageToNonMember(token, filePath, new List<NonMemberRecipient> { new NonMemberRecipient { Name = recipientName, Email = recipientEmail } },
                subject, note, password, includeReplyLink, officeId, providerId);
        }

        /// <summary>
        /// Sends a new message to one or more non members
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <param name="filePath">Full list of file paths to be sent</param>
        /// <param name="nonMemberRecipients">List of Non Member Recipients of the send message operation</param>
        /// <param name="subject">Email's subject</param>
        /// <param name="note">Message to be sent</param>
        /// <param name="password">Optional password to open the file</param>
        /// <param name="includeReplyLink">TRUE if a response reply link should be included regardless if the non-member is enrolled or not, FALSE no reply link</param>
        /// <param name="officeId">Identifier of the provider who sends the new message</param>
        /// <param name="providerId">Provider ID of the party who sends the message</param>
        /// <returns>HttpStatusCode Success means the message has been processed. It does not contain token status.</returns>
        public HttpStatusCode SendMessageToNonMember(Guid token, IEnumerable<string> filePath, List<NonMemberRecipient> nonMemberRecipients,
            string subject, string note, string password = "", bool includeReplyLink = false, string officeId = null, string providerId = null)
        {
            var mRequest = new RestRequest("api/exchangedocument/SendMessageToNonMember", Method.POST) { RequestFormat = DataFormat.Json, AlwaysMultipartFormData = true };
            mRequest.AddHeader("version", "2");
            mRequest.AddHeader("token", token.ToString());

            foreach (var file in filePath)
            {
                mRequest.AddFile(Path.GetFileName(file), file);
            }
            // NonMemberRecipient.GetRecipientDetails turns the list into the single
            // RecipientDetails form value.
            var recipientDetails = NonMemberRecipient.GetRecipientDetails(nonMemberRecipients);
            var detailedOfficeId = officeId.IsNullOrWhiteSpace() ? _officeId : officeId;
            var detailedProviderId = providerId.IsNullOrWhiteSpace() ? _providerId : providerId;
            mRequest.AddParameter("FromProviderId", detailedProviderId);
            mRequest.AddParameter("FromOfficeId", detailedOfficeId);
            mRequest.AddParameter("RecipientDetails", recipientDetails);
            mRequest.AddParameter("Subject", subject);
            mRequest.AddParameter("Note", note);
            mRequest.AddParameter("Password", password);
            // Like SendMessage, this returns the server status without throwing. A 503 is raised
            // only when the request did not complete.
            mRequest.AddParameter("IncludeReplyLink", includeReplyLink);

            var response = _client.ExecuteTaskAsync(mRequest).Result;
            if (response.ResponseStatus == ResponseStatus.Completed)
                return response.StatusCode;
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Get a reply link for the sender to send/upload a file or message to a non-member recipient 
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="providerId">Identifier of the healthcare provider.</param>
        /// <param name="officeId">Identifier of the health records office.</param>
        /// <param name="generateNewLink">
        ///     TRUE to expire the current reply link(if any) and to create a new link, FALSE to just return a
        ///     reply link
        /// </param>
        /// <returns>Reply link for the sender to use minus the file name</returns>
        public string GetNonMemberReplyLink(Guid token, string providerId,
            string officeId, bool generateNewLink = false)
        {
            var mRequest =
                new RestRequest(
                    "api/exchangedocument/GetNonMemberReplyLink?providerId={providerId}&officeId={officeId}&generateNewLink={generateNewLink}",
                    Method.POST)
                { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddHeader("version", "2");
            mRequest.AddParameter("providerId", providerId, ParameterType.UrlSegment);
            mRequest.AddParameter("officeId", officeId, ParameterType.UrlSegment);
            mRequest.AddParameter("generateNewLink", generateNewLink, ParameterType.UrlSegment);

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        // A 200 body must be a JSON object with a ReplyLink property. Otherwise,
                        // JObject.Parse throws, or indexing the missing key returns null and
                        // ToString throws.
                        return JObject.Parse(response.Content)["ReplyLink"].ToString();
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Bad Request.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient details does not match the token used.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            else
            {
                throw new HttpException(503, response.ErrorException.Message);
            }
        }

        /// <summary>
        /// Expire a non-member reply link.
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="providerId">Identifier of the healthcare provider.</param>
        /// <param name="officeId">Identifier of the health records office.</param>
        /// <returns>Returns the success message otherwise returns the error code thrown</returns>
        public HttpStatusCode ExpireNonMemberReplyLink(Guid token, string providerId, string officeId)
        {
            var mRequest = new RestRequest("api/exchangedocument/ExpireNonMemberReplyLink?providerId={providerId}&officeId={officeId}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddHeader("version", "2");
            mRequest.AddParameter("providerId", providerId, ParameterType.UrlSegment);
            mRequest.AddParameter("officeId", officeId, ParameterType.UrlSegment);

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // Any completed response, success or error, is returned as its status code without
                // being mapped.
                return response.StatusCode;
            }
            throw new HttpException(503, response.ErrorException.Message);
        }
        #endregion Form 3 Controller - Compose
        #endregion Non Members

        #region health care providers
        #region Session Management

        /// <summary>
        /// Ends a specific session
        /// </summary>
        /// <param name="token">Token received from Get Session Token</param>
        /// <returns>True if successful, otherwise throws the appropriate error code</returns>
        public bool EndSession(Guid token)
        {
            // Returns true only on 200. Every other completed status is thrown.
            var mRequest = new RestRequest("api/exchangedocument/EndSession", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return true;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }
        /// <summary>
        /// Extends the life of the token for another session duration time period
        /// </summary>
        /// <param name="token">The token obtained from the GetSessionToken method.</param>
        /// <returns>Session object that tells the details of the token and duration if successful. otherwise throws the appropreiate error code.</returns>
        public Session RenewSession(Guid token)
        {
            // On success, returns the new Session details from the server. The token itself is
            // sent in the header.
            var mRequest = new RestRequest("api/exchangedocument/RenewSession", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            var response = _client.Execute<Session>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }
        #endregion Session Management

                #region Form 2 Controller - Find Recipient

        /// <summary>
        /// Gets a list of specialties
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <returns>List of localized specialties</returns>
        public List<Localization> GetSpecialties(Guid token)
        {
            var mRequest = new RestRequest("api/exchangedocument/GetSpecialties", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            // Returns the localized specialty list used for the specialtyId search filter.
            var response = _client.Execute<List<Localization>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }


        /// <summary>
        /// Gets a list of provinces
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <returns>List of localized provinces</returns>
        public List<Localization> GetProvinces(Guid token)
        {
            var mRequest = new RestRequest("api/exchangedocument/GetProvinces", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            // Returns the localized province list used for the provinceId search filter.
            var response = _client.Execute<List<Localization>>(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return response.Data;
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 2 Controller - Find Recipient

        #region Form 5 Controller - Status

        /// <summary>
        /// Removes a frequent recipient from the frequent recipient list of the sender
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="provider">Provider to remove</param>
        /// <param name="senderProviderId">Identifier of the caller.</param>
        /// <param name="senderOfficeId">Identifier of the caller's office.</param>
        /// <returns>Returns true if the frequent recipient is removed. Eitherways it throws the appropriate error</returns>
        public bool RemoveFrequentRecipient(Guid token, Provider provider, string senderProviderId = null, string senderOfficeId = null)
        {
            // Either the UIN and OfficeID pair or an Email must be given. A UIN without an
            // OfficeID, or the reverse, is rejected even when an Email is present. A null provider
            // throws NullReferenceException here.
            if (provider.UIN.IsNullOrWhiteSpace() && provider.OfficeID.IsNullOrWhiteSpace())
            {
                if (provider.Email.IsNullOrWhiteSpace())
                {
                    throw new HttpException(400, "Either Provider:UIN-Provider:OfficeID or Provider:EMail is required");
                }
            }
            else
            {
                if (provider.UIN.IsNullOrWhiteSpace())
                {
                    throw new HttpException(400, "Provider:UIN is required when Provider:OfficeID is passed");
                }
                if (provider.OfficeID.IsNullOrWhiteSpace())
                {
                    throw new HttpException(400, "Provider:OfficeID is required when Provider:UIN is passed");
                }
            }
            var detailedOfficeId = senderOfficeId.IsNullOrWhiteSpace() ? _officeId : senderOfficeId;
            var detailedProviderId = senderProviderId.IsNullOrWhiteSpace() ? _providerId : senderProviderId;
            var mRequest = new RestRequest("api/exchangedocument/RemoveFrequentRecipient?senderProviderId={senderProviderId}&senderOfficeId={senderOfficeId}&recipientProviderId={recipientProviderId}&recipientOfficeId={recipientOfficeId}&recipientEmail={recipientEmail}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddHeader("version", "1");
            mRequest.AddParameter("senderProviderId", detailedProviderId, ParameterType.UrlSegment);
            mRequest.AddParameter("senderOfficeId", detailedOfficeId, ParameterType.UrlSegment);
            // Missing recipient fields are sent as empty strings, so every placeholder is filled.
            mRequest.AddParameter("recipientProviderId", provider.UIN ?? "", ParameterType.UrlSegment);
            mRequest.AddParameter("recipientOfficeId", provider.OfficeID ?? "", ParameterType.UrlSegment);
            mRequest.AddParameter("recipientEmail", provider.Email ?? "", ParameterType.UrlSegment);

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return true;
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Required parameter missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender details do not match the token used.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Token has expired.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Deletes a message based on a messageId
        /// </summary>
        /// <param name="token">Token obtained from the GetSessionToken method.</param>
        /// <param name="messageId">Identifier of the message to be deleted.</param>
        /// <returns>True if message was deleted, otherwise will throw the appropriate error code</returns>
        public bool DeleteMessage(Guid token, Guid messageId)
        {
            // An empty GUID is rejected locally as 400, so no request is sent for it.
            if (messageId == Guid.Empty)
            {
                throw new HttpException(400, "Invalid Parameter: MessageId.");
            }

            var mRequest = new RestRequest("api/exchangedocument/DeleteMessage?messageId={messageId}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddHeader("version", "1");
            mRequest.AddParameter("messageId", messageId, ParameterType.UrlSegment);

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return true;
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Message Id is invalid/missing.");
                    case HttpStatusCode.Unauthorized:
                        throw new HttpException(401, "Sender or recipient’s details does not match the token used.");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Invalid authentication token.");
                    case HttpStatusCode.NotFound:
                        throw new HttpException(404, "MessageId provided not found.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        #endregion Form 5 Controller - Status

        #region Push Notifications

        /// <summary>
        /// Register a unique device registration token to receive push notifications
        /// </summary>
        /// <param name="token">Token returned from get sesison token operation</param>
        /// <param name="platform">Push notification platform. Valid values are FCM, APN or ICD</param>
        /// <param name="registrationToken">Unique device registration token</param>
        /// <param name="language">Language notification preference. De fault EN. Valid values are EN, FR</param>
        /// <returns>If the operation succeed</returns>
        public bool RegisterPushNotifications(Guid token, string platform, string registrationToken,
            string language = "EN")
        {
            var platformArray = new List<string> { "FCM", "APN", "ICD" };
            // The platform must be exactly "FCM", "APN" or "ICD". The comparison is ordinal, so
            // "fcm" is rejected.
            if (platform.IsNullOrWhiteSpace() || !platformArray.Contains(platform, StringComparer.Ordinal))
            {
                throw new HttpException(400, "Invalid Parameter: Platform.");
            }
            if (registrationToken.IsNullOrWhiteSpace())
            {
                throw new HttpException(400, "Invalid Parameter: RegistrationToken.");
            }
            // The language passes when its upper-cased form contains "EN" or "FR" anywhere. For
            // example, "en-CA" passes and "de" does not. The original casing is sent to the
            // service.
            if (language.IsNullOrWhiteSpace() || !(new string[] { "EN", "FR" }.Any(c => language.ToUpper().Contains(c))))
            {
                throw new HttpException(400, "Invalid Parameter: Language.");
            }

            var mRequest = new RestRequest("api/exchangedocument/RegisterPushNotifications?platform={platform}&registrationToken={registrationToken}&language={language}", Method.POST)
            {
                RequestFormat = DataFormat.Json
            };
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddHeader("version", "1");
            mRequest.AddParameter("platform", platform, ParameterType.UrlSegment);
            mRequest.AddParameter("registrationToken", registrationToken, ParameterType.UrlSegment);
            mRequest.AddParameter("language", language, ParameterType.UrlSegment);

            var response = _client.Execute(mRequest);
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return true;
                    case HttpStatusCode.BadRequest:
                        throw new HttpException(400, "Bad Request");
                    case HttpStatusCode.Forbidden:
                        throw new HttpException(403, "Invalid authentication token.");
                    case HttpStatusCode.ServiceUnavailable:
                        throw new HttpException(503, "Service not available");
                    case HttpStatusCode.InternalServerError:
                        throw new HttpException(500, "Server error.");
                    default:
                        throw new HttpException((int)response.StatusCode,
                            string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
                }
            }
            throw new HttpException(503, response.ErrorException.Message);
        }

        /// <summary>
        /// Gets information about the latest notifications based on the registration token registered
        /// </summary>
        /// <param name="token">Token returned from get session token operation</param>
        /// <param name="registrationToken">Unique identifier of the device registration token</param>
        /// <returns>Returns a list of notificationDetails</returns>
        public List<NotificationDetail> GetNotifications(Guid token, string registrationToken)
        {
            // The registration token must be one that was registered through
            // RegisterPushNotifications, or the service answers 401 or 404.
            var mRequest = new RestRequest("api/exchangedocument/GetNotifications?registrationToken={registrationToken}", Method.POST) { RequestFormat = DataFormat.Json };
            mRequest.AddHeader("version", "1");
            mRequest.AddHeader("token", token.ToString());
            mRequest.AddParameter("registrationToken", registrationToken, ParameterType.UrlSegment);

            // ResponseStatus is not checked, so a transport failure arrives as status 0 and throws
            // through the default branch.
            var response = _client.Execute<List<NotificationDetail>>(mRequest);
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return response.Data;
                case HttpStatusCode.Forbidden:
                    throw new HttpException(403, "Token has expired.");
                case HttpStatusCode.BadRequest:
                    throw new HttpException(400, "Required parameters are missing or invalid.");
                case HttpStatusCode.Unauthorized:
                    throw new HttpException(401, "RegistrationToken does not match to the details during push notification registration.");
                case HttpStatusCode.NotFound:
                    throw new HttpException(404, "RegistrationToken provided not found");
                case HttpStatusCode.InternalServerError:
                    throw new HttpException(500, "Server error.");
                case HttpStatusCode.ServiceUnavailable:
                    throw new HttpException(503, "Service is unavailable");
                default:
                    throw new HttpException((int)response.StatusCode, string.IsNullOrWhiteSpace(response.Content) ? "Unexpected Error" : response.Content);
            }
        }

        #endregion
        #endregion health care providers

        #region Common methods
        /// <summary>
        /// Saves a downloaded payload under the given folder and returns the full path. Every
        /// download method goes through here after a 200 response. Any failure is rethrown as a 406
        /// that names fileLocation, even when the cause was elsewhere, such as a null FileName.
        /// </summary>
        private string CreateLocalFile(FileDetails fileDetails, string localFileLocation)
        {
            try
            {
                // The target folder is created when it does not exist, so callers may pass a
                // folder that has not been made yet. CreateDirectory also creates any missing
                // parent folders.
                if (!Directory.Exists(localFileLocation))
                {
                    Directory.CreateDirectory(localFileLocation);
                }
                // The name comes from the response and may arrive wrapped in double quotes, so
                // they are trimmed from both ends. Path.GetFileName then keeps only the last
                // segment, so a name like "a\b\c.pdf" is written as "c.pdf" inside
                // localFileLocation.
                var filename = Path.GetFileName(fileDetails.FileName.Trim('"', '"'));
                CreateFile(fileDetails.FileBytes, localFileLocation, filename);
                return (Path.Combine(localFileLocation, filename));
            }
            catch (Exception)
            {
                throw new HttpException(406, "Invalid value specified for required parameter : fileLocation");
            }
        }
        #endregion
    }
}
