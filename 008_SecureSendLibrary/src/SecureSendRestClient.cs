using System;
using System.Collections.Generic;
using System.Net;
using static SecureSendLibrary.SecureSend;

namespace SecureSendLibrary
{
    public interface SecureSendRestClient
    {
        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="recipientDetail">Recipient's details</param>
        /// <param name="subject">The subject.</param>
        /// <param name="recipientType">Type of the recipient.</param>
        /// <param name="note">The note.</param>
        /// <param name="responseTo"></param>
        /// <param name="password">The password.</param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        HttpStatusCode SendMessage(Guid token, IEnumerable<string> filePath, Provider recipientDetail, string subject, string recipientType, string note, string responseTo, string password = "", string officeId = null, string providerId = null);

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="recipientDetails">Recipient's details</param>
        /// <param name="subject">The subject.</param>
        /// <param name="recipientType">Type of the recipient.</param>
        /// <param name="note">The note.</param>
        /// <param name="responseTo"></param>
        /// <param name="password">The password.</param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        HttpStatusCode SendMessage(Guid token, IEnumerable<string> filePath, IEnumerable<Provider> recipientDetails, string subject, string recipientType, string note, string responseTo, string password = "", string officeId = null, string providerId = null);

        /// <summary>
        /// Gets the received messages information.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="officeId"></param>
        /// <returns></returns>
        IList<MessageFileDetails> GetReceivedMessagesInformation(Guid token, string officeId = null);

        /// <summary>
        /// Gets the sent messages information.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="officeId"></param>
        /// <returns></returns>
        IList<MessageFileDetails> GetSentMessagesInformation(Guid token, string officeId = null);

        /// <summary>
        /// Gets the session token.
        /// </summary>
        /// <returns></returns>
        Guid GetSessionToken(string name);

        /// <summary>
        /// Gets the session token.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        Session GetSessionToken(string username, string password);

        /// <summary>
        /// Gets the session token.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="authenticationName">The authentication name.</param>
        /// <returns></returns>
        Guid GetSessionToken(string name, string type, string authenticationToken, string authenticationName);

        /// <summary>
        /// Searches for provider.
        /// 
        /// All or empty args => returns all providers (page size default set by api)
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="firstName">The first name.</param>
        /// <param name="middleName">The middle name.</param>
        /// <param name="lastName">The last name.</param>
        /// <param name="city">The city.</param>
        /// <param name="phone">The phone.</param>
        /// <param name="postal">The postal.</param>
        /// <param name="address">The address.</param>
        /// <param name="provinceId">The province ID.</param>
        /// <param name="specialtyId">The specialty ID.</param>
        /// <param name="email"></param>
        /// <param name="company"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        IList<Provider> SearchForProvider(Guid token, string firstName, string middleName, string lastName, string city, string phone, string postal, string address, int? provinceId, int? specialtyId, string email, string company = "", string language="EN");

        /// <summary>
        /// Archives the message.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="messageIds">The any number of messageId.</param>
        /// <returns></returns>
        bool ArchiveMessage(Guid token, Guid[] messageIds);

        /// <summary>
        /// Gets the most frequent recipients.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        IList<Provider> GetMostFrequentRecipients(Guid token, string officeId = null, string providerId = null, string language = "EN");

        /// <summary>
        /// Gets the activity log.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        IList<ActivityLog> GetActivityLog(Guid token, DateTime? startDate = null, DateTime? endDate = null, string name = "", string officeId = null, string providerId = null);

        /// <summary>
        /// Searches the sent messages.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        /// <param name="size">The size.</param>
        /// <param name="status">The message status.</param>
        /// <param name="sizeCriteria">The user friendly size criteria.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        IList<MessageFileDetails> SearchSentMessages(Guid token, DateTime fromDate, DateTime toDate, double size, MessageStatus status, MessageCriteria sizeCriteria, string subject = "", string officeId = null, string providerId = null);

