// Stand-in for the image host that imgurUploader posts to (a server that can't be had here): listens
// on 127.0.0.1, stores each uploaded image under a new id, answers with JSON holding the link to it,
// and serves the image back at that link.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class ImageHost
{
    readonly HttpListener listener = new HttpListener();
    readonly ConcurrentDictionary<string, byte[]> images = new ConcurrentDictionary<string, byte[]>();
    public string UploadUrl { get; }

    public ImageHost()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = "http://127.0.0.1:" + port + "/";
        UploadUrl = root + "upload";
        listener.Prefixes.Add(root);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            string path = request.Url.AbsolutePath.Trim('/');
            byte[] body;
            // Takes any POST without looking at headers; Imgur's API requires a Client-ID
            // authorization header.
            if (request.HttpMethod == "POST" && path == "upload")
            {
                var data = new MemoryStream();
                request.InputStream.CopyTo(data);
                string id = Guid.NewGuid().ToString("N").Substring(0, 7);
                images[id] = data.ToArray();
                body = System.Text.Encoding.UTF8.GetBytes("{\"data\":{\"id\":\"" + id + "\",\"link\":\"http://127.0.0.1:" + request.Url.Port + "/" + id + ".png\"},\"success\":true,\"status\":200}");
                response.ContentType = "application/json";
            }
            else if (request.HttpMethod == "GET" && images.TryGetValue(Path.GetFileNameWithoutExtension(path), out byte[] image))
            {
                body = image;
                response.ContentType = "image/png";
            }
            else
            {
                response.StatusCode = 404;
                body = new byte[0];
            }
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }

}
