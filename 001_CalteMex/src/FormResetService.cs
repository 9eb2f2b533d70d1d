/*
 * Builds a blank form state for a model type. It creates a new instance through the type's
 * parameterless constructor and copies CompId and CompGroupId into writable public properties of
 * those names. It then binds a fresh EditContext and ValidationMessageStore to that instance.
 * FormResetResult returns all three together, so the caller can replace them at once.
 */
using System;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;

public class FormResetResult
{
    public object Model { get; set; } = default!;
    public EditContext EditContext { get; set; } = default!;
    public ValidationMessageStore MessageStore { get; set; } = default!;
}

public class FormResetService
{
    /// <summary>
    /// Creates a fresh model, sets CompIds, recreates EditContext and MessageStore,
    /// and returns everything the page needs.
    /// </summary>
    public FormResetResult Reset(
        Type modelType,
        string? compId,
        string? compGroupId)
    {
        if (modelType == null)
            throw new ArgumentNullException(nameof(modelType));

        var model = Activator.CreateInstance(modelType)
                    ?? throw new InvalidOperationException("Cannot create model instance");

        // Optional CompId injection
        SetProperty(modelType, model, "CompId", compId);
        SetProperty(modelType, model, "CompGroupId", compGroupId);

        var editContext = new EditContext(model);
        // The store is registered with this new EditContext, so messages added through an earlier
        // store don't show against the new model.
        var messageStore = new ValidationMessageStore(editContext);

        return new FormResetResult
        {
            Model = model,
            EditContext = editContext,
            MessageStore = messageStore
        };
    }

    private static void SetProperty(
        Type type,
        object instance,
        string propertyName,
        object? value)
    {
        var prop = type.GetProperty(
            propertyName,
            BindingFlags.Public | BindingFlags.Instance);

        // A type without the property, or with a read-only one, is left untouched; a value of the
        // wrong type makes SetValue throw.
        if (prop != null && prop.CanWrite)
        {
            prop.SetValue(instance, value);
        }
    }
}
