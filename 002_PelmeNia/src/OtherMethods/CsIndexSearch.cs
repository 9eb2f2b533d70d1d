/*
 * Holds search and paging criteria: date bounds, page size and number, a text, numeric, date or
 * boolean filter, and a deleted-list switch. IndexSearchList holds nested criteria of the same
 * type.
 */
using System;
using System.Collections.Generic;


namespace PelmeNia.OtherMethods
{
    public class CsIndexSearch
    {
        public CsIndexSearch()
        {
            // Creating the list here means a new instance never has a null IndexSearchList until a
            // caller sets one.
            IndexSearchList = new List<CsIndexSearch>();
        }

        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? PageSize { get; set; }
        public int? PageSelectedNum { get; set; }
        public string Condition { get; set; }
        public string CompId { get; set; }
        public string CurrentUserId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string TextSearch { get; set; }
        public decimal? IntSearchTo { get; set; }
        public decimal? IntSearchFrom { get; set; }
        public DateTime? DateSearchTo { get; set; }
        public DateTime? DateSearchFrom { get; set; }
        public bool? BoolSearch { get; set; }
        public List<CsIndexSearch> IndexSearchList { get; set; }
        public string TempDateFrom { get; set; }
        public string TempDateTo { get; set; }
        public bool? IsDeletedList { get; set; }
    }
}
