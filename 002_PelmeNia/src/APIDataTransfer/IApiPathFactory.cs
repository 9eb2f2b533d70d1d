namespace PelmeNia.APIDataTransfer
{
    /// <summary>
    /// Hands out an HttpClient for one API name, its base address read from the settings ApiPaths:{apiName}.
    /// </summary>
    public interface IApiPathFactory
    {
        Task<HttpClient> CreateClient(string apiName, bool needsStaticAuth = false, bool needsTokenAuth = true);
    }
}
