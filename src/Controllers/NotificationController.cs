/*
 * Exposes HTTP endpoints that push a "3ds" transaction event over Pusher and send one title and
 * body to many device tokens through Firebase Cloud Messaging. The 3ds route wraps its result in
 * BaseResponse and turns any exception into a 500 body holding the exception message. The bulk
 * route returns the list of message IDs as is.
 */
using FirebaseAdmin.Messaging;
using LRNotificationService.Pusher;
using LRNotificationService.Services;
using Microsoft.AspNetCore.Mvc;

namespace LRNotificationService.Controllers;


[Route("api/[controller]")]
[ApiController]
public class NotificationController : ControllerBase
{
    private readonly PusherNotificationManager pusherNotificationManager;
    private INotificationService _notificationService;
    public NotificationController(PusherNotificationManager pusherNotificationManager, INotificationService notificationService)
    {
        this.pusherNotificationManager = pusherNotificationManager;
        _notificationService = notificationService;
    }

    /// <summary>
    /// Triggers an event on channel "public-test" with transaction ID 100.
    /// </summary>
    [HttpGet("test")]
    public async Task<IActionResult> Test()
    {

        await pusherNotificationManager.Init("test", 100);
        return Ok();
    }
    [HttpPost("3ds-notification")]
    public async Task<IActionResult> CardPaymentNotification(NotificationRequest request)
    {
        try
        {

            // A failure while building the client or triggering the event falls into the catch
            // below, so the caller gets a 500 body rather than an unhandled exception.
            await pusherNotificationManager.Init(request.ChannelID, request.TranID);
            var response = new BaseResponse()
            {
                StatusCode = 200,
                Data = new
                {
                    message = "Success",

                }
            };
            return new JsonResult(response)
            {
                StatusCode = response.StatusCode
            };
        }
        catch (Exception ex)
        {
            var errorResponse = new BaseResponse
            {
                StatusCode = 500,
                Data = ex.Message
            };
            return new JsonResult(errorResponse)
            {
                StatusCode = errorResponse.StatusCode
            };
        }



    }
    [HttpPost("sendMessage")]
    public async Task<IActionResult> SendBulkMessage(NotificationDataRequest request)
    {
        // There is no try/catch here, so a failed send propagates to the framework instead of
        // returning partial results.
        var responses = await _notificationService.SendBulkMessage(request);
        return Ok(responses);
    }

}
