namespace PelmeNia.ChartReport
{
    /// <summary>
    /// The entries of one table per date: per user (user name to one count a date, in the order of Dates) and
    /// in total, with the first and last date for display.
    /// </summary>
    public class ChartDataViewModel
    {
        public List<string> Dates { get; set; } = new List<string>();
        public Dictionary<string, List<int>> UserData { get; set; } = new Dictionary<string, List<int>>();
        public List<int> TotalEntriesPerDate { get; set; } = new List<int>();
        public string DisplayStartDate { get; set; }
        public string DisplayEndDate { get; set; }
    }
}
