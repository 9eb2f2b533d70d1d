namespace PelmeNia.ImagesMethods;

public enum UploadStatus
{
    None,
    Pending,
    Running,
    Uploading,
    Completed,
    Done,
    Success,
    Error,
    Failed
}
