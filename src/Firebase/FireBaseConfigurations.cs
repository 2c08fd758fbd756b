/*
 * Binds the FireBaseConfigurations settings section. The snake_case property names match
 * service-account JSON keys, so Program can serialize an instance back into credential JSON.
 */
namespace LRNotificationService.Firebase;

public class FireBaseConfigurations
{
    public string type { get; set; }
    public string project_id { get; set; }
    public string private_key_id { get; set; }
    public string private_key { get; set; }
    public string client_email { get; set; }
    public string client_id { get; set; }
    public string auth_uri { get; set; }
    public string token_uri { get; set; }
    public string auth_provider_x509_cert_url { get; set; }
    public string client_x509_cert_url { get; set; }
    public string universe_domain { get; set; }
}
