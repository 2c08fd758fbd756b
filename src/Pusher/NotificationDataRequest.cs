/*
 * Body of the sendMessage route. [ApiController] rejects missing required fields with a 400.
 */
using System.ComponentModel.DataAnnotations;

namespace LRNotificationService.Pusher;
public class NotificationDataRequest
{
    [Required]
    public string title { get; set; }
    [Required]
    public string body { get; set; }
    [Required]
    public List<string> deviceTokens { get; set; }
}
