/*
 * Paging data for list views: Pager computes a window of at most ten page numbers, and
 * IndexViewModel carries one page of items with it.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace InfrastructureLayer.Models.Pagination
{
    public class Pager
    {
        public Pager(int totalItems, int page, int pageSize)
        {
            // Example: 95 items, page size 10 and page 8 give 10 pages, StartPage 3 and EndPage
            // 10.
            var totalPages = (int)Math.Ceiling(totalItems / (double)pageSize);
            StartPage = Math.Max(1, page - 5);
            // With no items EndPage is 0, below StartPage 1, so the window is empty.
            EndPage = Math.Min(totalPages, StartPage + 9);
        }

        public int StartPage { get; }
        public int EndPage { get; }
    }

    public class IndexViewModel<T>
    {
        public IEnumerable<T> Items { get; set; }
        public Pager Pager { get; set; }
        public int PageSize { get; set; }
        public List<ListItem> PageSizeNumbers { get; set; }
    }
}
