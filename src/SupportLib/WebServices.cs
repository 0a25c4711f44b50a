/*
 * Picks a reachable licensing server and then sends account, sale and hardware requests to it as
 * form-encoded POSTs. The constructor builds the list of server URLs. Init must run first: it
 * pings each server, orders the candidates by the requested localization, probes them over HTTP to
 * set AvailableUrl, and creates the RsaUniPacker used to encrypt tokens and check signed replies.
 * Every request method follows the same path: build the body, post it through SimpleReq, read the
 * ResponseBody element, and, for most of them, decrypt it and require a valid signature. Failures
 * come back as strings, usually "FALSE", rather than as exceptions.
 */
namespace SupportLib
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Text;

	using System.Web;
	using System.Xml;

	using System.IO;

	using InstInterface;
	using System.Runtime.CompilerServices;

	using InstUniPacker;

	public class WebServiceFunctions
	{
		#region Vars
		/// <summary>
		/// Created only at the end of a successful Init. Every method that calls EncryptData or
		/// DecryptData needs it, so if Init has not succeeded, the null reference is caught by that
		/// method and it returns "FALSE".
		/// </summary>
		private RsaUniPacker _decrыptor;

		public string NameOfUsing;
		/// <summary>
		/// Read by TraceRequest on every call. While it is false, the request and response traces
		/// are skipped and only the error logging stays.
		/// </summary>
		public bool NeedTraceRequests;

		/// <summary>
		/// Order matters: ComputeServersPings reads indices 0 and 1 directly, so the list must keep
		/// at least two entries.
		/// </summary>
		private readonly List<string> _serversUrls;

		public LocalizationType Localization { get; private set; }
		/// <summary>
		/// Base address for all requests; each request method appends "?wsdl" to it. It is public
		/// and settable, so a caller can bypass the choice Init makes.
		/// </summary>
		public string AvailableUrl { get; set; }

		/// <summary>
		/// Static, so it is shared by all instances, and each Init resets it. An empty value means
		/// no server answered the ping.
		/// </summary>
		public static string FastPingServer { get; private set; }

		/// <summary>
		/// Rebuilt on each ComputeServersPings. Values are round-trip times in milliseconds, with
		/// long.MaxValue meaning no usable reply.
		/// </summary>
		public Dictionary<string, long> ServersPings { get; private set; }

		public bool Initialized { get; private set; }
		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebServiceFunctions()
		{
			_serversUrls = new List<string> { "http://license-main.example/api/json.php", "http://license-backup.example/api/json.php", "http://2ip.ru/api/json.php" };
			string serviceUrl = InstHost.AppSettings.Instance.LicenseServiceUrl;
			// When a service URL is configured, each default entry is rewritten to live under it:
			// for a base of "B/" and an entry with host H and path "/api/json.php", TrimEnd leaves
			// "B", and the result is "B/H/api/json.php". Later comparisons against the literal
			// default URLs then no longer match these rewritten entries.
			if (!string.IsNullOrEmpty(serviceUrl))
				_serversUrls = _serversUrls.ConvertAll(url => serviceUrl.TrimEnd('/') + "/" + new Uri(url).Host + new Uri(url).AbsolutePath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(string localization)
		{
			try
			{
				// Cleared first because GetUrlByPing reads this static value. If
				// ComputeServersPings fails partway, the stale value from an earlier Init is not
				// used.
				FastPingServer = string.Empty;
				// A null argument makes ToLower throw. Like the unknown-localization exception
				// below, it ends in the catch block with Initialized set to false.
				Localization = StrToLocalization(localization);

				if (Localization == LocalizationType.None)
				{
					throw new Exception("Неизвестная локализация!");
				}

				// Must run before GetUrlByPing, because it is what fills FastPingServer.
				ComputeServersPings();

				Queue<string> arrayOfUrls = QueueOfUrlsByLocalization(Localization, _serversUrls);

				AvailableUrl = GetUrlByPing(arrayOfUrls);

				// Если ни один из serversUrls не успел отозваться за 20 секунд (это вряд ли)
				if (string.IsNullOrEmpty(AvailableUrl))
				{
					// Reached only when every HTTP probe failed; the first default URL is then
					// used without any check.
					AvailableUrl = "http://license-main.example/api/json.php";
					Logger.WriteE("WebService initializing error: Доступный url не найден! Используется сервер по умолчанию");
				}

				// Only the text before the first "<->" of the string GenKeysPair returns is kept
				// and passed as the first argument of the instance used for requests.
				string cert = new RsaUniPacker((string) null).GenKeysPair().Split(new[] { "<->" }, StringSplitOptions.None)[0];

				string packerKeyFile = InstHost.AppSettings.Instance.PackerKeyFile;
				// Uses the contents of the configured key file when one is set, otherwise the
				// built-in literal. A missing file makes ReadAllText throw, which leaves
				// Initialized false.
				_decrыptor = new RsaUniPacker(cert, new List<string> { string.IsNullOrEmpty(packerKeyFile) ? "YOUR_PACKER_KEY" : File.ReadAllText(packerKeyFile) });
				Initialized = true;
			}
			catch (Exception e)
			{
				Logger.WriteE($"WebService initializing error: {e.Message}{e.StackTrace}");
				Initialized = false;
			}
		}

		private long PingServer(string url)
		{
			long ts;

			try
			{
				var uri = new Uri(url);
				// Sends ICMP to the host part only, so a host that drops ping counts as
				// unreachable here even if its HTTP service works.
				PingReply reply = new Ping().Send(uri.Host);

				if (reply == null)
				{
					return long.MaxValue;
				}

				if (reply.Status != IPStatus.Success)
				{
					return long.MaxValue;
				}

				// RoundtripTime is in milliseconds.
				ts = reply.RoundtripTime;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Error ping {url}: {e.Message}{e.StackTrace}");
				ts = long.MaxValue;
			}

			return ts;
		}

		private void ComputeServersPings()
		{
			try
			{
				Logger.Write("ComputeServersPings");

				ServersPings = new Dictionary<string, long>();

				foreach (string host in _serversUrls)
				{
					long ts = PingServer(host);

					Logger.Write(string.Format("{0} => {1} ms", host, ts));

					// Add throws on a duplicate URL. The exception is caught below, leaving
					// ServersPings partly filled and FastPingServer empty.
					ServersPings.Add(host, ts);
				}

				// Example: pings of 40, 25 and MaxValue for entries 0, 1 and 2. Entry 0 answered,
				// so entry 1 is dropped, and the scan below picks entry 0 at 40 even though entry
				// 1 was faster.
				if (ServersPings[_serversUrls[0]] != long.MaxValue)
				{
					// Если пингуется первый url - второй больше не используем (в нашей логике).
					ServersPings.Remove(_serversUrls[1]);
				}
				else
				{
					Logger.Write(string.Format("Сервер {0} не отвечает на пинг", _serversUrls[0]));
				}

				// Starting at MaxValue means only a real reply can win. On a tie the earlier entry
				// in dictionary order is kept.
				var minKeyValuePair = new KeyValuePair<string, long>("", long.MaxValue);
				foreach (var keyValuePair in ServersPings)
				{
					if (keyValuePair.Value < minKeyValuePair.Value)
					{
						minKeyValuePair = keyValuePair;
					}
				}

				// If every value is still MaxValue, FastPingServer stays empty and GetUrlByPing
				// goes straight to the queue.
				if (minKeyValuePair.Value != long.MaxValue)
				{
					FastPingServer = minKeyValuePair.Key;
					Logger.Write(string.Format("Самый быстрый на пинг - {0}", FastPingServer));
				}
				else
				{
					Logger.Write("Не удалось обнаружить url");
				}

				Logger.Write("END_ComputeServersPings");
			}
			catch (Exception e)
			{
				Logger.WriteE($"ComputeServersPings error: {e.Message}{e.StackTrace}");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static LocalizationType StrToLocalization(string str)
		{
			// Matching ignores case, so "RU" and "Ru" both give Ru. Anything else gives None,
			// which Init rejects before this result is used further.
			switch (str.ToLower())
			{
				case @"ru":
					return LocalizationType.Ru;

				case @"en":
					return LocalizationType.En;

				case @"cn":
					return LocalizationType.Cn;

				default:
					return LocalizationType.None;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Queue<string> QueueOfUrlsByLocalization(LocalizationType locale, List<string> servers)
		{
			var arrayOfUrlByLocalization = new Queue<string>();

			// The localization's own server goes first. None adds nothing here, but Init never
			// passes None.
			switch (locale)
			{
				case LocalizationType.Ru:
					arrayOfUrlByLocalization.Enqueue(@"http://license-main.example/api/json.php");
					break;

				case LocalizationType.En:
					arrayOfUrlByLocalization.Enqueue(@"http://license-backup.example/api/json.php");
					break;

				case LocalizationType.Cn:
					arrayOfUrlByLocalization.Enqueue(@"http://2ip.ru/api/json.php");
					break;
			}

			// Then the remaining servers in list order, skipping the third default URL and
			// anything already queued. With the default list, Ru gives [first, second], En gives
			// [second, first] and Cn gives [third, first, second].
			foreach (string url in servers)
			{
				if (!url.Equals(@"http://2ip.ru/api/json.php"))
				{
					if (!arrayOfUrlByLocalization.Contains(url))
					{
						arrayOfUrlByLocalization.Enqueue(url);
					}
				}
			}

			return arrayOfUrlByLocalization;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetUrlByPing(Queue<string> arrayOfUrlByLocalization)
		{
			if (!string.IsNullOrEmpty(FastPingServer))
			{
				try
				{
					// Only the third default URL gets "?wsdl" added for this probe.
					var webRequest = (HttpWebRequest) WebRequest.Create(FastPingServer == "http://2ip.ru/api/json.php" ? $"{FastPingServer}?wsdl" : FastPingServer);
					webRequest.KeepAlive = false;
					webRequest.Timeout = 20000;
					// GetResponse throws a WebException for error status codes, so those reach the
					// catch. The StatusCode check below catches other responses that are not 200.
					var webResponse = (HttpWebResponse) webRequest.GetResponse();
					webResponse.Close();
					if (webResponse.StatusCode != HttpStatusCode.OK)
					{
						HttpStatusCode code = webResponse.StatusCode;
						throw new Exception(code.ToString());
					}

					return FastPingServer;
				}
				catch (Exception e)
				{
					Logger.Write($"Сервер {FastPingServer} не отвечает: {e.ToString()}", Logger.MessageStatus.Warning);
				}
			}

			// Each candidate can take up to 20 seconds, so a full failed pass takes roughly 20
			// seconds per queued URL.
			while (arrayOfUrlByLocalization.Count > 0)
			{
				string startUri = arrayOfUrlByLocalization.Dequeue();

				// Skips the server already tried above, so it is not probed twice.
				if (startUri != FastPingServer)
				{
					try
					{
						var webRequest = (HttpWebRequest) WebRequest.Create(startUri == "http://2ip.ru/api/json.php" ? $"{startUri}?wsdl" : startUri);
						webRequest.KeepAlive = false;
						webRequest.Timeout = 20000;
						var webResponse = (HttpWebResponse) webRequest.GetResponse();
						webResponse.Close();
						if (webResponse.StatusCode != HttpStatusCode.OK)
						{
							HttpStatusCode code = webResponse.StatusCode;
							throw new Exception(code.ToString());
						}

						return startUri;
					}
					catch (Exception e)
					{
						Logger.Write($"Сервер {startUri} не отвечает: {e.ToString()}", Logger.MessageStatus.Warning);
					}
				}
			}

			// Init treats the empty result as "nothing reachable" and falls back to its default
			// URL.
			return string.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string SimpleReq(string webServiceUrl, string body, out bool fail)
		{
			fail = false;

			var request = (HttpWebRequest)WebRequest.Create(webServiceUrl);
			// ASCII is enough because every value in the body is URL-encoded by the callers.
			byte[] bytes = Encoding.ASCII.GetBytes(body);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			// ContentLength has to be set before GetRequestStream is opened.
			request.ContentLength = bytes.Length;
			request.Timeout = 90 * 1000;

			// Send the data.
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(bytes, 0, bytes.Length);
			}

			try
			{
				// Errors from writing the request stream happen outside this try, so they
				// propagate to the calling method's catch, not to the fail path.
				using (var httpResponse = (HttpWebResponse) request.GetResponse())
				{
					TraceRequest($"{httpResponse.StatusCode}");

					var answ = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
					return answ;
				}
			}
			catch (WebException ex)
			{
				fail = true;
				// On an HTTP error status, the server's error body is returned with fail set to
				// true, and callers pass that text straight back to their own caller.
				return new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string IsUserExists(string login, string password)
		{
			try
			{
				TraceRequest("IsUserExists");
				TraceRequest($"Login: {login}");

				bool fail;

				string body = $"Type=IsUserExists&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}";

				// fail is set by SimpleReq. When it is true, the raw error text is returned as the
				// method result, in the same channel as a successful value.
				string strResponse = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {strResponse}");
					return strResponse;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				// The resolver is turned off before LoadXml so the parse does not fetch external
				// resources. doc["ResponseBody"] finds only a top-level element with that exact
				// name.
				doc.LoadXml(strResponse);
				var element = (XmlElement)doc["ResponseBody"];

				if (element == null)
				{
					// Well-formed XML without a ResponseBody element gives "FALSE". Malformed XML
					// throws and also ends in "FALSE" through the catch.
					return @"FALSE";
				}

				TraceRequest($"Response: {element.InnerText}");

				// The text is returned as received. Unlike the sale and hardware calls, it is
				// neither decrypted nor signature-checked.
				return element.InnerText;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка при soap запросе:\n{e.Message}\n{e.StackTrace}");
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return @"FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ResolveUserLogin(string login)
		{
			try
			{
				TraceRequest("ResolveUserLogin");
				TraceRequest($"Login: {login}");

				// Example: a TickCount of 123456 and a WorkingSet of 52428800 give
				// "12345652428800". The string is encrypted with _decrыptor, Base64-encoded and
				// then URL-encoded.
				string authSeed = $"{Environment.TickCount}{Environment.WorkingSet}";

				bool fail;

				string body = "Type=ResolveUserLogin&" +
				          $"Login={HttpUtility.UrlEncode(login)}&" +
				          $"AuthSeed={HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData(authSeed)))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				TraceRequest($"Response: {node.InnerText}");

				return node.InnerText;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка при авторизации:\n{e.Message}\n{e.StackTrace}");
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return @"FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string RegisterDemoUser(string login, string locale, string hash)
		{
			try
			{
				TraceRequest("RegisterDemoUser");
				TraceRequest($"Login: {login} locale: {locale} hash: {hash}");
				bool fail;

				// This request does not use _decrыptor, so it can still work after a failed Init
				// as long as AvailableUrl is set.
				string body = $"Type=RegisterDemoUser&Login={HttpUtility.UrlEncode(login)}&Locale={HttpUtility.UrlEncode(locale)}&Hash={HttpUtility.UrlEncode(hash)}";
				string strResponse = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {strResponse}");
					return strResponse;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(strResponse);
				var element = (XmlElement)doc["ResponseBody"];

				if (element == null)
				{
					return "FALSE";
				}

				TraceRequest($"Response: {element.InnerText}");

				return element.InnerText;
			}
			catch (Exception e)
			{
				Logger.WriteE($"RegisterDemoUserError: {e.Message}{e.StackTrace}");
				// A specific server-contact error message is turned into a "FALSE;"-prefixed
				// string with an explanation. Any other exception gives plain "FALSE".
				if (!string.IsNullOrEmpty(e.Message) && e.Message.Contains("Ошибка связи с сервером"))
				{
					return "FALSE;Ошибка связи с сервером\nВероятно, пробная версия уже была получена ранее";
				}
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return "FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSaleForUser(string login, string password, string productTypeID, string locale, string version, string supportLibVersion)
		{
			try
			{
				TraceRequest("GetSaleForUser");
				TraceRequest($"Login: {login} productTypeID: {productTypeID} locale: {locale} version: {version} supportLibVersion: {supportLibVersion}");
				bool fail;

				// AskFreeTrial carries the encrypted empty string rather than a caller value. The
				// password travels only inside the form body and is never traced.
				string body = $@"Type=GetSaleForUser&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&ProductTypeId={HttpUtility.UrlEncode(productTypeID)}&Locale={
					HttpUtility.UrlEncode(locale)}&Version={HttpUtility.UrlEncode(version)}&SupportLibVersion={HttpUtility.UrlEncode(supportLibVersion)}&AskFreeTrial={
					HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData("")))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				// Responses starting with "Error_" are plain text. They are logged and returned
				// before any Base64 decoding is tried.
				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				// FromBase64String throws on text that is not Base64, and like the signature check
				// below, that ends in the catch with "FALSE".
				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				// The result is accepted only when decryption succeeded and the payload is signed.
				// Otherwise the exception sends the method to "FALSE".
				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка в GetSaleForUser:\n{e.Message}\n{e.StackTrace}");
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return "FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string AddHardware(string login, string password, string saleId, string base64HardwareIdFile, string computerName)
		{
			try
			{
				TraceRequest("AddHardware");
				// Only the length of the hardware file is traced. A null base64HardwareIdFile
				// throws here and is caught, giving "FALSE".
				TraceRequest($"Login: {login}, saleId: {saleId}, computerName: {computerName}, base64HardwareIdFile.Length: {base64HardwareIdFile.Length}");

				bool fail;

				string body = $@"Type=AddHardware&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&SaleId={HttpUtility.UrlEncode(saleId)}&HardwareIDFile={
					HttpUtility.UrlEncode(base64HardwareIdFile)}&ComputerName={HttpUtility.UrlEncode(computerName)}&RequestToken={HttpUtility.UrlEncode(
					Convert.ToBase64String(_decrыptor.EncryptData("")))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"AddHardwareError: {e.Message}{e.StackTrace}");
				// Here and in the other hardware calls the catch returns directly. The other
				// methods fall through to the final return, with the same "FALSE" result.
				return "FALSE";
			}
			finally
			{
				TraceRequest("RequestEnd");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHardwareId(string login, string password, string saleId, string base64HardwareIdFile, string authSeed)
		{
			try
			{
				TraceRequest("GetHardwareId");
				TraceRequest($"Login: {login}, saleId: {saleId}, base64HardwareIdFile.Length: {base64HardwareIdFile.Length}");

				bool fail;

				// authSeed is not sent; as in the other hardware calls, RequestToken is the
				// encrypted empty string.
				string body = $@"Type=GetHardwareId&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&SaleId={HttpUtility.UrlEncode(saleId)}&HardwareIDFile={
					HttpUtility.UrlEncode(base64HardwareIdFile)}&RequestToken={HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData("")))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка GetHardwareId:\n{e.Message}{e.StackTrace}");
				return "FALSE";
			}
			finally
			{
				TraceRequest("RequestEnd");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string RemoveHardware(string login, string password, string saleId, string hardwareId)
		{
			try
			{
				TraceRequest("RemoveHardware");
				TraceRequest($"Login: {login}, saleId: {saleId}, hardwareID: {hardwareId}");

				bool fail;

				string body = $@"Type=RemoveHardware&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&SaleId={HttpUtility.UrlEncode(saleId)}&HardwareID={
					HttpUtility.UrlEncode(hardwareId)}&RequestToken={HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData("")))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				XmlElement node = doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"RemoveHardwareError: {e.Message}{e.StackTrace}");
				return "FALSE";
			}
			finally
			{
				TraceRequest("RequestEnd");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string SetHardwareActivateStatus(string login, string password, string saleId, string hardwareId, bool status)
		{
			try
			{
				TraceRequest("SetHardwareActivateStatus");
				TraceRequest($"Login: {login}, saleId: {saleId}, hardwareID: {hardwareId}, status: {status}");

				bool fail;

				// bool.ToString() sends "True" or "False".
				string body = $@"Type=SetHardwareActivateStatus&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&SaleId={HttpUtility.UrlEncode(saleId)}&HardwareId={
					HttpUtility.UrlEncode(hardwareId)}&Status={HttpUtility.UrlEncode(status.ToString())}&RequestToken={HttpUtility.UrlEncode(
					Convert.ToBase64String(_decrыptor.EncryptData("")))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"SetHardwareActivateStatusError: {e.Message}{e.StackTrace}");
				return "FALSE";
			}
			finally
			{
				TraceRequest("RequestEnd");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string DownloadLiscenseFiles(string login, string password, string saleid, string productVersion, string hardwareId)
		{
			try
			{
				TraceRequest("DownloadProfileAndLicense");
				TraceRequest($"Login: {login}, saleId: {saleid}, hardwareID: {hardwareId} productVersion: {productVersion}");

				bool fail;

				// The token is encrypted from the fixed prefix joined with productVersion, so the
				// version reaches the server only in encrypted form. The trace label and the Type
				// value differ from the method name.
				string body = $@"Type=DownloadPrisaRexAndProfile&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&SaleId={HttpUtility.UrlEncode(saleid)}&HardwareId={
					HttpUtility.UrlEncode(hardwareId)}&RequestToken={HttpUtility.UrlEncode(
					Convert.ToBase64String((_decrыptor.EncryptData("YOUR_TOKEN_PREFIX" + productVersion))))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);

				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				// Only the payload length is traced, not the decrypted content.
				TraceRequest($"Response: {decr.DecriptionResult.Length}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка DownloadLicense:\n{e.Message}\n{e.StackTrace}");
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return "FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string AddDemoSale(string login, string password, string locale, string productTypeId)
		{
			try
			{
				TraceRequest("AddDemoSale");
				TraceRequest($"Login: {login}, locale: {locale}, productTypeId: {productTypeId}");

				bool fail;

				// productTypeId is sent only in encrypted form, not as plain text.
				string body = $@"Type=AddDemoSale&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&Locale={HttpUtility.UrlEncode(locale)}&ProductTypeId={
					HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData(productTypeId)))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				XmlElement node = doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"Ошибка AddDemoSale:\n{e.Message}\n{e.StackTrace}");
			}
			finally
			{
				TraceRequest("RequestEnd");
			}

			return "FALSE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetProxifierLicenseKey(string login, string password, SaleDescription sale)
		{
			try
			{
				TraceRequest("GetProxifierLicenseKey");
				// A null sale throws here, before any request is sent, and ends as "FALSE".
				// sale.Id is sent only inside the encrypted RequestToken.
				TraceRequest($"Login: {login}, saleId: {sale.Id}");

				bool fail;

				string body = $@"Type=GetProxifierLicenseKey&Login={HttpUtility.UrlEncode(login)}&Password={HttpUtility.UrlEncode(password)}&RequestToken={
					HttpUtility.UrlEncode(Convert.ToBase64String(_decrыptor.EncryptData(sale.Id)))}";

				string responseString = SimpleReq($"{AvailableUrl}?wsdl", body, out fail);

				if (fail == true)
				{
					TraceRequest($"Request failed: {responseString}");
					return responseString;
				}

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(responseString);
				var node = (XmlElement)doc["ResponseBody"];

				if (node == null)
				{
					return "FALSE";
				}

				if (StartsWithErrorCode(node.InnerText, "Error_"))
				{
					TraceRequest($"Response: {node.InnerText}");
					return node.InnerText;
				}

				RsaUniPackerResult decr = _decrыptor.DecryptData(Convert.FromBase64String(node.InnerText));

				if (decr.IsErrorDecryption || !decr.IsSigned)
				{
					throw new Exception("Невалидная подпись в ответе сервера! Перехват?");
				}

				TraceRequest($"Response: {decr.DecriptionResult}");

				return decr.DecriptionResult;
			}
			catch (Exception e)
			{
				Logger.WriteE($"GetProxifierLicenseKeyError: {e.Message}{e.StackTrace}");
				return "FALSE";
			}
			finally
			{
				TraceRequest("RequestEnd");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReportBug(string login, string pass, string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool StartsWithErrorCode(string response, string e)
		{
			// The prefix tested is always the literal "Error_". The second argument only labels
			// the log entry.
			if (response.StartsWith("Error_"))
			{
				Logger.WriteE($"Произошла ошибка {e}:\n{response}");
				return true;
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TraceRequest(string mess)
		{
			// Checked on every call, so tracing can be switched on or off between requests without
			// Init.
			if (!NeedTraceRequests)
			{
				return;
			}

			InstInterface.Logger.Write($"TraceRequest: {mess}");
		}

		#endregion
	}
}
