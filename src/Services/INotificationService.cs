/*
 * Contract for Firebase sends: one fixed message, or one message per device token.
 */
using FirebaseAdmin.Messaging;
using LRNotificationService.Pusher;

namespace LRNotificationService.Services;
public interface INotificationService
{
    Task<string> SendMessage();
    Task<List<string>> SendBulkMessage(NotificationDataRequest request);
}
