namespace CalteMex.Components.SearchData
{
    /// <summary>
    /// A column search raised by a list table: the filled row model, the page and page size, and which list.
    /// </summary>
    public class TableSearchArgs
    {
        public object Model { get; set; }
        public int PageNumberSelected { get; set; }
        public int PageRecordSize { get; set; }
        public bool IsDeletedList { get; set; }
    }
}
