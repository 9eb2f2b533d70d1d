namespace PelmeNia.Pagination
{
    /// <summary>
    /// The pager state of one list: page size and page, the window of page buttons, and where the list came
    /// from (search type, form and URLs).
    /// </summary>
    public class CsPaging
    {
        public int PageRecordSize { get; set; }
        public int PageNumberSelected { get; set; }
        public int NetRecords { get; set; }
        public int PageStartNumber { get; set; }
        public int PageSelectButtonCount { get; set; }
        public bool ShowPagePreviousLink { get; set; }
        public bool ShowPageNextLink { get; set; }
        public IEnumerable<int> PageSizeSelectList { get; set; } = new List<int>();
        public string CurrentSearchType { get; set; }
        public string CurrentSearchFormId { get; set; }
        public string CurrentActionUrl { get; set; }
        public string CurrentControllerName { get; set; }
        public string CurrentControllerActionUrl { get; set; }
        public string PaginationDvId { get; set; }
        public string PaginationActionUrl { get; set; }
        public string DataDvId { get; set; }
    }
}
