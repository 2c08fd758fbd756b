using System.Net;
using System.Net.Http.Json;
using LRNotificationService.Services;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LRNotificationService.Tests;

// Runs the service as Program builds it, against the stand-in of stubs/run, and reads the stand-in's log.
public class NotificationTests
{
    private static readonly WebApplicationFactory<Program> Factory = new();
    private readonly HttpClient client = Factory.CreateClient();
    /// <summary>
    /// NextInt64's upper bound is exclusive, so id is at most long.MaxValue - 2 and the id + 1 used
    /// below cannot overflow.
    /// </summary>
    private readonly long id = Random.Shared.NextInt64(1, long.MaxValue - 1);

    // The log once it holds the text, or after five seconds.
    private static async Task<string> LogAfter(string text)
    {
        var path = Environment.GetEnvironmentVariable("STAND_IN_LOG")!;
        // Polls up to 50 times at 100 ms each, about five seconds, and then returns the log
        // whether or not the text appeared, leaving the assertion to fail.
        for (var i = 0; i < 50 && !(File.Exists(path) && File.ReadAllText(path).Contains(text)); i++)
            await Task.Delay(100);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public async Task TestSendsEventOnPublicTest()
    {
        var line = "public-test 3ds-event {\"message\":100}";
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("api/Notification/test")).StatusCode);
        Assert.Contains(line, await LogAfter(line));
    }

    [Fact]
    public async Task ThreeDsNotificationSendsEventOnItsChannel()
    {
        var response = await client.PostAsJsonAsync("api/Notification/3ds-notification", new { ChannelID = "c" + id, TranID = id });
        Assert.Equal("{\"statusCode\":200,\"data\":{\"message\":\"Success\"}}", await response.Content.ReadAsStringAsync());
        var line = $"public-c{id} 3ds-event {{\"message\":{id}}}";
        Assert.Contains(line, await LogAfter(line));

        response = await client.PostAsJsonAsync("api/Notification/3ds-notification", new { TranID = id + 1 });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // "never" is not expected in the log, so this waits the full five seconds before checking
        // that the rejected request produced no trigger.
        Assert.DoesNotContain($"{{\"message\":{id + 1}}}", await LogAfter("never"));

        // The space makes the Pusher client's channel-name check throw, and the expected body
        // carries that exception's message with status 500.
        response = await client.PostAsJsonAsync("api/Notification/3ds-notification", new { ChannelID = "c d", TranID = id });
        Assert.Equal("{\"statusCode\":500,\"data\":\"Invalid channel name: public-c d\"}", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task SendMessageNotifiesEachToken()
    {
        var response = await client.PostAsJsonAsync("api/Notification/sendMessage", new { title = "Hi", body = "There", deviceTokens = new[] { "a" + id, "b" + id } });
        var names = await response.Content.ReadFromJsonAsync<List<string>>();
        Assert.Equal(2, names!.Count);
        var log = await LogAfter("");
        Assert.Contains($"fcm a{id} Hi There {names[0]}", log);
        Assert.Contains($"fcm b{id} Hi There {names[1]}", log);

        response = await client.PostAsJsonAsync("api/Notification/sendMessage", new { body = "There", deviceTokens = new[] { "c" + id } });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.DoesNotContain("c" + id, await LogAfter(""));
    }

    [Fact]
    public async Task ServiceSendsSampleNotification()
    {
        using var scope = Factory.Services.CreateScope();
        var name = await scope.ServiceProvider.GetRequiredService<INotificationService>().SendMessage();
        // The trailing newline makes the returned name match whole, so that a name ending in
        // messages/1 is not found inside one ending in messages/12.
        Assert.Contains($"fcm YOUR_FCM_REGISTRATION_TOKEN Test Notification 111 This is a test notification 111 {name}\n", await LogAfter(""));
    }

    [Fact]
    public async Task SwaggerListsTheRoutes()
    {
        var document = await client.GetStringAsync("swagger/v1/swagger.json");
        Assert.Contains("/api/Notification/test", document);
        Assert.Contains("/api/Notification/3ds-notification", document);
        Assert.Contains("/api/Notification/sendMessage", document);
    }
}
