/*
 * Wraps a numeric status code and a payload object for JSON responses.
 */
using System.Net;

namespace LRNotificationService;
public class BaseResponse
{

    public int StatusCode { get; set; }
    public object? Data { get; set; }

    public void GenerateResponse(object data, HttpStatusCode status)
    {
        StatusCode = (int)status;
        Data = data;
    }
}
