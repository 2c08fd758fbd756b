/*
 * Sends Firebase Cloud Messaging notifications through the default Firebase app created at
 * startup. Each returned message ID is written to the console.
 */
using FirebaseAdmin.Messaging;
using LRNotificationService.Pusher;

namespace LRNotificationService.Services;
public class NotificationService : INotificationService
{
    /// <summary>
    /// Sends a fixed title and body to the single token set below and returns Firebase's message
    /// ID.
    /// </summary>
    public async Task<string> SendMessage()
    {
        // This registration token comes from the client FCM SDKs.
        var registrationToken = "YOUR_FCM_REGISTRATION_TOKEN";

        // Create the message object
        var message = new Message
        {
            Notification = new Notification()
            {
                Title = "Test Notification 111",
                Body = "This is a test notification 111",
            },
            Token = registrationToken
        };

        // Send the message.
        var response = await FirebaseMessaging.DefaultInstance.SendAsync(message);

        // Response is a message ID string.
        Console.WriteLine("Successfully sent message: " + response);
        return response;
    }
    public async Task<List<string>> SendBulkMessage(NotificationDataRequest request)
    {
        List<string> responses= new List<string>();
        // One Message is built once and reused. Only Token changes per device, so every recipient
        // gets the same title and body.
        var message = new Message
        {
            Notification = new Notification()
            {
                Title = request.title,
                Body = request.body,
            }
        };
        // Sends run one after another. An empty list returns an empty list, and the first failed
        // send throws, which abandons the remaining tokens.
        foreach (var deviceToken in request.deviceTokens)
        {
            message.Token = deviceToken;
            var response = await FirebaseMessaging.DefaultInstance.SendAsync(message);
            responses.Add(response);
            Console.WriteLine("Successfully sent message to " + deviceToken + ": " + response);
        }
        return responses;
    }
}
