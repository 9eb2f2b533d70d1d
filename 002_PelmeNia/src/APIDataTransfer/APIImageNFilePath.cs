namespace PelmeNia.APIDataTransfer
{
    /// <summary>
    /// Base URL of the file server (no trailing slash); the host sets it from ApiPaths:APIImageNFile at start.
    /// </summary>
    public static class APIImageNFilePath
    {
        public static string BaseUrl { get; set; } = "";

        public static string ImagePath() => BaseUrl.TrimEnd('/');
    }
}
