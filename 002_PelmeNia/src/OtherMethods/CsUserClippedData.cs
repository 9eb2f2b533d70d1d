/*
 * Holds one saved link for a user: URL, title, category, priority flag, creation details and
 * remarks. It is tagged with the "APIComp" alias.
 */
using PelmeNia.ModelValidation;
using System;

namespace PelmeNia.OtherMethods
{
    [ApiName("APIComp")]
    public class CsUserClippedData
    {
        public string Id { get; set; }
        public string KeyId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public bool? PriortyStatus { get; set; }
        public string Category { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Remarks { get; set; }
    }
}
