namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// An API's refusal with the rows it concerns, e.g. "Duplicate" with the duplicate rows of a CSV upload.
    /// </summary>
    public class APIGenericResponse<T>
    {
        public string Message { get; set; }
        public List<T> ListDataResult { get; set; } = new List<T>();
    }
}
