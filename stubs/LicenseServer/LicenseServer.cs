// Stand-in for the licence and sign-in web service (the URLs of src/InstPrepareSupport/WebServices.cs) and the
// address service: a small HTTP server on 127.0.0.1 that ALWAYS REFUSES. It answers the availability check (GET ?wsdl)
// and every POSTed request (Type=...) with an error in the form WebServiceFunctions passes on
// (<ResponseBody>Error_...:text</ResponseBody>), the text being one that Utils.ToErrCode maps to an ErrCode.
// It makes no user, key, sale or licence. Its own RSA public key (for the program's PackerKeyFile setting) is
// written to the key file given as second argument.
// Usage: mono LicenseServer.exe [port=8731] [key file=licenseserver.key]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>The refusal text for each request type.</summary>
        private static readonly Dictionary<string, string> Refusals = new Dictionary<string, string>
        {
            { "IsUserExists", "no such user" },
            { "ResolveUserLogin", "no such user" },
            { "RegisterDemoUser", "user exists" },
            { "GetSaleForUser", "no such product" },
            { "AddDemoSale", "demo expired" },
            { "GetProxifierLicenseKey", "no such product" },
            { "AddHardware", "can not activate this hardware" },
            { "GetHardwareId", "no such hardware for this sale" },
            { "SetHardwareActivateStatus", "can not activate this hardware" },
            { "RemoveHardware", "can not delete hardware" },
            { "DownloadPrisaRexAndProfile", "no such hardware for this sale" }
        };

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string keyFile = args.Length > 1 ? args[1] : "licenseserver.key";
            using (var rsa = new RSACryptoServiceProvider(2048))
                File.WriteAllText(keyFile, rsa.ToXmlString(false));

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("Licence server stand-in (refuses everything) on http://127.0.0.1:{0}/, key in {1}", port, keyFile);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string answer = "<definitions name=\"LicenseService\"/>";
            if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
                string type = HttpUtility.ParseQueryString(body)["Type"] ?? "";
                string refusal;
                if (!Refusals.TryGetValue(type, out refusal))
                    refusal = "no such product";
                Console.WriteLine("{0} {1}: refused ({2})", context.Request.Url.AbsolutePath, type, refusal);
                answer = "<ResponseBody>Error_" + type + ":" + refusal + "</ResponseBody>";
            }
            byte[] data = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/xml";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
