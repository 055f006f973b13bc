// Partner API stand-in: an HttpListener on this machine that takes the posts PriceService sends to its partners
// (Alvora, PelraVan, the Tellebex display board, GoldTrading), keeps what each path received for its caller and
// answers 200 with the body it received. The partners' own services cannot be reached from here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Stubs
{
    public class PartnerRequest
    {
        public string Path { get; set; }
        public string ApiKey { get; set; }
        public string Body { get; set; }
    }

    public sealed class PartnerApiStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly List<PartnerRequest> Requests = new List<PartnerRequest>();

        public PartnerApiStandIn(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        private void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return;
            }
            listener.BeginGetContext(Answer, null);
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            lock (Requests)
            {
                Requests.Add(new PartnerRequest { Path = context.Request.Url.AbsolutePath, ApiKey = context.Request.Headers["Api-Key"], Body = body });
            }
            var answer = Encoding.UTF8.GetBytes(body);
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
