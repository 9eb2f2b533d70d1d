using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{
    /// <summary>
    /// Create page of the customers' membership types: the form beside the list, which is loaded
    /// again after each save.
    /// </summary>
    [Route("/createmembercustmermap/{ClassName}/{CompId}")]
    public class HCreateMrCrMap : EditHostBase<membershiptypecustomermap>
    {
        [Inject] private FormResetService FormReset { get; set; } = default!;

        private PIndexHostMrCrMap? _indexHost;
        private PCreateOrEditMrCrMap? _form1;
        private bool _dataLoaded;
        // Set once the list has loaded; only then is the form told that JS is ready.
        private bool _listLoaded;

        protected override string ListRoute => "indexcustomer";
        protected override bool IsCreate => true;
        protected override string FormColumnClass => "FxWhFl35 PlFmCt1";
        // The form waits for auth, because the model takes CompId and CompGroupId from it.
        protected override bool ShowForm => ModelInstance != null && AuthReady;

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PCreateOrEditMrCrMap>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<membershiptypecustomermap>(this, SaveRecord));
            builder.AddComponentParameter(3, "IsJsReady", _listLoaded);
            builder.AddComponentReferenceCapture(4, value => _form1 = (PCreateOrEditMrCrMap)value);
            builder.CloseComponent();
        }

        protected override void RenderBesideForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl64 PlFmCt2");
            builder.AddAttribute(2, "id", "TableData");
            if (_dataLoaded)
            {
                builder.OpenComponent<PIndexHostMrCrMap>(3);
                builder.AddComponentParameter(4, "ModelType", typeof(membershiptypecustomermap));
                builder.AddComponentParameter(5, "ClassName", ClassName);
                builder.AddComponentParameter(6, "IsDeletedList", false);
                builder.AddComponentParameter(7, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentReferenceCapture(8, value => _indexHost = (PIndexHostMrCrMap)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("InitFormToggle");
            }

            // Once, on the render that created the list host.
            if (_dataLoaded && _indexHost != null && !_listLoaded)
            {
                _listLoaded = true;
                await _indexHost.LoadIndexData(1, 25, false);
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            // Auth may be ready before the route's CompId has reached comp.
            AssignCompIdIfPresent();
            ModelInstance = new membershiptypecustomermap
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };
            InvokeAsync(StateHasChanged);
        }

        protected override async Task<bool> OnSavedAsync(membershiptypecustomermap model)
        {
            // The list is loaded again first, then the form starts over for the next entry.
            if (_indexHost != null)
                await _indexHost.LoadIndexData(1, 25, false);
            ModelInstance = (membershiptypecustomermap)FormReset.Reset(typeof(membershiptypecustomermap), comp.Id, CompanyGroupId).Model;
            return true;
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;

        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }
    }
}
