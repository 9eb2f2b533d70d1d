namespace PelmeNia.Pagination
{
    /// <summary>
    /// Builds the pager: page buttons come in windows of PageButtonWindow (1-5, 6-10, ...), with previous
    /// and next links where there is a page to go to.
    /// </summary>
    public class PaginationMethod
    {
        public const int PageButtonWindow = 5;
        private static readonly int[] PageSizes = { 10, 25, 50, 100 };

        public Task<CsPaging> PaginationData(int pageRecordSize, int totalRecords, int pageNumberSelected)
        {
            int size = pageRecordSize > 0 ? pageRecordSize : PageSizes[0];
            int totalPages = (int)Math.Ceiling(totalRecords / (double)size);
            int page = Math.Max(1, Math.Min(pageNumberSelected, Math.Max(totalPages, 1)));
            int start = (page - 1) / PageButtonWindow * PageButtonWindow + 1;

            var paging = new CsPaging
            {
                PageRecordSize = size,
                PageNumberSelected = page,
                NetRecords = totalRecords,
                PageStartNumber = start,
                PageSelectButtonCount = Math.Max(0, Math.Min(PageButtonWindow, totalPages - start + 1)),
                ShowPagePreviousLink = page > 1,
                ShowPageNextLink = page < totalPages,
                PageSizeSelectList = PageSizes.Append(size).Distinct().OrderBy(s => s).ToList()
            };
            return Task.FromResult(paging);
        }
    }
}
