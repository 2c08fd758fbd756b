// Stand-in for the servers that the service reaches and these machines cannot: Google's token endpoint,
// Firebase Cloud Messaging and Pusher's HTTP API. It serves them over HTTPS on 127.0.0.1, behind its own
// HTTP CONNECT proxy, and appends each delivery as a line to the file that STAND_IN_LOG names.
// Usage: StandIn CERTIFICATE.pem KEY.pem; stubs/run starts it.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var log = Environment.GetEnvironmentVariable("STAND_IN_LOG")!;
var appKey = Environment.GetEnvironmentVariable("PusherConfiguration__AppKey");
var appSecret = Environment.GetEnvironmentVariable("PusherConfiguration__AppSecret")!;
var certificate = X509Certificate2.CreateFromPemFile(args[0], args[1]);
var builder = WebApplication.CreateBuilder();
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0, listen => listen.UseHttps(certificate)));
var app = builder.Build();
var messages = 0;

void Record(string line)
{
    lock (log) File.AppendAllText(log, line + "\n");
}

app.MapPost("/token", () => new { access_token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), token_type = "Bearer", expires_in = 3600 });

app.MapPost("/v1/projects/{project}/messages:send", async (string project, HttpRequest request) =>
{
    var message = (await JsonNode.ParseAsync(request.Body))!["message"]!;
    var name = $"projects/{project}/messages/{Interlocked.Increment(ref messages)}";
    Record($"fcm {message["token"]} {message["notification"]?["title"]} {message["notification"]?["body"]} {name}");
    return new { name };
});

app.MapPost("/apps/{appId}/events", async (string appId, HttpRequest request) =>
{
    var query = string.Join("&", request.Query.Where(p => p.Key != "auth_signature").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => $"{p.Key}={p.Value}"));
    var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(appSecret), Encoding.UTF8.GetBytes($"POST\n{request.Path}\n{query}"));
    if (request.Query["auth_key"] != appKey || request.Query["auth_signature"] != Convert.ToHexStringLower(signature))
        return Results.Unauthorized();
    var trigger = (await JsonNode.ParseAsync(request.Body))!;
    Record($"pusher {appId} {trigger["channels"]![0]} {trigger["name"]} {trigger["data"]}");
    return Results.Ok(new { });
});

await app.StartAsync();
var httpsPort = new Uri(app.Urls.First()).Port;
var proxy = new TcpListener(IPAddress.Loopback, 0);
proxy.Start();
_ = Task.Run(async () =>
{
    while (true)
        _ = Tunnel(await proxy.AcceptTcpClientAsync());
});
Console.WriteLine($"proxy http://127.0.0.1:{((IPEndPoint)proxy.LocalEndpoint).Port}");
await app.WaitForShutdownAsync();

// Answers a CONNECT to one of the three hosts on port 443 by tunnelling it to the HTTPS listener.
async Task Tunnel(TcpClient client)
{
    using var _ = client;
    var stream = client.GetStream();
    var reader = new StreamReader(stream);
    var target = (await reader.ReadLineAsync())?.Split(' ')[1];
    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
    if (target is null || !Regex.IsMatch(target, @"^(oauth2\.googleapis\.com|fcm\.googleapis\.com|api-[\w-]+\.pusher\.com):443$"))
    {
        await stream.WriteAsync("HTTP/1.1 403 Forbidden\r\n\r\n"u8.ToArray());
        return;
    }
    using var server = new TcpClient();
    await server.ConnectAsync(IPAddress.Loopback, httpsPort);
    await stream.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray());
    await Task.WhenAny(stream.CopyToAsync(server.GetStream()), server.GetStream().CopyToAsync(stream));
}
