namespace PelmeNia.Pagination
{
    /// <summary>
    /// One page of a list as the APIs return it: the count of all matching rows, and the rows of the page.
    /// </summary>
    public class GenericPagedResult<T>
    {
        public int TotalRecords { get; set; }
        public List<T> ListDataResult { get; set; } = new List<T>();
    }
}
