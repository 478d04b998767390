// Stand-in of the app's backend: on 127.0.0.1 it answers GET /XamarinC.aspx with {"path": ...}, the path that
// a routes file (JSON, packageName to path) lists for the request's packageName, or "" for one it does not list.
// Run: dotnet run --project stubs/backend -- PORT ROUTES_FILE
using System.Net;
using System.Text.Json;

public static class Backend
{
    // Each request's query goes to log.
    public static HttpListener Start(int port, string routesFile, Action<string> log)
    {
        var routes = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(routesFile));
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                log(context.Request.Url.Query);
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/XamarinC.aspx")
                    JsonSerializer.Serialize(context.Response.OutputStream, new { path = routes.GetValueOrDefault(context.Request.QueryString["packageName"] ?? "", "") });
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
        return listener;
    }

    static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1], Console.WriteLine);
        Console.WriteLine($"Backend on http://127.0.0.1:{args[0]}");
        Thread.Sleep(Timeout.Infinite);
    }
}
