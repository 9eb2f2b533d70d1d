/*
 * Holds one downloadable file: its name, URL, who created it and when, and remarks.
 */
using System;

namespace PelmeNia.OtherMethods
{
    public class CsUserDownloadFile
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Remarks { get; set; }
        public string FileUrl { get; set; }
    }
}
