namespace PelmeNia.Pagination
{
    public class GenericPagingViewModel1<T>
    {
        public CsPaging Paging1 { get; set; }
        public List<T> Data1 { get; set; } = new List<T>();
    }
}