        /// <summary>
        /// Searches the received messages.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        /// <param name="size">The size.</param>
        /// <param name="status">The message status.</param>
        /// <param name="sizeCriteria">The user friendly size criteria.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        IList<MessageFileDetails> SearchReceivedMessages(Guid token, DateTime fromDate, DateTime toDate, double size, MessageStatus status, MessageCriteria sizeCriteria, string subject = "", string officeId = null, string providerId = null);

        /// <summary>
        /// Gets the message report.
        /// 
        /// Creates a PDF Read receipt report for the specified message and saves it to the specified folder location.
        /// 
        /// The PDF name is identical to the Message File details
        /// 
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <returns></returns>
        string GetMessageReport(Guid token, Guid messageId, string fileLocation);

        /// <summary>
        /// Downloads the message files.
        /// 
        /// Retrieves and downloads the message files as PDFs and synchronously saves them to the specified location, returning the location of the files on completion
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="fileDetails">The fileid and file name dictionary for the files to download as included in the message file details.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="downloadBaseUrl">The http(s) URL for retrieving the files using an IWebClient implementation</param>
        /// <returns></returns>
        string DownloadMessageFiles(Guid token, Guid messageId, IList<KeyValuePair<string, string>> fileDetails, string fileLocation, string downloadBaseUrl);
        /// <summary>
        /// Overload of DownloadMessageFiles driven entirely by MessageFileDetails records. It takes
        /// no message id, file dictionary or download base URL, so each record has to supply its
        /// own message and file identity. The same records come back from
        /// GetReceivedMessagesInformation, GetSentMessagesInformation, the search methods and
        /// SearchMessage, and can be passed straight in. The result is a single string for the
        /// whole set of files, as in the other overload.
        /// </summary>
        string DownloadMessageFiles(Guid token, string fileLocation, IEnumerable<MessageFileDetails> fileDetails);

        /// <summary>
        /// Downloads the file.
        /// 
        /// Retrieves and downloads the specified file synchronously and saves it to the specified location, returning the location of the file on completion
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fileReference">The file reference.</param>
        /// <param name="messageId">The message id the file is associated with.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="downloadBaseUrl">The download base URL.</param>
        /// <returns></returns>
        string DownloadFile(Guid token, string fileReference, Guid messageId, string fileLocation, string downloadBaseUrl);

        /// <summary>
        /// Downloads the file.
        /// 
        /// Retrieves and downloads the specified file synchronously and saves it to the specified location, returning the location of the file on completion
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="fileDetails">The files details includes MessageId, MessageFileFileId and OriginalFileName.</param>
        /// <returns>File name of downloaded file.</returns>
        string DownloadFile(Guid token, string fileLocation, MessageFileDetails fileDetails);

        /// <summary>
        /// Downloads the message.
        /// 
        /// Retrieves and downloads the whole messsage synchronously and saves it to the specified location, returning the location of the file on completion
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="downloadBaseUrl">The download base URL.</param>
        /// <returns></returns>
        string DownloadMessage(Guid token, Guid messageId, string fileLocation, string downloadBaseUrl);

        /// <summary>
        /// Downloads the message.
        /// 
        /// Retrieves and downloads the whole messsage synchronously and saves it to the specified location, returning the location of the file on completion
        /// 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="fileDetails">The files details includes MessageId, MessageFileFileId and OriginalFileName.</param>
        /// <returns>File name of downloaded file.</returns>
        string DownloadMessage(Guid token, string fileLocation, MessageFileDetails fileDetails);

        /// <summary>
        /// Sends the message to mon member.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="recipientName">Name of the recipient.</param>
        /// <param name="recipientEmail">The recipient email.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="note">The note.</param>
        /// <param name="password">The password.</param>
        /// <param name="includeReplyLink"></param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        HttpStatusCode SendMessageToNonMember(Guid token, IEnumerable<string> filePath, string recipientName, string recipientEmail, string subject, string note, string password = "", bool includeReplyLink = false, string officeId = null, string providerId = null);

