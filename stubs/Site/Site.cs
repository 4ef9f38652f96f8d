// Stand-in for the gallery web site: serves the files under www on 127.0.0.1 for any host name, so that the
// standard proxy setting (http_proxy=http://127.0.0.1:8080) points the app's fixed addresses at it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Site
{
    public static void Main(string[] args)
    {
        var port = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("Serving " + Path.Combine(AppContext.BaseDirectory, "www") + " on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Listens on the port (a free one for 0) and returns it.</summary>
    public static int Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
                _ = Serve(await listener.AcceptTcpClientAsync());
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static async Task Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream);
            // "GET /path HTTP/1.1", or through a proxy "GET http://host/path HTTP/1.1"; the headers are read past.
            var target = (await reader.ReadLineAsync())?.Split(' ')[1];
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
            {
            }
            var file = Path.Combine(AppContext.BaseDirectory, "www", new Uri(new Uri("http://site"), target).AbsolutePath.TrimStart('/'));
            var found = target != null && File.Exists(file);
            var body = found ? File.ReadAllBytes(file) : Array.Empty<byte>();
            await stream.WriteAsync(Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
            await stream.WriteAsync(body);
        }
    }
}
