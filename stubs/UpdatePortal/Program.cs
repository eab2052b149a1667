// Stand-in for the maker's update web service: answers the SOAP 1.1 operations that part 010's client
// (RENMENO.EvbeZa.Update.Portal.UpdateWebServiceWCF) calls, on http://127.0.0.1:PORT/ (any path).
// Packages: FOLDER/<susyId>/<version>/<one file>; notifications are appended to FOLDER/notify.log;
// product groups come from the optional FOLDER/groups.txt ("guid=name" lines).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace EvbeZa.Stubs.UpdatePortal
{
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: UpdatePortal.exe PORT PACKAGE-FOLDER");
                Environment.Exit(2);
            }
            using (var server = new PortalServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Update portal on " + server.Url + " serving " + Path.GetFullPath(args[1]));
                server.Run();
            }
        }
    }

    public class PortalServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Ns = "http://tempuri.org/";
        readonly HttpListener _listener = new HttpListener();
        readonly string _root;

        public PortalServer(int port, string root)
        {
            _root = Path.GetFullPath(root);
            Url = "http://127.0.0.1:" + port + "/UpdateWebService";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
        }

        public string Url { get; private set; }

        public string NotifyLog { get { return Path.Combine(_root, "notify.log"); } }

        /// <summary>Serves on a background thread until disposed.</summary>
        public PortalServer Start()
        {
            new Thread(Run) { IsBackground = true }.Start();
            return this;
        }

        public void Run()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                Handle(context);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Handle(HttpListenerContext context)
        {
            XElement answer;
            try
            {
                XElement op = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                answer = Answer(op.Name.LocalName, op);
                context.Response.StatusCode = 200;
            }
            catch (Exception ex)
            {
                answer = new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", ex.Message));
                context.Response.StatusCode = 500;
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", answer));
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        XElement Answer(string op, XElement request)
        {
            Func<string, string> arg = name => (string)request.Element(Ns + name);
            switch (op)
            {
                case "Notify":
                    var fields = new[] { DateTime.Now.ToString("s"), arg("susyId"), arg("version"), arg("deviceId") }
                        .Concat(request.Elements(Ns + "info").Elements().Select(e => e.Value));
                    File.AppendAllText(NotifyLog, string.Join("\t", fields) + Environment.NewLine);
                    return new XElement(Ns + "NotifyResponse");
                case "GetProductGroups":
                    string groups = Path.Combine(_root, "groups.txt");
                    return Result(op, (File.Exists(groups) ? File.ReadAllLines(groups) : new string[0]).Where(l => l.Contains('='))
                        .Select(l => new XElement(Ns + "ProductGroupInfo", new XElement(Ns + "oid", l.Split('=')[0].Trim()), new XElement(Ns + "name", l.Substring(l.IndexOf('=') + 1)))));
                case "GetAvailableUpdate":
                    Version installed = new Version(arg("version"));
                    string product = ProductFolder(arg("susyId"));
                    Version next = (Directory.Exists(product) ? Directory.GetDirectories(product) : new string[0])
                        .Select(d => { Version v; return Version.TryParse(Path.GetFileName(d), out v) ? v : null; })
                        .Where(v => v != null && v > installed).OrderBy(v => v).FirstOrDefault();
                    if (next == null)
                        return Result(op, new XElement(Ns + "ResultType", "NoUpdate"));
                    var file = new FileInfo(PackageFile(arg("susyId"), next.ToString()));
                    return Result(op, new XElement(Ns + "ResultType", "Success"), new XElement(Ns + "Update",
                        new XElement(Ns + "Version", next), new XElement(Ns + "Filename", file.Name), new XElement(Ns + "Filesize", file.Length)));
                case "GetUpdate":
                    using (FileStream stream = File.OpenRead(PackageFile(arg("susyId"), arg("version"))))
                    {
                        long offset = long.Parse(arg("offset") ?? "0");
                        var data = new byte[Math.Max(0, Math.Min(long.Parse(arg("count") ?? stream.Length.ToString()), stream.Length - offset))];
                        stream.Position = offset;
                        for (int read = 0, n; read < data.Length; read += n)
                            if ((n = stream.Read(data, read, data.Length - read)) == 0) break;
                        return Result(op, new XElement(Ns + "Data", Convert.ToBase64String(data)));
                    }
                default:
                    throw new NotSupportedException("Unknown operation: " + op);
            }
        }

        static XElement Result(string op, params object[] content)
        {
            return new XElement(Ns + (op + "Response"), new XElement(Ns + (op + "Result"), content));
        }

        string ProductFolder(string susyId)
        {
            if (string.IsNullOrEmpty(susyId) || !susyId.All(char.IsDigit))
                throw new ArgumentException("Invalid susy id: " + susyId);
            return Path.Combine(_root, susyId);
        }

        string PackageFile(string susyId, string version)
        {
            string folder = Path.Combine(ProductFolder(susyId), new Version(version).ToString());
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
            if (file == null)
                throw new FileNotFoundException("No package for " + susyId + " " + version);
            return file;
        }
    }
}
