/*
 * Turns an untyped paged query result into a GenericPagingViewModel1 of the given model type. It
 * reads the total count and the row list by reflection, and gets pager numbers from
 * PaginationMethod. It then points the pager's action URL and form id at the search kind named by
 * listType and adds fixed container ids and endpoints. Finally it copies the rows into a list
 * typed to the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelmeNia.Pagination;
namespace CalteMex.Components.Base
{
    public class BuildPagingModelForBlazorHelper
    {
        private readonly PaginationMethod paginationMethod = new PaginationMethod();

        public async Task<object> BuildPagingModelForBlazor(
    object pagedResult,
    (int currentPage, int currentDataSet) pageInfo,
    string compId,
    string listType,
    Type modelType)
        {
            // pagedResult must expose an int TotalRecords and an enumerable ListDataResult,
            // because the properties are found by name.
            int totalRecords = (int)pagedResult.GetType().GetProperty("TotalRecords").GetValue(pagedResult);
            var dataList = pagedResult.GetType().GetProperty("ListDataResult").GetValue(pagedResult);

            var paging = await paginationMethod.PaginationData(
                pageInfo.currentPage, totalRecords, pageInfo.currentDataSet);

            // A listType outside these five leaves the URL, search type and form id as
            // PaginationData returned them. "DateList" with compId "7" gives
            // "datesearch?compid=7".
            switch (listType)
            {
                case "AllList":
                    paging.CurrentActionUrl = $"index?compid={compId}";
                    paging.CurrentSearchType = "AllList";
                    paging.CurrentSearchFormId = "AllListID";
                    break;
                case "DateList":
                    paging.CurrentActionUrl = $"datesearch?compid={compId}";
                    paging.CurrentSearchType = "DateList";
                    paging.CurrentSearchFormId = "DateListID";
                    break;
                case "TableList":
                    paging.CurrentActionUrl = $"tablesearch?compid={compId}";
                    paging.CurrentSearchType = "TableList";
                    paging.CurrentSearchFormId = "TableListID";
                    break;
                case "FilterList":
                    paging.CurrentActionUrl = $"filtersearch?compid={compId}";
                    paging.CurrentSearchType = "FilterList";
                    paging.CurrentSearchFormId = "FilterListID";
                    break;
                case "DeletedDataList":
                    paging.CurrentActionUrl = $"DeletedDataList?compid={compId}";
                    paging.CurrentSearchType = "DeletedDataList";
                    paging.CurrentSearchFormId = "DeletedDataListID";
                    break;
            }

            paging.CurrentControllerName = modelType.Name;
            paging.CurrentControllerActionUrl = "/dynamic/index";
            paging.PaginationDvId = "PaginationShow";
            paging.PaginationActionUrl = "/dynamic/pagination";
            paging.DataDvId = "TableDvId";

            //  Dynamically create the generic PagingViewModel type for this model
            var pagingViewModelType = typeof(GenericPagingViewModel1<>).MakeGenericType(modelType);
            var model = Activator.CreateInstance(pagingViewModelType);

            // Set Paging1 property
            pagingViewModelType.GetProperty("Paging1").SetValue(model, paging);

            // Build typed List<modelType> and copy items
            var typedList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(modelType));
            foreach (var item in (IEnumerable)dataList)
            {
                typedList.Add(item);
            }

            // Assign Data1
            pagingViewModelType.GetProperty("Data1").SetValue(model, typedList);

            return model;
        }

    }
}
