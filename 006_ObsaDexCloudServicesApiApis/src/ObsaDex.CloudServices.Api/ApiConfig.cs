namespace ObsaDex.CloudServices.Api
{
    /// <summary>
    /// Where the cloud services live. BaseUrl needs a trailing "/" to keep its path when the APIs
    /// resolve their relative paths against it.
    /// </summary>
    public class ApiConfig
    {
        public string BaseUrl { get; set; }
    }
}
