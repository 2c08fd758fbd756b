/*
 * Pusher credentials and cluster, bound from the PusherConfiguration settings section.
 */
namespace LRNotificationService.Pusher;

public class PusherConfigurations
{
    public string? AppId { get; set; }

    public string? AppKey { get; set; }

    public string? AppSecret { get; set; }

    public string? Cluster { get; set; }
}
