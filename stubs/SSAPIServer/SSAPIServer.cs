// Stands in for the game's server: answers GetConfig from a JSON file of config values and appends
// each WriteLog body to a file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class SSAPIServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string configPath;
    private readonly string logPath;

    /// <summary>Listens on the URL (ending in '/') until disposed.</summary>
    public SSAPIServer(string url, string configPath, string logPath)
    {
        Url = url;
        this.configPath = configPath;
        this.logPath = logPath;
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public string Url { get; private set; }

    public static string FreeLoopbackUrl()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    public void Dispose()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string answer;
            try
            {
                answer = Answer(context.Request.Url.Segments[context.Request.Url.Segments.Length - 1], new StreamReader(context.Request.InputStream).ReadToEnd());
            }
            catch (Exception e)
            {
                answer = "{\"success\": false, \"error\": " + System.Text.Json.JsonSerializer.Serialize(e.Message) + ", \"data\": null}";
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private string Answer(string method, string body)
    {
        switch (method)
        {
            case "GetConfig":
                return "{\"success\": true, \"error\": null, \"data\": " + File.ReadAllText(configPath) + "}";
            case "WriteLog":
                lock (listener)
                {
                    File.AppendAllText(logPath, body + Environment.NewLine);
                }
                return "{\"success\": true, \"error\": null, \"data\": null}";
            default:
                throw new InvalidOperationException("No method " + method);
        }
    }
}
