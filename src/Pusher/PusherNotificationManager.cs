/*
 * Sends one Pusher event per call. Each call builds a fresh encrypted client from the injected
 * configuration and stores it in the pusher field.
 */
using PusherServer;

namespace LRNotificationService.Pusher
{
    public class PusherNotificationManager
    {
        private PusherConfigurations Config;

        private IPusher pusher;
        public PusherNotificationManager(PusherConfigurations config)
        {
            Config = config;

        }
        /// <summary>
        /// For channelId "abc" and tranId 42, this triggers "3ds-event" on channel "public-abc"
        /// with the payload {"message":42}.
        /// </summary>
        public async Task Init(string channelId, long tranId)
        {
            PusherOptions options = new PusherOptions
            {
                Cluster = Config.Cluster,
                Encrypted = true
            };

            pusher = new PusherServer.Pusher(Config.AppId,
                                      Config.AppKey,
                                     Config.AppSecret,
                                      options);



                // The trigger is awaited, so a rejected trigger reaches the caller as an
                // exception.
                await pusher.TriggerAsync(
                                            "public-" + channelId,
                                            "3ds-event",
                                          new
                                          {
                                              message = tranId,

                                          }).ConfigureAwait(false);


        }
    }
}
