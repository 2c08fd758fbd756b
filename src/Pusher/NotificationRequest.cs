/*
 * Body of the 3ds-notification route: the channel suffix and the transaction ID.
 */
using System.ComponentModel.DataAnnotations;

namespace LRNotificationService.Pusher
{
    public class NotificationRequest
    {
        [Required]
        public string ChannelID { get; set; }
        [Required]
        public long TranID { get; set; }
    }
}
