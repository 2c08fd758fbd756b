/*
 * Configures and runs the web host. It registers controllers and Swagger, starts the default
 * Firebase app from configuration, and registers the notification service and the Pusher manager.
 */
using FirebaseAdmin;
using Google.Apis.Auth.OAuth2;
using LRNotificationService.Firebase;
using LRNotificationService.Services;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LRNotificationService.Pusher;

internal class Program
{
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        builder.Services.AddControllers();

        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen();
        // Serializing the bound section rebuilds a service-account JSON document, because the
        // property names serialize unchanged.
        var authKey = JsonConvert.SerializeObject(builder.Configuration.GetSection("FireBaseConfigurations")
            .Get<FireBaseConfigurations>())
           ;
        // This app is created once, before Build, and NotificationService reaches it through
        // FirebaseMessaging.DefaultInstance.
        FirebaseApp.Create(new AppOptions()
        {
            Credential = GoogleCredential.FromJson(authKey)
        });
        builder.Services.AddScoped<INotificationService, NotificationService>();
        var pusherConfigs = builder.Configuration.GetSection("PusherConfiguration").Get<PusherConfigurations>();
        builder.Services.AddSingleton(pusherConfigs);
        // One manager and one configuration object are shared by all requests.
        builder.Services.AddSingleton<PusherNotificationManager>();
        var app = builder.Build();



        // Configure the HTTP request pipeline.
        if (app.Environment.IsDevelopment())
        {
            app.UseSwagger();
            app.UseSwaggerUI();
        }

        app.UseAuthorization();
        app.MapControllers();
        app.Run();


    }
}
