using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Adds one row of any model: DynamicForm beside the list of the model's rows. ClassName names
    /// both the model type (any case) and the API path.
    /// </summary>
    [Route("/create/{ClassName}/{CompId}")]
    public class GenericCreate : EditHostBase<object>
    {
        [Inject]
        FormResetService FormReset { get; set; }

        private DynamicForm _form;
        private GenericIndexHost _indexHost;
        private bool _dataLoaded;

        protected override string ListRoute => "index";
        protected override bool IsCreate => true;
        protected override bool PlainTitle => true;
        protected override string FormColumnClass => "FxWhFl35 PlFmCt1";
        protected override string FocusAfterSave => "Name";
        protected override bool PopUpShownRefusals => false;
        // The form waits for sign-in, so the new row carries the company group of the user.
        protected override bool ShowForm => ModelInstance != null && AuthReady;

        protected override void RenderForm(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DynamicForm>(0);
            __builder.AddComponentParameter(1, "Model", ModelInstance);
            __builder.AddComponentParameter(2, "ModelType", ModelType);
            __builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<object>(this, SaveRecord));
            __builder.AddComponentReferenceCapture(4, value => _form = (DynamicForm)value);
            __builder.CloseComponent();
        }

        protected override void RenderBesideForm(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "FxWhFl64 PlFmCt2");
            __builder.AddAttribute(2, "id", "TableData");
            if (_dataLoaded && ModelType != null)
            {
                __builder.OpenComponent<GenericIndexHost>(3);
                __builder.AddComponentParameter(4, "ModelType", ModelType);
                __builder.AddComponentParameter(5, "ClassName", ClassName);
                __builder.AddComponentParameter(6, "IsDeletedList", false);
                __builder.AddComponentParameter(7, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ReloadIndex));
                __builder.SetKey(ClassName);
                __builder.AddComponentReferenceCapture(8, value => _indexHost = (GenericIndexHost)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;

        /// <summary>
        /// Another class gets a fresh row of its own model.
        /// </summary>
        protected override void OnRecordChanged() => ResetForm();

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            ResetForm();
        }

        /// <summary>
        /// The list is shown from the second render on, once the page is in the DOM.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("focusElement", "Name");
            }
        }

        /// <summary>
        /// A fresh row of the model with the company and group set; null until the type is known.
        /// </summary>
        private void ResetForm()
        {
            if (ModelType == null)
                return;
            ModelInstance = FormReset.Reset(ModelType, comp.Id, CompanyGroupId).Model;
        }

        private async Task ReloadIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
        }

        /// <summary>
        /// On success the form is cleared for the next row and the list shows the new one, drawn
        /// before the success popup so the focus then lands on the cleared form; the server's
        /// Duplicate errors are put on their fields.
        /// </summary>
        protected override async Task<bool> OnSavedAsync(object model)
        {
            ResetForm();
            await ReloadIndex();
            StateHasChanged();
            return true;
        }
    }
}
