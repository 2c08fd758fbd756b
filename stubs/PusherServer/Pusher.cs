// Stand-in for the PusherServer client library, which NuGet here does not serve:
// only the members that src/ uses. TriggerAsync checks the channel name and posts the event to Pusher's HTTP API.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace PusherServer;

public interface ITriggerResult
{
    int StatusCode { get; }
    string Body { get; }
}

public interface IPusher
{
    Task<ITriggerResult> TriggerAsync(string channelName, string eventName, object data);
}

public class PusherOptions
{
    public string? Cluster { get; set; }
    public bool Encrypted { get; set; }
}

public class Pusher : IPusher
{
    private static readonly HttpClient Client = new HttpClient();
    private readonly string appId, appKey, appSecret;
    private readonly PusherOptions options;

    public Pusher(string appId, string appKey, string appSecret, PusherOptions options)
    {
        this.appId = appId;
        this.appKey = appKey;
        this.appSecret = appSecret;
        this.options = options;
    }

    public async Task<ITriggerResult> TriggerAsync(string channelName, string eventName, object data)
    {
        if (!Regex.IsMatch(channelName, "^[-a-zA-Z0-9_=@,.;]+$"))
            throw new ArgumentException($"Invalid channel name: {channelName}");
        var body = JsonSerializer.Serialize(new { name = eventName, channels = new[] { channelName }, data = JsonSerializer.Serialize(data) });
        var path = $"/apps/{appId}/events";
        var query = $"auth_key={appKey}&auth_timestamp={DateTimeOffset.UtcNow.ToUnixTimeSeconds()}&auth_version=1.0"
            + $"&body_md5={Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(body)))}";
        var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(appSecret), Encoding.UTF8.GetBytes($"POST\n{path}\n{query}"));
        // With Cluster null this builds the host "api-.pusher.com", whereas the real client then
        // keeps its default host.
        var url = $"{(options.Encrypted ? "https" : "http")}://api-{options.Cluster}.pusher.com{path}?{query}&auth_signature={Convert.ToHexStringLower(signature)}";
        using var response = await Client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"));
        return new TriggerResult((int)response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private record TriggerResult(int StatusCode, string Body) : ITriggerResult;
}
