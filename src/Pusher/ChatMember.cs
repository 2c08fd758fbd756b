/*
 * Declares a named member and a message that extends it with text.
 */
using PusherServer;

namespace LRNotificationService.Pusher;

public class ChatMember
{
    public string? Name { get; set; }
}
public class ChatMessage : ChatMember
{
    public string? Message { get; set; }
}
