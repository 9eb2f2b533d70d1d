namespace CalteMex.ClientEnums
{
    public static class ClFixedEnums
    {
        /// <summary>
        /// The list a paging model was built from; its name is the CurrentSearchType the paging helper records.
        /// </summary>
        public enum ReportCurrentSearchType
        {
            AllList,
            DateList,
            TableList,
            FilterList,
            DeletedDataList
        }
    }
}