        /// <summary>
        /// Sends the message to mon member.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="nonMemberRecipients">Recipients details.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="note">The note.</param>
        /// <param name="password">The password.</param>
        /// <param name="includeReplyLink"></param>
        /// <param name="officeId"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        HttpStatusCode SendMessageToNonMember(Guid token, IEnumerable<string> filePath, List<NonMemberRecipient> nonMemberRecipients, string subject, string note, string password = "", bool includeReplyLink = false, string officeId = null, string providerId = null);

        /// <summary>
        /// Determines whether message has been viewed.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="messageId">The message id.</param>
        /// <returns>True if message was previously viewed, false if unviewed.</returns>
        bool IsMessageViewed(Guid token, Guid messageId);

        /// <summary>
        /// Searches for the specified message's files
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="messageId">The message id.</param>
        /// <returns></returns>
        IList<MessageFileDetails> SearchMessage(Guid token, Guid messageId);

        /// <summary>
        /// Gets the specific activity log for the specified activityLogId
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="activityLogId">The activity log identifier.</param>
        /// <returns></returns>
        IList<ActivityLog> GetActivityLog(Guid token, Guid activityLogId);

        /// <summary>
        /// Gets the non member reply link.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="providerId">The provider id.</param>
        /// <param name="officeId">The office id.</param>
        /// <param name="generateNewLink">Declares whether the link generated should be a new one. Only one non-expired link per provider is allowed at any one time.</param>
        /// <returns>A reply link for the specified provider and office IDs. If generateNewLink = false, and a non-expired link already exists, that link will be returned instead.</returns>
        string GetNonMemberReplyLink(Guid token, string providerId, string officeId, bool generateNewLink = false);

        /// <summary>
        /// Expires any non-expired reply links tied to the specified provider and office IDs.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="providerId">The provider id.</param>
        /// <param name="officeId">The office id.</param>
        HttpStatusCode ExpireNonMemberReplyLink(Guid token, string providerId, string officeId);

        /// <summary>
        /// Ends the session.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        bool EndSession(Guid token);

        /// <summary>
        /// Renews the session.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        Session RenewSession(Guid token);

        /// <summary>
        /// Retrieves the list of all specialties.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        List<Localization> GetSpecialties(Guid token);

        /// <summary>
        /// Retrieves the list of all provinces.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        List<Localization> GetProvinces(Guid token);

        /// <summary>
        /// Removes an entry from the 'frequent recipients' list for the specified office, provider and recipient details
        /// </summary>
        /// <param name="token"></param>
        /// <param name="provider">Represents the details of the frequent recipient to be removed</param>
        /// <param name="senderProviderId">Represents the sender's provider id to be used when an admin is sending a message for someone else</param>
        /// <param name="senderOfficeId">Represents the sender's office id to be used when an admin is sending a message for someone else</param>
        /// <returns></returns>
        bool RemoveFrequentRecipient(Guid token, Provider provider, string senderProviderId = null, string senderOfficeId = null);

        /// <summary>
        /// Deletes a message, including all of the actual message files, as well as the corresponding information in the database.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="messageId">The unique id of the message to be deleted.</param>
        /// <returns></returns>
        bool DeleteMessage(Guid token, Guid messageId);

        /// <summary>
        /// Registers the native push notification token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="platform">One of three strings representing the push notification service: 'APNS', 'FCM' or 'GCM'</param>
        /// <param name="registrationToken">The push notification token generated by APNS, FCM or GCM (depending on the platform).</param>
        /// <param name="language">2-letter language code (e.g. EN, FR)</param>
        /// <returns>Boolean to represent whether the action was successfull or not.</returns>
        bool RegisterPushNotifications(Guid token, string platform, string registrationToken, string language = "EN");

        /// <summary>
        /// Gets all notifications (newly sent messages) for the current provider id.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="registrationToken">The push notification token generated by APNS, FCM or GCM or iOS UUID (depending on the platform).</param>
        /// <returns>A list of all notifications for all messages received by the specified provider (within specified token and registrationToken).</returns>
        List<NotificationDetail> GetNotifications(Guid token, string registrationToken);
    }
}
