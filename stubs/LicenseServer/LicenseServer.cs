// Stand-in for the licence and sign-in web service (the URLs of src/SupportLib/WebServices.cs) and the
// address/IP service (the third URL there). It is NOT that service: a small HTTP server on 127.0.0.1 that ALWAYS
// REFUSES. It answers the availability check (any GET, with or without ?wsdl) with 200, so that the program sees the
// server as reachable, and every POSTed request (Type=...) with a refusal in the form WebServiceFunctions and
// UserAreaFunctions parse, whose error text is one that Utils.ToErrCode maps to a known ErrCode (texts of
// src/NumberedStrings.cs). It makes no user, key, sale or licence, and no answer lets a sign-in or licence check pass.
//
// Packing: at start it makes its own RSA key pair with the program's RsaUniPacker.GenKeysPair and writes the public
// half to the key file, which the program's PackerKeyFile setting names; the program then packs its request tokens
// for that key. The stand-in unpacks them (and logs whether that worked) and packs the two answers that the program
// unpacks instead of passing on: the sales list (a refusing envelope) and the Proxifier key (empty).
//
// Usage: mono LicenseServer.exe [port=8731] [key file=licenseserver.key]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using InstUniPacker;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>The refusal text for each request type (each is a text that Utils.ToErrCode knows).</summary>
        private static readonly Dictionary<string, string> Refusals = new Dictionary<string, string>
        {
            { "IsUserExists", "no such user" },                             // 24216 -> NoSuchUser
            { "ResolveUserLogin", "no such user" },                         // 24216 -> NoSuchUser
            { "RegisterDemoUser", "user exists" },                          // 24446 -> UserAlreadyExists
            { "GetSaleForUser", "no such product" },                        // 24276 -> NoSuchProduct (in a packed envelope)
            { "AddDemoSale", "demo expired" },                              // 24418 -> DemoExpired
            { "GetProxifierLicenseKey", "no such product" },                // answered with an empty key (see Answer)
            { "AddHardware", "can not activate this hardware" },            // 24628 -> CannotActivateThisHardware
            { "GetHardwareId", "no such hardware for this sale" },          // 24472 -> NoSuchHardwareForThisSale
            { "SetHardwareActivateStatus", "can not activate this hardware" }, // 24628 -> CannotActivateThisHardware
            { "RemoveHardware", "can not delete hardware" },                // 24368 -> CanNotDeleteHardware
            { "DownloadPrisaRexAndProfile", "no such hardware for this sale" } // 24472 -> NoSuchHardwareForThisSale
        };

        /// <summary>Request types of unknown name are refused as a sign-in without such a user.</summary>
        private const string DefaultRefusal = "no such user";

        /// <summary>The form field in which WebServices.cs sends the token it packed with RsaUniPacker.</summary>
        private static readonly Dictionary<string, string> PackedFields = new Dictionary<string, string>
        {
            { "ResolveUserLogin", "AuthSeed" },
            { "GetSaleForUser", "AskFreeTrial" },
            { "AddDemoSale", "ProductTypeId" },
            { "GetProxifierLicenseKey", "RequestToken" },
            { "AddHardware", "RequestToken" },
            { "GetHardwareId", "RequestToken" },
            { "SetHardwareActivateStatus", "RequestToken" },
            { "RemoveHardware", "RequestToken" },
            { "DownloadPrisaRexAndProfile", "RequestToken" }
        };

        private static string privateKey;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string keyFile = Path.GetFullPath(args.Length > 1 ? args[1] : "licenseserver.key");

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();

            // A fresh pair each start, made as the program makes its own; only the public half leaves the process.
            string[] pair = new RsaUniPacker((string)null).GenKeysPair().Split(new[] { "<->" }, StringSplitOptions.None);
            privateKey = pair[0];
            File.WriteAllText(keyFile, pair[1]);
            // The first line tells a caller that the server listens and the key file is written.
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
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string answer = "<definitions name=\"LicenseService\"/>";
            if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                string type = form["Type"] ?? "";
                string refusal;
                if (!Refusals.TryGetValue(type, out refusal))
                    refusal = DefaultRefusal;

                string field, note = "no packed token";
                RsaUniPacker packer = null;
                if (PackedFields.TryGetValue(type, out field))
                    packer = Unpack(form[field], out note);

                string responseBody;
                if (type == "GetSaleForUser" && packer != null)
                {
                    // UserAreaFunctions.GetSalesForUser reads MethodResponseEnvelope/Result/@type, drops "WSErrC_"
                    // and passes the rest to Utils.ToErrCode; the envelope lists no sale.
                    responseBody = Pack(packer, "<MethodResponseEnvelope><Result type=\"WSErrC_" + refusal + "\" /></MethodResponseEnvelope>");
                    Console.WriteLine("{0} {1} ({2}): refused, packed envelope WSErrC_{3}", context.Request.Url.AbsolutePath, type, note, refusal);
                }
                else if (type == "GetProxifierLicenseKey" && packer != null)
                {
                    // The caller takes any non-empty text as the key (an "Error_..." text too): only an empty key refuses.
                    responseBody = Pack(packer, "");
                    Console.WriteLine("{0} {1} ({2}): refused, packed empty key", context.Request.Url.AbsolutePath, type, note);
                }
                else
                {
                    // WebServiceFunctions passes "Error_..." on unpacked; the callers split it at ':' and map the text.
                    responseBody = "Error_" + type + ":" + refusal;
                    Console.WriteLine("{0} {1} ({2}): refused, {3}", context.Request.Url.AbsolutePath, type, note, responseBody);
                }
                answer = "<ResponseBody>" + SecurityElement.Escape(responseBody) + "</ResponseBody>";
            }
            byte[] data = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = 200;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Unpacks a token that the program packed for this server's key. Returns the packer that now knows the
        /// program's public key (it travels in the token's head), ready to pack an answer for it; null if the token
        /// is missing or no packed data.
        /// </summary>
        private static RsaUniPacker Unpack(string token, out string note)
        {
            if (string.IsNullOrEmpty(token))
            {
                note = "token missing";
                return null;
            }
            byte[] data;
            try
            {
                data = Convert.FromBase64String(token);
            }
            catch (FormatException)
            {
                note = "token not base64";
                return null;
            }
            var packer = new RsaUniPacker(privateKey);
            RsaUniPackerResult result = packer.DecryptData(data);
            if (result.IsErrorDecryption)
            {
                // The program packed for another key (its PackerKeyFile is not this server's key file).
                note = "token not packed for this server's key: " + (result.DecytionException != null ? result.DecytionException.Message : "?");
                return data.Length >= 512 ? packer : null;
            }
            // The program's key is new at each start, so this server cannot tell who signed the token.
            note = "token unpacked";
            return packer;
        }

        private static string Pack(RsaUniPacker packer, string text)
        {
            return Convert.ToBase64String(packer.EncryptData(text));
        }
    }
}
