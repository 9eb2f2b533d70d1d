namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// One autocomplete suggestion as the APIs return it.
    /// </summary>
    public class CsAutocomplete
    {
        public string Id { get; set; }
        public string Value { get; set; }
        public string Label { get; set; }
        public string Id2 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
    }
}
