// Stand-in for the internet's connectivity-check address the game asks (http://clients3.google.com/generate_204):
// a small HTTP proxy on this machine's loopback, through which that address answers as it does (204, no
// content; any other address 404). The host points the process's default web proxy at it. Stop() leaves
// every request unanswered, as on a device without internet.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class ConnectivityCheck
{
    static TcpListener listener;

    /// <summary>Starts answering (if not yet) and gives the proxy address to use.</summary>
    public static Uri Start()
    {
        if (listener == null)
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start(listener);
        }
        return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
    }

    public static void Stop()
    {
        listener?.Stop();
        listener = null;
    }

    static void Serve(object state)
    {
        var server = (TcpListener)state;
        try
        {
            while (true)
                using (TcpClient client = server.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                try
                {
                    var reader = new StreamReader(stream);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    bool check = request.Length > 1 && Uri.TryCreate(request[1], UriKind.Absolute, out Uri uri)
                        && uri.Host == "clients3.google.com" && uri.AbsolutePath == "/generate_204";
                    var writer = new StreamWriter(stream);
                    writer.Write((check ? "HTTP/1.1 204 No Content" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    writer.Flush();
                }
                catch (IOException) { } // the asker hung up
        }
        catch (SocketException) { } // stopped
        catch (ObjectDisposedException) { }
    }
}
