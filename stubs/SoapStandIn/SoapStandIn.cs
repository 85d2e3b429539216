// SOAP stand-in, not the real services: one HTTP server on 127.0.0.1 for the CEMS upload service, the
// POMS upload service (its http and https paths) and the licence activation service.
// Each upload call (Callinsert2db) is recorded with its service, stack code, time and values, to the
// output and to a file, and answered with { "OK", stack code, time, number of values }.
// Every activation call (Callactivate) is refused with a SOAP fault.
//   mono SoapStandIn.exe [PORT] [RECORD FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SoapStandIn
{
    public class SoapStandIn
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener listener = new HttpListener();
        private readonly string recordFile;
        public readonly List<string> Calls = new List<string>();

        public SoapStandIn(int port, string recordFile)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.recordFile = recordFile;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            SoapStandIn services = new SoapStandIn(port, args.Length > 1 ? args[1] : "soap-calls.log");
            services.Start();
            Console.WriteLine("SOAP stand-in on http://127.0.0.1:" + port + "/; Enter stops it");
            Console.ReadLine();
            services.Stop();
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try { while (true) Serve(listener.GetContext()); }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            XElement call;
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
                call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
            string[] values = call.Elements().Select(e => e.Value).ToArray();
            string service = context.Request.Url.AbsolutePath + " " + context.Request.Headers["SOAPAction"];

            string body;
            if (call.Name.LocalName == "Callinsert2db")
            {
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} upload {1} stack={2} time={3} values={4}",
                    DateTime.Now, service, values[0], values[1], string.Join(",", values.Skip(2)));
                Console.WriteLine(line);
                lock (Calls)
                {
                    Calls.Add(line);
                    File.AppendAllText(recordFile, line + Environment.NewLine);
                }
                string[] answer = { "OK", values[0], values[1], (values.Length - 2).ToString() };
                body = "<Callinsert2dbResponse><return xsi:type=\"soapenc:Array\" soapenc:arrayType=\"xsd:string[" + answer.Length + "]\">"
                    + string.Concat(answer.Select(a => "<item xsi:type=\"xsd:string\">" + System.Security.SecurityElement.Escape(a) + "</item>"))
                    + "</return></Callinsert2dbResponse>";
            }
            else
            {
                Console.WriteLine("refused {0} {1}", call.Name.LocalName, service);
                context.Response.StatusCode = 500;
                body = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Activation refused</faultstring></soap:Fault>";
            }

            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\""
                + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
                + "<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" + body + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
