namespace CalteMex.Components.Base
{
    /// <summary>
    /// Base of the forms with script-driven autocomplete boxes; each form keeps its own Model and attaches
    /// it here.
    /// </summary>
    public abstract class AutoCompleteBase<T> : BasePage
    {
        protected T AttachedModel { get; private set; }

        protected void AttachModel(T model) => AttachedModel = model;
    }
}
