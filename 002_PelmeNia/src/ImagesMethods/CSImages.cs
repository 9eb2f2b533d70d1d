using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;

namespace PelmeNia.ImagesMethods;

public class CsImages
{
    public string ImageUrl { get; set; }

    public List<CsImages> ImgList { get; set; }                        // Used for deleting file through API     

}

public class CsUploadImages
{
    public IBrowserFile File { get; set; }

    public int Progress { get; set; }

    public bool IsCompleted { get; set; }

    public UploadStatus Status { get; set; }

    public bool HasError { get; set; }

    public string ErrorMessage { get; set; }

    public string PreviewUrl { get; set; } = "";

    public CancellationTokenSource CancelToken { get; set; } = new CancellationTokenSource();
}
