// Stands in for the SecureSend web service (api/exchangedocument/...), which cannot be had here.
// It answers every call of SecureSendLibrary.SecureSend as that client reads it: form, multipart,
// query and URL-segment parameters, the token and version headers, JSON bodies, file downloads
// with Content-Disposition, a bare GUID as token and the status codes its switches handle.
// Usage: SecureSendServer.exe PORT [STORAGE-FOLDER]; accounts, provider directory, provinces and
// specialties come from SecureSendData.json beside the exe.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SecureSendServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			var port = int.Parse(args[0]);
			var folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "SecureSendServer-" + port);
			var service = new Service(port, folder, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SecureSendData.json"));
			var listener = new HttpListener();
			listener.Prefixes.Add(service.BaseUrl);
			listener.Start();
			Console.WriteLine("SecureSendServer listening on " + service.BaseUrl + " storing in " + folder);
			Console.Out.Flush();
			while (true)
			{
				var context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => service.Handle(context));
			}
		}
	}

	/// <summary>An error answer: the HTTP status and its text.</summary>
	public class Fail : Exception
	{
		public int Status { get; }
		public Fail(int status, string message) : base(message) { Status = status; }
	}

	/// <summary>One request: query, form fields (multipart or url-encoded), uploaded files, headers.</summary>
	public class Req
	{
		public string Action;
		public NameValueCollection Query, Form = new NameValueCollection(), Headers;
		public List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();
		public string Ip;
		public string Q(string key) => (Query[key] ?? "").Trim();
		public string F(string key) => (Form[key] ?? "").Trim();
	}

	public class Answer
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public byte[] Body = new byte[0];
		public string FileName;
	}

	#region Data
	public class Account { public string User, Password; public List<string> Providers; }
	public class DirectoryEntry
	{
		public string UIN, OfficeID, Name, FirstName, MiddleName, LastName, Email, Company, Address, City, Postal, Phone;
		public int ProvinceId, SpecialtyId;
		[JsonIgnore] public string Pair => UIN + "-" + OfficeID;
	}
	public class Data
	{
		public double SessionMinutes;
		public int MessageLifetimeDays, PageSize;
		public List<Account> Accounts;
		public List<DirectoryEntry> Directory;
		public JArray Provinces, Specialties;
	}
	public class Session { public Guid Token; public string Name; public List<string> Pairs; public DateTime Expiry; }
	public class Party { public string UIN, OfficeID, Name, Email, Company, Address, City, Phone; [JsonIgnore] public string Pair => UIN + "-" + OfficeID; }
	public class StoredFile { public string Reference, Name; public long Size; }
	public class Message
	{
		public Guid Id;
		public string Subject, Note, Password, ResponseTo, RecipientType, ReplyLink;
		public Party Sender, Recipient;
		public DateTime SentUtc, ExpiryUtc;
		public List<StoredFile> Files = new List<StoredFile>();
		public bool Viewed, Downloaded, ReportRead, ArchivedBySender, ArchivedByRecipient;
	}
	public class SendRecord { public string SenderPair, RecipientKey, UIN, OfficeID, Name, Email; public DateTime Time; }
	public class Removal { public string SenderPair, RecipientKey; public DateTime Time; }
	public class ReplyLink { public string Pair, Link; public bool Expired; }
	public class Registration { public string RegistrationToken, Platform, Language; public List<string> Pairs; public List<JObject> Pending = new List<JObject>(); }
	/// <summary>Everything the service keeps between runs (state.json in the storage folder).</summary>
	public class State
	{
		public List<Message> Messages = new List<Message>();
		public List<JObject> Activity = new List<JObject>();
		public List<SendRecord> Sends = new List<SendRecord>();
		public List<Removal> Removals = new List<Removal>();
		public List<ReplyLink> ReplyLinks = new List<ReplyLink>();
		public List<Registration> Registrations = new List<Registration>();
	}
	#endregion

	public class Service
	{
		public readonly string BaseUrl;
		private readonly string _folder;
		private readonly Data _data;
		private readonly State _state;
		private readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();

		/// <summary>The "version" header each call of the client sends.</summary>
		private static readonly Dictionary<string, string> Versions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			["GetSessionToken"] = "1", ["SendMessage"] = "1", ["SendMessageToNonMember"] = "2", ["SearchForRecipient"] = "3",
			["GetMostFrequentRecipients"] = "2", ["GetActivityLog"] = "1", ["ArchiveMessage"] = "1", ["IsMessageViewed"] = "1",
			["SearchMessages"] = "2", ["GetReceivedMessagesInformation"] = "2", ["GetSentMessagesInformation"] = "2",
			["DownloadFile"] = "1", ["GetMessageReport"] = "1", ["DownloadMessageFiles"] = "1", ["DownloadMessage"] = "1",
			["GetNonMemberReplyLink"] = "2", ["ExpireNonMemberReplyLink"] = "2", ["EndSession"] = "1", ["RenewSession"] = "1",
			["GetSpecialties"] = "1", ["GetProvinces"] = "1", ["RemoveFrequentRecipient"] = "1", ["DeleteMessage"] = "1",
			["RegisterPushNotifications"] = "1", ["GetNotifications"] = "1",
		};

		/// <summary>The calls whose answer the client deserializes (Execute&lt;T&gt;), with the password sign-in.</summary>
		private static readonly HashSet<string> JsonCalls = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"SearchForRecipient", "GetMostFrequentRecipients", "GetActivityLog", "SearchMessages", "GetReceivedMessagesInformation",
			"GetSentMessagesInformation", "RenewSession", "GetSpecialties", "GetProvinces", "GetNotifications"
		};

		public Service(int port, string folder, string dataFile)
		{
			BaseUrl = "http://127.0.0.1:" + port + "/";
			_folder = folder;
			Directory.CreateDirectory(Path.Combine(folder, "messages"));
			_data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
			var stateFile = Path.Combine(folder, "state.json");
			_state = File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : new State();
		}

		private void Save() => File.WriteAllText(Path.Combine(_folder, "state.json"), JsonConvert.SerializeObject(_state));

		#region HTTP
		public void Handle(HttpListenerContext context)
		{
			Answer answer;
			Req req = null;
			try
			{
				req = Read(context.Request);
				if (!req.Action.StartsWith("api/exchangedocument/", StringComparison.OrdinalIgnoreCase))
					throw new Fail(404, "Not found.");
				req.Action = req.Action.Substring("api/exchangedocument/".Length);
				if (!Versions.TryGetValue(req.Action, out var version))
					throw new Fail(404, "Not found.");
				if (context.Request.HttpMethod != "POST" || req.Headers["version"] != version)
					throw new Fail(400, "Unsupported method or version.");
				lock (this)
					answer = Dispatch(req);
			}
			catch (Fail f)
			{
				answer = Text(f.Status, f.Message);
			}
			catch (Exception e)
			{
				answer = Text(500, e.Message);
			}
			try
			{
				var response = context.Response;
				response.StatusCode = answer.Status;
				if (answer.Status != 200)
				{
					// The client reads a JSON call's error answer as T (the text would break that) and
					// every other error's text as its message.
					response.StatusDescription = Regex.Replace(Encoding.UTF8.GetString(answer.Body), @"\s+", " ");
					if (req != null && (JsonCalls.Contains(req.Action) || req.Form["Username"] != null))
						answer.Body = new byte[0];
				}
				response.ContentType = answer.ContentType;
				if (answer.FileName != null)
				{
					// Non-ASCII names go as an RFC 2047 encoded word, which the client decodes.
					var name = answer.FileName.All(c => c < 128) ? answer.FileName : "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(answer.FileName)) + "?=";
					response.AddHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
				}
				response.ContentLength64 = answer.Body.Length;
				response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
				response.Close();
			}
			catch (Exception)
			{
				// the client went away
			}
		}

		private static Req Read(HttpListenerRequest request)
		{
			var raw = request.RawUrl;
			var q = raw.IndexOf('?');
			var req = new Req
			{
				Action = Uri.UnescapeDataString((q < 0 ? raw : raw.Substring(0, q)).TrimStart('/')),
				Query = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1)),
				Headers = request.Headers,
				Ip = request.RemoteEndPoint?.Address.ToString()
			};
			byte[] body;
			using (var ms = new MemoryStream())
			{
				request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			var type = request.ContentType ?? "";
			var boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
			if (type.StartsWith("multipart/form-data") && boundary.Success)
				ReadMultipart(body, boundary.Groups[1].Value, req);
			else if (type.StartsWith("application/x-www-form-urlencoded"))
				req.Form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			return req;
		}

		/// <summary>Splits a multipart/form-data body into form fields and files (parts with a filename).</summary>
		private static void ReadMultipart(byte[] body, string boundary, Req req)
		{
			var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			var pos = IndexOf(body, delimiter, 0);
			while (pos >= 0)
			{
				var start = pos + delimiter.Length;
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
					break;
				start += 2;
				var next = IndexOf(body, delimiter, start);
				var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				if (next < 0 || headerEnd < 0)
					break;
				var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
				var content = new byte[Math.Max(0, next - 2 - (headerEnd + 4))];
				Array.Copy(body, headerEnd + 4, content, 0, content.Length);
				var name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value;
				var fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
				if (fileName.Success)
					req.Files.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(fileName.Groups[1].Value), content));
				else
					req.Form.Add(name, Encoding.UTF8.GetString(content));
				pos = next;
			}
		}

		private static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (var i = from; i <= data.Length - pattern.Length; i++)
			{
				var j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}

		private static Answer Text(int status, string text) => new Answer { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
		private static Answer Json(object value) => new Answer { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
		private static Answer Ok() => Text(200, "OK");
		#endregion

		private Answer Dispatch(Req r)
		{
			switch (r.Action)
			{
				case "GetSessionToken": return GetSessionToken(r);
				case "RenewSession": return RenewSession(r);
				case "EndSession": _sessions.Remove(Auth(r).Token); return Ok();
				case "GetProvinces": Auth(r); return Json(_data.Provinces);
				case "GetSpecialties": Auth(r); return Json(_data.Specialties);
				case "SearchForRecipient": return SearchForRecipient(r);
				case "GetMostFrequentRecipients": return GetMostFrequentRecipients(r);
				case "RemoveFrequentRecipient": return RemoveFrequentRecipient(r);
				case "SendMessage": return SendMessage(r, false);
				case "SendMessageToNonMember": return SendMessage(r, true);
				case "GetReceivedMessagesInformation": return MessagesInformation(r, false);
				case "GetSentMessagesInformation": return MessagesInformation(r, true);
				case "SearchMessages": return SearchMessages(r);
				case "IsMessageViewed": return Text(200, FindMessage(r, Auth(r), r.Q("messageId"), 404).Viewed ? "Message viewed" : "Message not viewed");
				case "ArchiveMessage": return ArchiveMessage(r);
				case "DeleteMessage": return DeleteMessage(r);
				case "DownloadFile": return DownloadFile(r);
				case "DownloadMessage": return DownloadMessage(r, false);
				case "DownloadMessageFiles": return DownloadMessage(r, true);
				case "GetMessageReport": return GetMessageReport(r);
				case "GetActivityLog": return GetActivityLog(r);
				case "GetNonMemberReplyLink": return GetNonMemberReplyLink(r);
				case "ExpireNonMemberReplyLink": return ExpireNonMemberReplyLink(r);
				case "RegisterPushNotifications": return RegisterPushNotifications(r);
				case "GetNotifications": return GetNotifications(r);
				default: throw new Fail(404, "Not found.");
			}
		}

		#region Sessions
		/// <summary>The session of the token header: 400 when missing, 403 when unknown or expired.</summary>
		private Session Auth(Req r)
		{
			var header = r.Headers["token"];
			if (string.IsNullOrWhiteSpace(header))
				throw new Fail(400, "Required parameter missing: token.");
			if (!Guid.TryParse(header, out var token) || !_sessions.TryGetValue(token, out var session))
				throw new Fail(403, "Invalid authentication token.");
			if (session.Expiry < DateTime.Now)
			{
				_sessions.Remove(token);
				throw new Fail(403, "Token has expired.");
			}
			return session;
		}

		/// <summary>
		/// The provider-office pairs a call acts for: the given pair, which the session must hold
		/// (401 otherwise), or all of the session's pairs when none is given.
		/// </summary>
		private static List<string> Pairs(Session s, string providerId, string officeId)
		{
			if (string.IsNullOrWhiteSpace(providerId) && string.IsNullOrWhiteSpace(officeId))
				return s.Pairs;
			var pair = providerId + "-" + officeId;
			if (!s.Pairs.Contains(pair))
				throw new Fail(401, "Sender or recipient's details do not match the token used.");
			return new List<string> { pair };
		}

		private Session NewSession(string name, List<string> pairs, Req r)
		{
			var session = new Session { Token = Guid.NewGuid(), Name = name, Pairs = pairs, Expiry = DateTime.Now.AddMinutes(_data.SessionMinutes) };
			_sessions[session.Token] = session;
			foreach (var pair in pairs)
				Log(session, pair, "GetSessionToken", null, r);
			Save();
			return session;
		}

		private object SessionJson(Session s) => new
		{
			Token = s.Token.ToString(),
			Expiry = new DateTimeOffset(s.Expiry),
			ArrayOfProviders = s.Pairs.Select(p => Entry(p)).Where(e => e != null).Select(e => new { e.UIN, e.OfficeID, e.Name, e.Email })
		};

		/// <summary>
		/// Three sign-ins: Username and Password (multipart) give a Session; Name (multipart, the
		/// certificate's name, since no certificate travels over plain HTTP) and the external token
		/// (query: userName, type, authenticationName = account, authenticationToken = a live token
		/// of that account, providerValues[0] = the pair) give a bare GUID.
		/// </summary>
		private Answer GetSessionToken(Req r)
		{
			if (r.Query["userName"] != null)
			{
				var pair = r.Q("providerValues[0][key]") + "-" + r.Q("providerValues[0][value]");
				if (r.Q("userName") == "" || r.Q("type") == "" || r.Q("authenticationName") == "" || r.Q("authenticationToken") == "" || pair == "-")
					throw new Fail(400, "Required parameter missing or invalid");
				var account = _data.Accounts.FirstOrDefault(a => a.User.Equals(r.Q("authenticationName"), StringComparison.OrdinalIgnoreCase));
				if (account == null || !Guid.TryParse(r.Q("authenticationToken"), out var given) || !_sessions.TryGetValue(given, out var owner)
					|| owner.Expiry < DateTime.Now || !account.Providers.All(owner.Pairs.Contains))
					throw new Fail(403, "Invalid authentication token.");
				if (!account.Providers.Contains(pair))
					throw new Fail(401, "The account may not act for provider " + pair + ".");
				return Text(200, NewSession(r.Q("userName"), new List<string> { pair }, r).Token.ToString());
			}
			if (r.Form["Username"] != null || r.Form["Password"] != null)
			{
				if (r.F("Username") == "" || r.F("Password") == "")
					throw new Fail(400, "Required parameter missing or invalid");
				var account = _data.Accounts.FirstOrDefault(a => a.User.Equals(r.F("Username"), StringComparison.OrdinalIgnoreCase));
				if (account == null || account.Password != r.Form["Password"])
					throw new Fail(403, "Invalid credentials.");
				return Json(SessionJson(NewSession(account.User, account.Providers.ToList(), r)));
			}
			var name = r.F("Name");
			if (name == "")
				throw new Fail(406, "Required parameter missing.");
			var entry = _data.Directory.FirstOrDefault(d => d.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (entry == null)
				throw new Fail(403, "Invalid certificate.");
			if (!_data.Accounts.Any(a => a.Providers.Contains(entry.Pair)))
				throw new Fail(401, "The certificate owner has not enabled Secure Send.");
			return Text(200, NewSession(entry.Name, new List<string> { entry.Pair }, r).Token.ToString());
		}

		private Answer RenewSession(Req r)
		{
			var session = Auth(r);
			session.Expiry = DateTime.Now.AddMinutes(_data.SessionMinutes);
			return Json(SessionJson(session));
		}
		#endregion

		#region Directory and recipients
		private DirectoryEntry Entry(string pair) => _data.Directory.FirstOrDefault(d => d.Pair == pair);

		private static bool Like(string value, string filter) => filter == "" || (value ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;

		private Answer SearchForRecipient(Req r)
		{
			Auth(r);
			int.TryParse(r.Q("provinceId"), out var province);
			int.TryParse(r.Q("specialtyId"), out var specialty);
			var found = _data.Directory.Where(d => Like(d.FirstName, r.Q("firstName")) && Like(d.MiddleName, r.Q("middleName")) && Like(d.LastName, r.Q("lastName"))
				&& Like(d.City, r.Q("city")) && Like(d.Phone, r.Q("phone")) && Like(d.Postal, r.Q("postal")) && Like(d.Address, r.Q("address"))
				&& Like(d.Email, r.Q("email")) && Like(d.Company, r.Q("company")) && (province == 0 || d.ProvinceId == province)
				&& (specialty == 0 || d.SpecialtyId == specialty)).ToList();
			var filtered = new[] { "firstName", "middleName", "lastName", "city", "phone", "postal", "address", "email", "company" }.Any(k => r.Q(k) != "") || province != 0 || specialty != 0;
			// Empty criteria list the directory's first page; a search that matches more is refused.
			if (filtered && found.Count > _data.PageSize)
				throw new Fail(413, "Too many matches found.");
			return Json(found.Take(_data.PageSize));
		}

		/// <summary>The recipients a pair sent to since each one's last removal, the most frequent first.</summary>
		private List<SendRecord> Frequent(string pair) => _state.Sends
			.Where(s => s.SenderPair == pair && !_state.Removals.Any(x => x.SenderPair == pair && x.RecipientKey == s.RecipientKey && x.Time >= s.Time))
			.GroupBy(s => s.RecipientKey).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Max(s => s.Time)).Select(g => g.Last()).ToList();

		private Answer GetMostFrequentRecipients(Req r)
		{
			var pairs = Pairs(Auth(r), r.Q("providerValues[0][key]"), r.Q("providerValues[0][value]"));
			return Json(pairs.SelectMany(Frequent).Select(s => new { s.UIN, s.OfficeID, s.Name, s.Email }));
		}

		private Answer RemoveFrequentRecipient(Req r)
		{
			var pair = Pairs(Auth(r), r.Q("senderProviderId"), r.Q("senderOfficeId")).First();
			var key = r.Q("recipientProviderId") != "" || r.Q("recipientOfficeId") != "" ? r.Q("recipientProviderId") + "-" + r.Q("recipientOfficeId") : r.Q("recipientEmail").ToLowerInvariant();
			if (key == "")
				throw new Fail(400, "Required parameter missing.");
			if (!Frequent(pair).Any(s => s.RecipientKey == key))
				throw new Fail(404, "Frequent recipient not found.");
			_state.Removals.Add(new Removal { SenderPair = pair, RecipientKey = key, Time = DateTime.UtcNow });
			Save();
			return Ok();
		}
		#endregion

		#region Sending
		private Party PartyOf(string pair)
		{
			var e = Entry(pair);
			return new Party { UIN = e.UIN, OfficeID = e.OfficeID, Name = e.Name, Email = e.Email, Company = e.Company, Address = e.Address, City = e.City, Phone = e.Phone };
		}

		/// <summary>
		/// SendMessage (RecipientDetails "UIN-OfficeID,...") and SendMessageToNonMember
		/// (RecipientDetails "Name&lt;email&gt;,..."): one message per recipient, its files on disk.
		/// </summary>
		private Answer SendMessage(Req r, bool nonMember)
		{
			var session = Auth(r);
			var from = r.F("FromProviderId") == "" && r.F("FromOfficeId") == "" && session.Pairs.Count == 1
				? session.Pairs[0] : Pairs(session, r.F("FromProviderId"), r.F("FromOfficeId")).First();
			if (r.F("Subject") == "" || r.F("RecipientDetails") == "")
				throw new Fail(400, "Required parameter missing.");
			var recipients = new List<Party>();
			foreach (var detail in r.F("RecipientDetails").Split(','))
			{
				var nm = Regex.Match(detail.Trim(), @"^(.*)<([^<>@\s]+@[^<>@\s]+\.[^<>@\s]+)>$");
				if (nonMember ? !nm.Success : Entry(detail.Trim()) == null)
					throw new Fail(400, "Invalid recipient: " + detail);
				recipients.Add(nonMember ? new Party { Name = nm.Groups[1].Value.Trim(), Email = nm.Groups[2].Value } : PartyOf(detail.Trim()));
			}
			var replyLink = nonMember && bool.TryParse(r.F("IncludeReplyLink"), out var include) && include ? ReplyLinkOf(from, false) : null;
			foreach (var recipient in recipients)
			{
				var m = new Message
				{
					Id = Guid.NewGuid(), Subject = r.F("Subject"), Note = r.F("Note"), Password = r.F("Password"), ResponseTo = r.F("ResponseTo"),
					RecipientType = nonMember ? "NonMember" : r.F("RecipientType"), ReplyLink = replyLink, Sender = PartyOf(from), Recipient = recipient,
					SentUtc = DateTime.UtcNow, ExpiryUtc = DateTime.UtcNow.AddDays(_data.MessageLifetimeDays)
				};
				var dir = Directory.CreateDirectory(Path.Combine(_folder, "messages", m.Id.ToString())).FullName;
				foreach (var file in r.Files)
				{
					var stored = new StoredFile { Reference = Guid.NewGuid().ToString("N"), Name = file.Key, Size = file.Value.Length };
					File.WriteAllBytes(Path.Combine(dir, stored.Reference), file.Value);
					m.Files.Add(stored);
				}
				_state.Messages.Add(m);
				var key = nonMember ? recipient.Email.ToLowerInvariant() : recipient.Pair;
				_state.Sends.Add(new SendRecord { SenderPair = from, RecipientKey = key, UIN = recipient.UIN, OfficeID = recipient.OfficeID, Name = recipient.Name, Email = recipient.Email, Time = DateTime.UtcNow });
				Log(session, from, "SendMessage", m.Id, r);
				if (!nonMember)
					Notify(m);
			}
			Save();
			return Ok();
		}

		/// <summary>A notification for each registration that covers the recipient's pair.</summary>
		private void Notify(Message m)
		{
			foreach (var registration in _state.Registrations.Where(g => g.Pairs.Contains(m.Recipient.Pair)))
			{
				var french = registration.Language.ToUpperInvariant().Contains("FR");
				registration.Pending.Add(JObject.FromObject(new
				{
					Id = m.Id,
					Message = french ? $"Nouveau message de {m.Sender.Name} : {m.Subject}" : $"New message from {m.Sender.Name}: {m.Subject}",
					Created = m.SentUtc.ToString("yyyy-MM-ddTHH:mm:ss.FFFZ", CultureInfo.InvariantCulture)
				}));
			}
		}
		#endregion

		#region Messages
		private static bool IsSender(Session s, Message m) => s.Pairs.Contains(m.Sender.Pair);
		private static bool IsRecipient(Session s, Message m) => m.Recipient.UIN != null && s.Pairs.Contains(m.Recipient.Pair);

		/// <summary>The message of an id: 400 when missing or not a GUID, notFound when unknown, 401 when the session is no party of it.</summary>
		private Message FindMessage(Req r, Session s, string id, int notFound)
		{
			if (!Guid.TryParse(id, out var messageId))
				throw new Fail(400, "Required parameter missing.");
			var m = _state.Messages.FirstOrDefault(x => x.Id == messageId);
			if (m == null)
				throw new Fail(notFound, "MessageId provided not found.");
			if (!IsSender(s, m) && !IsRecipient(s, m))
				throw new Fail(401, "Sender or recipient's details do not match the token used.");
			return m;
		}

		/// <summary>One MessageFileDetails record per file (a message without files gives one record), as the caller's side sees it.</summary>
		private IEnumerable<object> Records(Message m, bool senderSide) =>
			(m.Files.Count == 0 ? new List<StoredFile> { null } : m.Files).Select(f => new
			{
				MessageId = m.Id.ToString(), m.Subject, m.Note,
				SenderName = m.Sender.Name, SenderProviderId = m.Sender.UIN, SenderOfficeId = m.Sender.OfficeID, SenderCompany = m.Sender.Company,
				SenderCity = m.Sender.City, SenderAddress = m.Sender.Address, SenderPhoneNumber = m.Sender.Phone,
				RecipientName = m.Recipient.Name, RecipientProviderId = m.Recipient.UIN, RecipientOfficeId = m.Recipient.OfficeID,
				RecipientCompany = m.Recipient.Company, RecipientCity = m.Recipient.City, RecipientAddress = m.Recipient.Address,
				SentDate = m.SentUtc, ExpiryDate = m.ExpiryUtc,
				FileSize = f?.Size ?? 0, FileCount = m.Files.Count, FileReference = f?.Reference, OriginalFileName = f?.Name,
				ViewedByRecipient = m.Viewed, Archived = senderSide ? m.ArchivedBySender : m.ArchivedByRecipient,
				PreviousMessageId = m.ResponseTo, MessageReportRead = m.ReportRead, DownloadBaseURL = BaseUrl, IsProcessing = "false"
			});

		/// <summary>The unarchived sent or received messages of the session's pairs, in the given office when one is given.</summary>
		private Answer MessagesInformation(Req r, bool sent)
		{
			var s = Auth(r);
			var office = r.Q("officeId");
			var list = _state.Messages.Where(m => sent ? IsSender(s, m) && !m.ArchivedBySender && (office == "" || m.Sender.OfficeID == office)
				: IsRecipient(s, m) && !m.ArchivedByRecipient && (office == "" || m.Recipient.OfficeID == office));
			return Json(list.OrderByDescending(m => m.SentUtc).SelectMany(m => Records(m, sent)));
		}

		/// <summary>
		/// One message by messageId (type empty; the recipient opening it marks it viewed), or the
		/// sent or received messages filtered by dates (yyyy-MM-dd), size in bytes with its
		/// criteria, downloaded status and subject.
		/// </summary>
		private Answer SearchMessages(Req r)
		{
			var s = Auth(r);
			var type = r.Q("type");
			if (type == "")
			{
				var m = FindMessage(r, s, r.Q("messageId"), 406);
				if (IsRecipient(s, m) && !m.Viewed)
				{
					m.Viewed = true;
					Save();
				}
				return Json(Records(m, IsSender(s, m)));
			}
			if (type != "sent" && type != "received")
				throw new Fail(406, "Invalid value specified for parameter: type.");
			var sent = type == "sent";
			var pairs = sent ? Pairs(s, r.Q("senderProviderId"), r.Q("senderOfficeId")) : Pairs(s, r.Q("recipientProviderId"), r.Q("recipientOfficeId"));
			DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
			double size = 0;
			if ((r.Q("fromDate") != "" && !DateTime.TryParseExact(r.Q("fromDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from))
				|| (r.Q("toDate") != "" && !DateTime.TryParseExact(r.Q("toDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
				|| (r.Q("size") != "" && !double.TryParse(r.Q("size"), NumberStyles.Float, CultureInfo.CurrentCulture, out size) && !double.TryParse(r.Q("size"), NumberStyles.Float, CultureInfo.InvariantCulture, out size))
				|| !new[] { "", "equals", "more than", "less than" }.Contains(r.Q("sizeCriteria")) || !new[] { "", "downloaded", "not downloaded" }.Contains(r.Q("status")))
				throw new Fail(406, "Invalid value specified for parameter.");
			if (r.Q("sizeCriteria") != "" && r.Q("size") == "")
				throw new Fail(400, "Required field(s) missing: size.");
			var list = _state.Messages.Where(m => pairs.Contains(sent ? m.Sender.Pair : m.Recipient.Pair)
				&& m.SentUtc.ToLocalTime().Date >= from.Date && m.SentUtc.ToLocalTime().Date <= to.Date && Like(m.Subject, r.Q("subject"))
				&& (r.Q("status") == "" || m.Downloaded == (r.Q("status") == "downloaded")));
			var total = new Func<Message, double>(m => m.Files.Sum(f => f.Size));
			switch (r.Q("sizeCriteria"))
			{
				case "equals": list = list.Where(m => total(m) == size); break;
				case "more than": list = list.Where(m => total(m) > size); break;
				case "less than": list = list.Where(m => total(m) < size); break;
			}
			return Json(list.OrderByDescending(m => m.SentUtc).SelectMany(m => Records(m, sent)));
		}

		private Answer ArchiveMessage(Req r)
		{
			var s = Auth(r);
			var ids = new List<string>();
			for (var i = 0; r.Query["messageId[" + i + "]"] != null; i++)
				ids.Add(r.Q("messageId[" + i + "]"));
			if (ids.Count == 0)
				throw new Fail(400, "MessageId was not provided.");
			foreach (var m in ids.Select(id => FindMessage(r, s, id, 404)).ToList())
			{
				if (IsSender(s, m))
					m.ArchivedBySender = true;
				if (IsRecipient(s, m))
					m.ArchivedByRecipient = true;
				Log(s, IsSender(s, m) ? m.Sender.Pair : m.Recipient.Pair, "ArchiveMessage", m.Id, r);
			}
			Save();
			return Ok();
		}

		private Answer DeleteMessage(Req r)
		{
			var m = FindMessage(r, Auth(r), r.Q("messageId"), 404);
			_state.Messages.Remove(m);
			var dir = Path.Combine(_folder, "messages", m.Id.ToString());
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			Save();
			return Ok();
		}
		#endregion

		#region Downloads
		/// <summary>A download by the recipient marks the message viewed and downloaded; an expired message is gone (405).</summary>
		private Message ForDownload(Req r, Session s, string action)
		{
			var m = FindMessage(r, s, r.Q("messageId"), 404);
			if (m.ExpiryUtc < DateTime.UtcNow)
				throw new Fail(405, "Message has expired and files are no longer available.");
			if (IsRecipient(s, m))
				m.Viewed = m.Downloaded = true;
			Log(s, IsRecipient(s, m) ? m.Recipient.Pair : m.Sender.Pair, action, m.Id, r);
			Save();
			return m;
		}

		private byte[] Content(Message m, StoredFile f) => File.ReadAllBytes(Path.Combine(_folder, "messages", m.Id.ToString(), f.Reference));

		private Answer DownloadFile(Req r)
		{
			var s = Auth(r);
			var m = FindMessage(r, s, r.Q("messageId"), 404);
			var file = m.Files.FirstOrDefault(f => f.Reference == r.Q("fileReference"));
			if (file == null)
				throw new Fail(406, "Invalid value specified for required parameter: fileReference.");
			ForDownload(r, s, "DownloadFile");
			return new Answer { ContentType = "application/octet-stream", Body = Content(m, file), FileName = file.Name };
		}

		/// <summary>The whole message, or the files named by fileDetails[i][key] (reference) and [value] (name), as one zip file.</summary>
		private Answer DownloadMessage(Req r, bool chosenFiles)
		{
			var s = Auth(r);
			var m = FindMessage(r, s, r.Q("messageId"), 404);
			var files = m.Files;
			if (chosenFiles)
			{
				files = new List<StoredFile>();
				for (var i = 0; r.Query["fileDetails[" + i + "][key]"] != null; i++)
				{
					var file = m.Files.FirstOrDefault(f => f.Reference == r.Q("fileDetails[" + i + "][key]") && f.Name == r.Query["fileDetails[" + i + "][value]"]);
					files.Add(file ?? throw new Fail(406, "One or more invalid file details for messageId used."));
				}
				if (files.Count == 0)
					throw new Fail(400, "Required parameter missing.");
			}
			ForDownload(r, s, "DownloadMessage");
			using (var ms = new MemoryStream())
			{
				using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (var f in files)
					{
						using (var entry = zip.CreateEntry(f.Name).Open())
						{
							var bytes = Content(m, f);
							entry.Write(bytes, 0, bytes.Length);
						}
					}
				}
				return new Answer { ContentType = "application/zip", Body = ms.ToArray(), FileName = m.Id + ".zip" };
			}
		}

		/// <summary>A read receipt of the message as a text file; reading it is marked on the message.</summary>
		private Answer GetMessageReport(Req r)
		{
			var m = FindMessage(r, Auth(r), r.Q("messageId"), 404);
			m.ReportRead = true;
			Save();
			var report = new StringBuilder()
				.AppendLine("Secure Send message report")
				.AppendLine("Message: " + m.Id)
				.AppendLine("Subject: " + m.Subject)
				.AppendLine("From: " + m.Sender.Name + " " + m.Sender.Pair)
				.AppendLine("To: " + m.Recipient.Name + " " + (m.Recipient.UIN != null ? m.Recipient.Pair : m.Recipient.Email))
				.AppendLine("Sent: " + m.SentUtc.ToString("u"))
				.AppendLine("Files: " + string.Join(", ", m.Files.Select(f => f.Name + " (" + f.Size + " bytes)")))
				.AppendLine("Viewed: " + (m.Viewed ? "yes" : "no"))
				.AppendLine("Downloaded: " + (m.Downloaded ? "yes" : "no"));
			return new Answer { ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(report.ToString()), FileName = "MessageReport-" + m.Id + ".txt" };
		}
		#endregion

		#region Activity log
		private void Log(Session s, string pair, string action, Guid? messageId, Req r)
		{
			var entry = Entry(pair);
			_state.Activity.Add(JObject.FromObject(new
			{
				Name = s.Name, OnBehalfOf = entry?.Name, ActivityLogID = Guid.NewGuid().ToString(), ProviderId = entry?.UIN, OfficeId = entry?.OfficeID,
				Action = action, IpAddress = r.Ip, Time = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture),
				StatusEn = "Success", StatusFr = "Réussi", RequestResponse = "200", ConversationId = messageId?.ToString()
			}));
		}

		private static DateTime? ParseDate(string text)
		{
			foreach (var culture in new[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture, new CultureInfo("en-US"), new CultureInfo("fr-CA") })
			{
				if (DateTime.TryParse(text, culture, DateTimeStyles.None, out var date))
					return date;
			}
			return null;
		}

		/// <summary>
		/// The entries of the pair in providerValues[0] (400 when none is given), by name and day
		/// range; or the entry of an activityLogId among the session's pairs.
		/// </summary>
		private Answer GetActivityLog(Req r)
		{
			var s = Auth(r);
			if (r.Q("activityLogId") != "")
				return Json(_state.Activity.Where(a => (string)a["ActivityLogID"] == r.Q("activityLogId") && s.Pairs.Contains(a["ProviderId"] + "-" + a["OfficeId"])));
			if (r.Q("providerValues[0][key]") == "" || r.Q("providerValues[0][value]") == "")
				throw new Fail(400, "No values specified for providerValues parameter.");
			var pair = Pairs(s, r.Q("providerValues[0][key]"), r.Q("providerValues[0][value]")).First();
			var from = r.Q("startDate") == "" ? DateTime.MinValue : ParseDate(r.Q("startDate")) ?? throw new Fail(406, "Invalid value specified for parameter: startDate.");
			var to = r.Q("endDate") == "" ? DateTime.MaxValue : ParseDate(r.Q("endDate")) ?? throw new Fail(406, "Invalid value specified for parameter: endDate.");
			return Json(_state.Activity.Where(a =>
			{
				var time = DateTime.ParseExact((string)a["Time"], "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
				return a["ProviderId"] + "-" + a["OfficeId"] == pair && Like((string)a["Name"], r.Q("name")) && time.Date >= from.Date && time.Date <= to.Date;
			}));
		}
		#endregion

		#region Reply links and push notifications
		/// <summary>The pair's active reply link, or a new one (the old one expired) when asked or when none is active.</summary>
		private string ReplyLinkOf(string pair, bool generateNew)
		{
			var active = _state.ReplyLinks.FirstOrDefault(l => l.Pair == pair && !l.Expired);
			if (active != null && !generateNew)
				return active.Link;
			if (active != null)
				active.Expired = true;
			var link = new ReplyLink { Pair = pair, Link = BaseUrl + "reply/" + Guid.NewGuid().ToString("N") };
			_state.ReplyLinks.Add(link);
			Save();
			return link.Link;
		}

		private Answer GetNonMemberReplyLink(Req r)
		{
			var s = Auth(r);
			if (r.Q("providerId") == "" || r.Q("officeId") == "")
				throw new Fail(400, "Bad Request.");
			var pair = Pairs(s, r.Q("providerId"), r.Q("officeId")).First();
			bool.TryParse(r.Q("generateNewLink"), out var generateNew);
			return Json(new { ReplyLink = ReplyLinkOf(pair, generateNew) });
		}

		private Answer ExpireNonMemberReplyLink(Req r)
		{
			var s = Auth(r);
			if (r.Q("providerId") == "" || r.Q("officeId") == "")
				throw new Fail(400, "Bad Request.");
			var pair = Pairs(s, r.Q("providerId"), r.Q("officeId")).First();
			var active = _state.ReplyLinks.Where(l => l.Pair == pair && !l.Expired).ToList();
			if (active.Count == 0)
				throw new Fail(404, "No active reply link.");
			active.ForEach(l => l.Expired = true);
			Save();
			return Ok();
		}

		/// <summary>Registers (or renews) a registration token for the session's pairs.</summary>
		private Answer RegisterPushNotifications(Req r)
		{
			var s = Auth(r);
			if (!new[] { "FCM", "APN", "ICD" }.Contains(r.Q("platform")) || r.Q("registrationToken") == "" || r.Q("language") == "")
				throw new Fail(400, "Bad Request");
			var registration = _state.Registrations.FirstOrDefault(g => g.RegistrationToken == r.Q("registrationToken"));
			if (registration == null)
				_state.Registrations.Add(registration = new Registration { RegistrationToken = r.Q("registrationToken") });
			registration.Platform = r.Q("platform");
			registration.Language = r.Q("language");
			registration.Pairs = s.Pairs.ToList();
			Save();
			return Ok();
		}

		/// <summary>The notifications waiting for a registration, each given once.</summary>
		private Answer GetNotifications(Req r)
		{
			var s = Auth(r);
			if (r.Q("registrationToken") == "")
				throw new Fail(400, "Required parameters are missing or invalid.");
			var registration = _state.Registrations.FirstOrDefault(g => g.RegistrationToken == r.Q("registrationToken"));
			if (registration == null)
				throw new Fail(404, "RegistrationToken provided not found");
			if (!registration.Pairs.Any(s.Pairs.Contains))
				throw new Fail(401, "RegistrationToken does not match the token used.");
			var pending = registration.Pending.ToList();
			registration.Pending.Clear();
			Save();
			return Json(pending);
		}
		#endregion
	}
}
