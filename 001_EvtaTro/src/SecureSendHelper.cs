/*
 * Wraps the SecureSend web API for the desktop client. Each HTTP failure becomes a localized
 * message box or an enrollment dialog plus a false result, so callers only check a bool and read
 * the out parameters. Calls tied to a provider and office first get a session token from the
 * private GetSessionToken. It reuses a token cached under "providerId-officeId" while that token
 * has at least a minute left, and otherwise asks the server and caches the new one. A
 * System.Timers timer started in the constructor prunes expired tokens every hour until Dispose
 * stops it, and the token cache writers lock Sync. Recent-recipient lists and reply links are also
 * kept per provider-office pair, in public lists that the matching wrapper methods update after
 * successful calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using EvtaTro.Common;
using ZENLELIX.Common.Logging;
using SecureSendLibrary;
using static SecureSendLibrary.SecureSend;
using TORVATEC2.Core.Certificate;
using System.Runtime.InteropServices;
using System.Timers;
using Timer = System.Timers.Timer;

namespace EvtaTro
{
    /// <summary>
    /// One instance holds the token cache and the recipient and reply-link lists, so callers that
    /// share an instance share those caches, and each separate instance starts its own cleanup
    /// timer. IDisposable is implemented only to stop and release that timer; disposing does not
    /// clear any cache or end any server session.
    /// </summary>
    public class SecureSendHelper : IDisposable
    {
        /// <summary>
        /// Base address of the web API. It is used by every call, including the token- and
        /// credential-based ones that build a client from this value alone.
        /// </summary>
        private readonly string _webApiBaseUrl;
        /// <summary>
        /// Passed only to clients built for a specific provider and office, together with _timeout;
        /// the clients built from the base URL alone never receive it.
        /// </summary>
        private readonly string _providerCertificateIssuedBy;
        /// <summary>
        /// Handed unchanged to the certificate-based client constructor; this class does not
        /// interpret the value or apply it to the base-URL-only clients.
        /// </summary>
        private readonly int _timeout;
        /// <summary>
        /// Receives an Error entry for every caught exception before the user sees a message, so
        /// each failed call leaves a log line naming the wrapper method.
        /// </summary>
        private readonly Logger _logger;
        /// <summary>
        /// Lifetime handed to each TokenWithExpiry created in AddTokenToLocal; it decides how long
        /// a cached token stays usable before GetTokenFromLocal stops returning it.
        /// </summary>
        private readonly int _tokenLifetimeInMinutes;
        /// <summary>
        /// Public cache of recent recipients, one entry per provider-office pair.
        /// GetMostFrequentRecipients replaces an entry's list, AddNewRecentRecipient appends to it,
        /// and RemoveFrequentRecipient removes from it, each while locking on this list object.
        /// </summary>
        public List<RecentRecipientDetails> RecentRecipients = new List<RecentRecipientDetails>();
        /// <summary>
        /// Public cache of the latest reply link per provider-office pair, written by
        /// GetNonMemberReplyLink while locking on this list object.
        /// </summary>
        public List<ReplyLinkDetail> ReplyLinkDetails = new List<ReplyLinkDetail>();

        /// <summary>
        /// Maps a "providerId-officeId" key to every token fetched for that pair. Several tokens
        /// may coexist until the hourly cleanup removes the expired ones. Writes and cleanup go
        /// through Sync.
        /// </summary>
        private Dictionary<string, List<TokenWithExpiry>> SessionTokens =
            new Dictionary<string, List<TokenWithExpiry>>();

        /// <summary>
        /// Lock object for SessionTokens, shared by AddTokenToLocal, RemoveExpiredTokens and
        /// ClearCachedSessionTokens. It is public, so outside code can take the same lock around
        /// its own access.
        /// </summary>
        public object Sync = new object();
        /// <summary>
        /// Created and started in the constructor and stopped in Dispose; it is the only thing that
        /// removes expired tokens without clearing the whole cache.
        /// </summary>
        private Timer SessionTokenCleanupTimer;

        /// <summary>
        /// Stores configuration and starts the cleanup timer at once, so the first prune happens
        /// one hour after construction. The timer keeps firing until Dispose is called.
        /// </summary>
        public SecureSendHelper(string webApiBaseUrl, string providerCertificateIssuedBy, int timeout, Logger logger, int tokenLifetimeInMinutes)
        {
            _webApiBaseUrl = webApiBaseUrl;
            _providerCertificateIssuedBy = providerCertificateIssuedBy;
            _timeout = timeout;
            _logger = logger;
            _tokenLifetimeInMinutes = tokenLifetimeInMinutes;

            //setupping the timer to erase expired tokens from the local cache of tokens.
            InitializeSessionTokenCleanupTimer();
        }

        /// <summary>
        /// Stops the hourly cleanup. Cached tokens and the recipient and reply-link lists stay in
        /// memory, and server sessions are not ended here; EndSession does that separately.
        /// </summary>
        public void Dispose()
        {
            DisposeSessionTokenCleanupTimer();
        }
        /// <summary>
        /// System.Timers.Timer has AutoReset true by default, so after Start the Elapsed event
        /// repeats every interval rather than firing once.
        /// </summary>
        private void InitializeSessionTokenCleanupTimer()
        {
            SessionTokenCleanupTimer = new Timer
            {
                Interval = 3600000 // 1 hour in milliseconds
            };
            // Subscribed before Start so the first tick cannot be missed.
            SessionTokenCleanupTimer.Elapsed += OnTimedEvent;
            SessionTokenCleanupTimer.Start();
        }

        /// <summary>
        /// With no SynchronizingObject set, System.Timers raises Elapsed on a thread-pool thread,
        /// not the UI thread. That is why RemoveExpiredTokens takes the Sync lock instead of
        /// relying on UI-thread ordering.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            RemoveExpiredTokens();
        }

        /// <summary>
        /// The null-conditional calls let Dispose run even if the timer was never assigned. Calling
        /// Dispose twice is harmless, because Stop and Dispose on an already disposed timer do not
        /// throw.
        /// </summary>
        private void DisposeSessionTokenCleanupTimer()
        {
            SessionTokenCleanupTimer?.Stop();
            SessionTokenCleanupTimer?.Dispose();
        }

        #region API Call Wrappers for UI Forms

        /// <summary>
        /// Public entry point for callers that hold a CertificateDetail. It forwards Name,
        /// ProviderId and OfficeId to the private overload, so it uses and fills the same per-pair
        /// cache as every other certificate-based wrapper.
        /// </summary>
        public bool GetSessionToken(CertificateDetail certificateDetail, out Guid token)
        {
            return GetSessionToken(certificateDetail.Name, certificateDetail.ProviderId, certificateDetail.OfficeId, out token);
        }

        /// <summary>
        /// Returns true with a cached or newly fetched token, or false after it has already shown
        /// the user an error or the enrollment dialog. Every wrapper that calls it just returns
        /// false on failure without adding a second message.
        /// </summary>
        private bool GetSessionToken(string name, string providerId, string officeId, out Guid token)
        {
            // Cache key built from the two ids; for example providerId "123" and officeId "45"
            // give "123-45".
            var providerPair = providerId + "-" + officeId;
            // On a cache miss the token is Guid.Empty, and it stays Guid.Empty in the out
            // parameter if the server call below then throws.
            token = GetTokenFromLocal(providerPair);
            try
            {
                // Guid.Empty is the miss marker from GetTokenFromLocal. Only then is the server
                // contacted and the result cached, so a hit returns true with no network call.
                if (token == Guid.Empty)
                {
                    // This client carries the certificate issuer, timeout and provider/office ids.
                    // The name is sent only with the session-token request.
                    var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                    token = ss.GetSessionToken(name);
                    // The token is cached only after the server call returns, so a failed request
                    // leaves the cache unchanged for that pair.
                    AddTokenToLocal(providerPair, token);
                }
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetSessionToken method. Message: " + httpEx.Message, httpEx);
                // GetHttpCode gives the status carried by the exception. Every branch shows
                // something to the user and returns false; 403 is reported here as an invalid
                // certificate.
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("InvalidCertificate"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        // 401 opens the enrollment form modally instead of an error box. The
                        // method still returns false after the form closes, so the operation that
                        // needed the token is not retried automatically.
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.NotAcceptable:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown while constructing the client, is logged
                // and its raw exception message is shown to the user untranslated.
                _logger.Error("Exception occurred in GetSessionToken method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Read path of the token cache. It returns the usable token with the latest expiry for the
        /// pair, or Guid.Empty when the pair is unknown or has nothing usable.
        /// </summary>
        private Guid GetTokenFromLocal(string providerPair)
        {
            // A pair with no entry, or whose list the cleanup has emptied, falls through to
            // Guid.Empty.
            if (SessionTokens.ContainsKey(providerPair))
            {
                // A token counts only if it expires at least one minute from now, so one with less
                // than a minute left is treated as absent and a new one is fetched. For example,
                // with tokens expiring in 30 seconds and in 20 minutes, the check passes.
                if (SessionTokens[providerPair].Any(t => t.Expiry >= DateTime.UtcNow.AddMinutes(1)))
                {
                    // Takes the token with the latest expiry. Since the check above passed, that
                    // token is at least a minute from expiry; in the example, the 20-minute token
                    // is returned.
                    return SessionTokens[providerPair].OrderByDescending(c => c.Expiry).First().Token;
                }
            }
            // Guid.Empty doubles as "no token", which the caller tests before contacting the
            // server.
            return Guid.Empty;
        }

        /// <summary>
        /// Appends rather than replaces, so a pair can hold several tokens until cleanup. The
        /// reader always picks the latest-expiring one, so older entries are never returned once a
        /// newer one exists.
        /// </summary>
        private void AddTokenToLocal(string providerPair, Guid token)
        {
            // Same lock as the timer-driven cleanup, so a list is never appended to while
            // RemoveAll runs on it.
            lock (Sync)
            {
                if (SessionTokens.ContainsKey(providerPair))
                {
                    // The new entry is built from the configured lifetime and the token. Its
                    // Expiry is later compared with DateTime.UtcNow by both the reader and the
                    // cleanup.
                    SessionTokens[providerPair].Add(new TokenWithExpiry(_tokenLifetimeInMinutes, token));
                }
                else
                {
                    // The first token for a pair creates the key with a one-element list.
                    SessionTokens.Add(providerPair, new List<TokenWithExpiry> { new TokenWithExpiry(_tokenLifetimeInMinutes, token) });
                }
            }
        }

        /// <summary>
        /// Removes tokens whose expiry has passed, but leaves every key in the dictionary even when
        /// its list ends up empty. GetTokenFromLocal handles an empty list through its Any check.
        /// </summary>
        private void RemoveExpiredTokens()
        {
            lock (Sync)
            {
                // Only the lists are changed inside this loop, never the dictionary's keys.
                // Enumerating SessionTokens therefore stays valid; adding or removing keys here
                // would invalidate the enumerator.
                foreach (var providerPair in SessionTokens)
                {
                    // Uses a strict comparison with the current time, while the reader already
                    // ignores tokens with under a minute left. Tokens in that last minute stay
                    // cached but unused until the next hourly run.
                    providerPair.Value.RemoveAll(t => t.Expiry < DateTime.UtcNow);
                }
            }
        }

        /// <summary>
        /// Drops every cached token for every pair, so the next certificate-based call for any pair
        /// fetches a fresh token. It does not end any session on the server.
        /// </summary>
        public void ClearCachedSessionTokens()
        {
            lock (Sync)
            {
                SessionTokens.Clear();
            }
        }

        /// <summary>
        /// Signs in with a user name and password instead of a certificate. Nothing is cached, so
        /// each call asks the server for a new session, and session stays null on any failure.
        /// </summary>
        public bool GetSessionToken(string username, string password, out Session session)
        {
            session = null;
            try
            {
                // Only the base URL is given here; the certificate issuer, timeout and
                // provider/office ids are not used by this client.
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl);
                session = ss.GetSessionToken(username, password);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetSessionToken method using PSS Credentials. Message: " + httpEx.Message, httpEx);
                // Unlike the certificate path, 400 is reported as a missing parameter and 403 as
                // invalid credentials; 401 still opens the enrollment form.
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("InvalidCredentials"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetSessionToken method using PSS Credentials. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Ends a server session by token. It does not touch SessionTokens, so a cached token may
        /// still be handed out by GetTokenFromLocal until it expires or ClearCachedSessionTokens is
        /// called.
        /// </summary>
        public bool EndSession(Guid token)
        {
            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl);
                // The library's bool is returned as is, so a false from this line reaches the
                // caller without any message box or log entry.
                return ss.EndSession(token);
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in EndSession method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        return true; //if token is invalid, that means the session is already logged out.
                    case (int)HttpStatusCode.Unauthorized:
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in EndSession method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Exchanges an existing token for a new Session through a base-URL-only client. The local
        /// token cache is neither read nor updated, and session stays null on failure.
        /// </summary>
        public bool RenewSession(Guid token, out Session session)
        {
            session = null;
            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl);
                session = ss.RenewSession(token);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in RenewSession method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("InvalidCredentials"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in RenewSession method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Token-based overload: the caller supplies the token, so no cache lookup or certificate
        /// client is involved. The provider/office overload below gets its token from the cache
        /// instead.
        /// </summary>
        public bool GetSpecialties(Guid token, out List<SecureSendLibrary.Localization> specialties)
        {
            // Starts as an empty list, so on any failure the caller receives an empty list rather
            // than null. On success it holds whatever the library returned.
            specialties = new List<SecureSendLibrary.Localization>();
            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl);
                specialties = ss.GetSpecialties(token);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetSpecialties method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("InvalidCredentials"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetSpecialties method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Same shape as the token-based GetSpecialties: the caller's token, a base-URL-only
        /// client, an empty list on failure, and the same status-to-message mapping.
        /// </summary>
        public bool GetProvinces(Guid token, out List<SecureSendLibrary.Localization> provinces)
        {
            provinces = new List<SecureSendLibrary.Localization>();
            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl);
                provinces = ss.GetProvinces(token);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetProvinces method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("InvalidCredentials"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        var secureSendEnrollment = new SecureSendEnrollment();
                        secureSendEnrollment.ShowDialog();
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetProvinces method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion


        #region API Call Wrappers for Dictionary Editor
        /// <summary>
        /// Fetches the frequent-recipient list for a provider-office pair and mirrors it into
        /// RecentRecipients, so later local additions and removals work on the server's latest
        /// list.
        /// </summary>
        public bool GetMostFrequentRecipients(string name, string providerId, string officeId,
            out List<Provider> providers)
        {
            providers = new List<Provider>();
            // If the token cannot be obtained, GetSessionToken has already informed the user, so
            // this returns false with the empty list and leaves the cache untouched.
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The two nulls and "EN" are fixed arguments. Unlike SearchProviders, the current
                // UI language is not consulted here.
                providers = ss.GetMostFrequentRecipients(token, null, null, "EN").ToList();

                // At most one entry per pair is created by this class, because both adders update
                // an existing entry before adding a new one.
                var info = RecentRecipients.FirstOrDefault(r => r.ProviderId == providerId && r.OfficeId == officeId);
                lock (RecentRecipients)
                {
                    if (info != null)
                    {
                        // Replaces the whole list with the server's result, so local additions
                        // from AddNewRecentRecipient disappear on the next refresh unless the
                        // server also returns them.
                        info.RecentRecipients = providers;
                    }
                    else
                    {
                        RecentRecipients.Add(new RecentRecipientDetails
                        {
                            ProviderId = providerId,
                            OfficeId = officeId,
                            RecentRecipients = providers
                        });
                    }
                }
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetMostFrequentRecipients method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    // Here 403 is reported as an expired token, whereas the private
                    // GetSessionToken reports the same code as an invalid certificate.
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetMostFrequentRecipients method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Local-only update: no token is requested and no server call is made. It returns false
        /// only when an exception is thrown, and adding a provider that is already present still
        /// returns true.
        /// </summary>
        public bool AddNewRecentRecipient(string providerId, string officeId, Provider provider)
        {
            try
            {
                // The entry lookup is by the same provider-office pair used by
                // GetMostFrequentRecipients and RemoveFrequentRecipient.
                var info = RecentRecipients.FirstOrDefault(r => r.ProviderId == providerId && r.OfficeId == officeId);
                lock (RecentRecipients)
                {
                    if (info != null)
                    {
                        //if provider is already existing online and locally, 
                        //do not add to the local copy, since copy would only be updated if API call is successful.
                        if (provider.UIN.IsNullOrWhiteSpace() && provider.OfficeID.IsNullOrWhiteSpace())
                        {
                            // Non-members, with both UIN and OfficeID blank, are matched by name
                            // and email after lower-casing and trimming. For example, " Ann Lee "
                            // is a duplicate of "ann lee" when the emails also match this way.
                            if (!info.RecentRecipients.Any(r => r.Name.ToLower().Trim() == provider.Name.ToLower().Trim()
                                                                && r.Email.ToLower().Trim() == provider.Email.ToLower().Trim()))
                            {
                                info.RecentRecipients.Add(provider);
                            }
                        }
                        else
                        {
                            // Members are matched by UIN and OfficeID with exact, case-sensitive
                            // string comparison. A provider with only one of the two ids set also
                            // takes this branch.
                            if (!info.RecentRecipients.Any(r => r.UIN == provider.UIN && r.OfficeID == provider.OfficeID))
                            {
                                info.RecentRecipients.Add(provider);
                            }
                        }
                    }
                    else
                    {
                        // The first recipient for a pair creates the entry; no duplicate check is
                        // needed because the list is new.
                        RecentRecipients.Add(new RecentRecipientDetails
                        {
                            ProviderId = providerId,
                            OfficeId = officeId,
                            RecentRecipients = new List<Provider> { provider }
                        });
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in AddNewRecentRecipient method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Searches the provider directory using the token of the provider-office pair. Results go
        /// to the out list only; RecentRecipients is not touched.
        /// </summary>
        public bool SearchProviders(string providerId, string officeId, string name,
            string firstName, string middleName, string lastName, string city,
            string phone, int? provinceId, int? specialtyId, string company,
            out List<Provider> providers)
        {
            providers = new List<Provider>();
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The request language follows the UI: French gives "FR", and every other language
                // gives "EN".
                var language = Localization.language == Localization.Language.French ? "FR" : "EN";
                // The two empty strings and the blank email are fixed arguments. The name
                // parameter is only used to get the token, not as a search field.
                providers = ss.SearchForProvider(token,
                    firstName, middleName, lastName, city, phone, "", "",
                    provinceId, specialtyId, /*email*/"", company, language).ToList();
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in SearchProviders method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("InvalidTypeValue"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotFound:
                        MessageBox.Show(Localization.GetString("ServiceNotFound"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotAcceptable:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    // 413 is shown as a warning because the search matched too many providers.
                    case (int)HttpStatusCode.RequestEntityTooLarge:
                        MessageBox.Show(Localization.GetString("TooManyMatchesFound"), Localization.GetString("Warning"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in SearchProviders method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion


        #region API Call Wrappers for Application
        /// <summary>
        /// Sends files and a note to a recipient given as a Provider, using the pair's cached or
        /// fresh token. The password and responseTo are forwarded to the library unchanged.
        /// </summary>
        public bool SendMessage(string providerId, string officeId, string name,
            List<string> filePaths, Provider recipientDetail, string subject,
            string recipientType, string note, string responseTo, string password)
        {
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                var statusCode = ss.SendMessage(token, filePaths, recipientDetail, subject, recipientType, note, responseTo, password);
                // Only 200 and 202 count as success. Any other status the library returns, rather
                // than throws, gives false with no message box and no log entry, so the caller
                // must report it.
                return statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Accepted;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in SendMessage method. Message: " + httpEx.Message, httpEx);
                // Only 503 gets a specific text; every other HTTP error shows the generic
                // unknown-status message.
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in SendMessage method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Sends to someone outside the directory, identified only by name and email.
        /// includeReplyLink is passed through, and success is judged by the same 200/202 rule as
        /// SendMessage.
        /// </summary>
        public bool SendMessageToNonMember(string providerId, string officeId, string name,
            List<string> filePaths, string recipientName, string recipientEmail, string subject,
            string note, string password, bool includeReplyLink)
        {
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                var statusCode = ss.SendMessageToNonMember(token, filePaths, recipientName, recipientEmail,
                    subject, note, password, includeReplyLink);
                // As in SendMessage, a returned status other than 200 or 202 yields false
                // silently.
                return statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Accepted;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in SendMessageToNonMember method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in SendMessageToNonMember method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Builds a display list of activity entries. nameToGetToken only obtains the token, while
        /// nameForActivityLog is passed to the library call itself.
        /// </summary>
        public bool GetActivityLog(string nameToGetToken, string providerId, string officeId,
            DateTime startDate, DateTime endDate, string nameForActivityLog, out List<ActivityDetail> activityLog)
        {
            activityLog = new List<ActivityDetail>();

            // On token failure the out list is still the empty list created above.
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);

                // The two trailing nulls are fixed arguments. Entries are converted one by one, so
                // an exception partway through leaves the earlier converted entries in the out
                // list while the method returns false.
                foreach (var a in ss.GetActivityLog(token, startDate, endDate, nameForActivityLog, null, null))
                {
                    // The action code from the server is used as a localization key, so the text
                    // shown depends on the resource table.
                    var actionString = Localization.GetString(a.Action);
                    // When a conversation id is present, it is appended after a space; for
                    // example, action text "Sent" with id "C1" becomes "Sent C1".
                    if (!a.ConversationId.IsNullOrWhiteSpace())
                    {
                        actionString += " " + a.ConversationId;
                    }
                    // Status picks the French or English text by UI language. Time must match
                    // "M/d/yyyy h:mm:ss tt" exactly under the invariant culture: month and day
                    // unpadded, a 12-hour hour, and an English AM/PM designator. Any other shape
                    // throws FormatException, which the general catch reports.
                    activityLog.Add(new ActivityDetail
                    {
                        Name = a.Name,
                        Activity = actionString,
                        Status = Localization.language == Localization.Language.French ? a.StatusFr : a.StatusEn,
                        ActionTime = DateTime.ParseExact(a.Time, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture)
                    });
                }
                // Sorted on the parsed ActionTime, so the newest entry comes first in time order,
                // not in the text order of Time.
                activityLog = activityLog.OrderByDescending(a => a.ActionTime).ToList();
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetActivityLog method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("InvalidProviderValues"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetActivityLog method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Searches sent or received messages and collapses the per-file rows the library returns
        /// into one SearchMessageResult per message, newest first.
        /// </summary>
        public bool SearchMessages(string nameToGetToken, string providerId, string officeId, MessageType messageType,
            string subject, out List<SearchMessageResult> messageFileDetails, DateTime? fromDate = null,
            DateTime? toDate = null)
        {
            // Missing bounds reach the library as DateTime.MinValue rather than null; what
            // MinValue means to the server is decided there.
            if (fromDate == null)
            {
                fromDate = DateTime.MinValue;
            }
            if (toDate == null)
            {
                toDate = DateTime.MinValue;
            }
            messageFileDetails = new List<SearchMessageResult>();
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The Sent and Received branches differ only in the library method and the type
                // label. Any other MessageType value shows an error and returns false.
                switch (messageType)
                {
                    case MessageType.Sent:
                        // The 0 and the two trailing nulls are fixed arguments; status and
                        // criteria are passed as Any, and the subject is forwarded as given.
                        var sentMessages = ss.SearchSentMessages(token, fromDate.Value, toDate.Value, 0,
                            MessageStatus.Any, MessageCriteria.Any, subject, null, null);

                        // A null result is reported as a timeout. An empty but non-null result is
                        // not an error and yields true with an empty list.
                        if (sentMessages == null)
                        {
                            MessageBox.Show(Localization.GetString("RequestTimedOut"), Localization.GetString("Error"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        // Sorting happens before grouping, and LINQ's GroupBy keeps groups in the
                        // order of each key's first element. For example, rows A at 10:00, B at
                        // 09:00 and A at 08:00 become group A [10:00, 08:00] and then group B
                        // [09:00].
                        foreach (var m in sentMessages.OrderByDescending(m => m.SentDate).GroupBy(m => m.MessageId))
                        {
                            // Because of the ordering above, the first row of each group is that
                            // message's newest row; in the example, A's summary comes from its
                            // 10:00 row.
                            var file = m.First();
                            // Recipient shows "Name - Company Address" when the row has a
                            // recipient office id, and otherwise just the name, or "" when that is
                            // null. SentDate is converted to local time and formatted with the
                            // current culture's general pattern. A MessageId that is not a GUID
                            // makes Guid.Parse throw into the general catch.
                            messageFileDetails.Add(new SearchMessageResult
                            {
                                MessageId = Guid.Parse(m.Key),
                                MessageType = Localization.GetString("Sent"),
                                Recipient = !file.RecipientOfficeId.IsNullOrWhiteSpace()
                                    ? $@"{file.RecipientName} - {file.RecipientCompany} {file.RecipientAddress}"
                                    : file.RecipientName ?? "",
                                RecipientName = file.RecipientName,
                                SenderName = file.SenderName,
                                SenderPhoneNumber = file.SenderPhoneNumber,
                                Subject = file.Subject,
                                SentDate = file.SentDate.ToLocalTime().ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat),
                                DownloadBaseURL = file.DownloadBaseURL,
                                MessageDetails = m.ToList()
                            });
                        }
                        return true;
                    // Same conversion as the Sent branch, so a change to the result mapping must
                    // be made in both places.
                    case MessageType.Received:
                        var receivedMessages = ss.SearchReceivedMessages(token, fromDate.Value, toDate.Value, 0,
                            MessageStatus.Any, MessageCriteria.Any, subject, null, null);
                        // As with sent messages, null is treated as a timeout, while an empty
                        // sequence gives true and an empty list.
                        if (receivedMessages == null)
                        {
                            MessageBox.Show(Localization.GetString("RequestTimedOut"), Localization.GetString("Error"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        foreach (var m in receivedMessages.OrderByDescending(m => m.SentDate).GroupBy(m => m.MessageId))
                        {
                            var file = m.First();
                            messageFileDetails.Add(new SearchMessageResult
                            {
                                MessageId = Guid.Parse(m.Key),
                                MessageType = Localization.GetString("Received"),
                                Recipient = !file.RecipientOfficeId.IsNullOrWhiteSpace()
                                    ? $@"{file.RecipientName} - {file.RecipientCompany} {file.RecipientAddress}"
                                    : file.RecipientName ?? "",
                                RecipientName = file.RecipientName,
                                SenderName = file.SenderName,
                                SenderPhoneNumber = file.SenderPhoneNumber,
                                Subject = file.Subject,
                                SentDate = file.SentDate.ToLocalTime().ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat),
                                DownloadBaseURL = file.DownloadBaseURL,
                                MessageDetails = m.ToList()
                            });
                        }
                        return true;

                    // Reached for any MessageType value other than Sent or Received; no server
                    // call is made.
                    default:
                        MessageBox.Show(Localization.GetString("UnknownMessageTypeReceived"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in SearchMessages method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotAcceptable:
                        MessageBox.Show(Localization.GetString("InvalidParameter"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in SearchMessages method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Downloads a whole message to fileLocation. fullFilePath is "" unless the library returns
        /// a path, and the pair's cached or fresh token is used.
        /// </summary>
        public bool DownloadMessage(string nameToGetToken, string providerId, string officeId, Guid messageId,
            string downloadBaseUrl, string fileLocation, out string fullFilePath)
        {
            fullFilePath = "";
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The path written is whatever the library reports, and downloadBaseUrl comes from
                // the search result's DownloadBaseURL.
                fullFilePath = ss.DownloadMessage(token, messageId, fileLocation, downloadBaseUrl);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in DownloadMessage method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotFound:
                        MessageBox.Show(Localization.GetString("MessageIdNotProvided"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    // 405 is shown as an expired message and 412 as a file still being processed;
                    // both return false without retrying.
                    case (int)HttpStatusCode.MethodNotAllowed:
                        MessageBox.Show(Localization.GetString("MessageExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.PreconditionFailed:
                        MessageBox.Show(Localization.GetString("FileBeingProcessed"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in DownloadMessage method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Downloads a single file, identified by fileReference, within a message. The flow matches
        /// DownloadMessage, with fullFilePath "" on failure.
        /// </summary>
        public bool DownloadFile(string nameToGetToken, string providerId, string officeId, string fileReference,
            Guid messageId, string downloadBaseUrl, string fileLocation, out string fullFilePath)
        {
            fullFilePath = "";
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The same downloadBaseUrl and destination rules as DownloadMessage apply here.
                fullFilePath = ss.DownloadFile(token, fileReference, messageId, fileLocation, downloadBaseUrl);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in DownloadFile method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.MethodNotAllowed:
                        MessageBox.Show(Localization.GetString("MessageExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotAcceptable:
                        // 406 reuses the missing-parameter text also shown for 400.
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.PreconditionFailed:
                        MessageBox.Show(Localization.GetString("FileBeingProcessed"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in DownloadFile method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Gets the reply link for non-members. generateNewLink is passed to the server, and the
        /// returned link is cached per pair in ReplyLinkDetails.
        /// </summary>
        public bool GetNonMemberReplyLink(string name, string providerId, string officeId, bool generateNewLink, out string replyLink)
        {
            replyLink = "";
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                replyLink = ss.GetNonMemberReplyLink(token, providerId, officeId, generateNewLink);

                // The cached link is overwritten on every successful call, so ReplyLinkDetails
                // always holds the last link the server returned for the pair.
                var info = ReplyLinkDetails.FirstOrDefault(r => r.ProviderId == providerId && r.OfficeId == officeId);
                lock (ReplyLinkDetails)
                {
                    if (info != null)
                    {
                        info.ReplyLink = replyLink;
                    }
                    else
                    {
                        ReplyLinkDetails.Add(new ReplyLinkDetail
                        {
                            ProviderId = providerId,
                            OfficeId = officeId,
                            ReplyLink = replyLink
                        });
                    }
                }
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetNonMemberReplyLink method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetNonMemberReplyLink method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Certificate-based overload of GetProvinces. Unlike the token overload, 403 is shown as
        /// an expired token, and 401 has no own case, so it falls to the generic unknown-status
        /// message.
        /// </summary>
        public bool GetProvinces(string name, string providerId, string officeId, out List<SecureSendLibrary.Localization> provinces)
        {
            provinces = new List<SecureSendLibrary.Localization>();
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                provinces = ss.GetProvinces(token);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetProvinces method. Message: " + httpEx.Message, httpEx);
                // This mapping covers 400, 403, 500 and 503; 401 is handled by the default branch.
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetProvinces method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Certificate-based counterpart of the token overload, with the same status differences as
        /// the certificate-based GetProvinces.
        /// </summary>
        public bool GetSpecialties(string name, string providerId, string officeId, out List<SecureSendLibrary.Localization> specialties)
        {
            specialties = new List<SecureSendLibrary.Localization>();
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                specialties = ss.GetSpecialties(token);
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetSpecialties method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("InternalServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetSpecialties method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Deletes a message on the server through the pair's token. Local caches such as search
        /// results are not touched here.
        /// </summary>
        public bool DeleteMessage(string nameToGetToken, string providerId, string officeId, Guid messageId)
        {
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // The library's bool is returned directly, so a false result without an exception
                // shows no message.
                return ss.DeleteMessage(token, messageId);
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in DeleteMessage method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotFound:
                        MessageBox.Show(Localization.GetString("MessageIdNotProvided"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in DeleteMessage method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Removes a recipient on the server first and updates RecentRecipients only when the
        /// server reports success, so the local list never loses an entry the server kept.
        /// </summary>
        public bool RemoveFrequentRecipient(string nameToGetToken, string providerId, string officeId, Provider provider)
        {
            var result = GetSessionToken(nameToGetToken, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }

            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // If this returns false without throwing, the method returns false silently and
                // the local list is unchanged.
                var isDeleted = ss.RemoveFrequentRecipient(token, provider);
                if (isDeleted)
                {
                    var info = RecentRecipients.FirstOrDefault(s => s.ProviderId == providerId && s.OfficeId == officeId);

                    if (info != null)
                    {
                        lock (RecentRecipients)
                        {
                            // List.Remove matches with Provider's Equals. For a class without an
                            // override, that is reference equality, so the passed instance must be
                            // the one held in the list for anything to be removed.
                            info?.RecentRecipients?.Remove(provider);
                        }
                    }
                }
                return isDeleted;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in RemoveFrequentRecipient method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in RemoveFrequentRecipient method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        
        /// <summary>
        /// Registers this installation for push notifications. The provider supplies both the token
        /// identity (Name, UIN, OfficeID) and the registration token, which comes back through the
        /// out parameter.
        /// </summary>
        public bool RegisterPushNotifications(Provider provider, string icdInstallationId, out string registrationToken)
        {
            registrationToken = null;
            // UIN and OfficeID fill the providerId and officeId parameters, so the token cache key
            // is "UIN-OfficeID".
            var result = GetSessionToken(provider.Name, provider.UIN, provider.OfficeID, out var token);
            if (!result)
            {
                return false;
            }
            try
            {
                var language = Localization.language == Localization.Language.French ? "FR" : "EN";
                // Composed before the call, so it stays set even if registration then throws; it
                // is null only when the token step failed. For example, UIN "123", OfficeID "45"
                // and installation id "abc" give "123-45-abc".
                registrationToken = provider.UIN + "-" + provider.OfficeID + "-" + icdInstallationId;
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, provider.UIN, provider.OfficeID);
                // "ICD" is a fixed argument. The library's bool is returned as is, with no message
                // on a plain false.
                return ss.RegisterPushNotifications(token, "ICD", registrationToken, language);
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in RegisterPushNotifications method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchSenderOrRecipient"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in RegisterPushNotifications method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Fetches notifications for a registration token, which must be the one the server knows
        /// for this installation. The result is copied into a new list.
        /// </summary>
        public bool GetNotifications(string providerId, string officeId, string name, string registrationToken, out List<NotificationDetail> notifications)
        {
            notifications = new List<NotificationDetail>();
            var result = GetSessionToken(name, providerId, officeId, out var token);
            if (!result)
            {
                return false;
            }
            
            try
            {
                var ss = new SecureSendLibrary.SecureSend(_webApiBaseUrl, _providerCertificateIssuedBy, _timeout, providerId, officeId);
                // ToList copies the library's sequence, so the caller's list does not depend on it
                // afterwards.
                notifications = ss.GetNotifications(token, registrationToken).ToList();
                return true;
            }
            catch (HttpException httpEx)
            {
                _logger.Error("HttpException occurred in GetNotifications method. Message: " + httpEx.Message, httpEx);
                switch (httpEx.GetHttpCode())
                {
                    case (int)HttpStatusCode.Forbidden:
                        MessageBox.Show(Localization.GetString("TokenExpired"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.BadRequest:
                        MessageBox.Show(Localization.GetString("InvalidTypeValue"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.Unauthorized:
                        MessageBox.Show(Localization.GetString("TokenDoesNotMatchRegistrationToken"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotFound:
                        MessageBox.Show(Localization.GetString("RegistrationTokenNotFound"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.NotAcceptable:
                        MessageBox.Show(Localization.GetString("RequiredParameterMissing"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    // As in SearchProviders, 413 is shown as a warning rather than an error, and
                    // the method still returns false.
                    case (int)HttpStatusCode.RequestEntityTooLarge:
                        MessageBox.Show(Localization.GetString("TooManyMatchesFound"), Localization.GetString("Warning"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    case (int)HttpStatusCode.InternalServerError:
                        MessageBox.Show(Localization.GetString("ServerError"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    case (int)HttpStatusCode.ServiceUnavailable:
                        MessageBox.Show(Localization.GetString("ServiceUnavailable"), Localization.GetString("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    default:
                        MessageBox.Show(Localization.GetString("UnknownHttpStatusCodeReceived"),
                            Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetNotifications method. Message: " + ex.Message, ex);
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Grid helper independent of the API calls: it tells whether a cell event hit a link cell
        /// in a data row.
        /// </summary>
        public static bool IsANonHeaderLinkCell(DataGridView dgv, DataGridViewCellEventArgs cellEvent)
        {
            // ColumnIndex is checked first, so a row-header click (-1) never indexes Columns. A
            // click on a link column's header has RowIndex -1 and gives false, and a click in a
            // text column gives false on any row.
            if (cellEvent.ColumnIndex >= 0 && dgv.Columns[cellEvent.ColumnIndex] is DataGridViewLinkColumn && cellEvent.RowIndex != -1)
            {
                //  Link click on the row containing grid column header is ignored.
                return true;
            }
            return false;
        }
    }
}
