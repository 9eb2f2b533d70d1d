namespace PelmeNia.ModelValidation;

/// <summary>
/// Specifies a friendly display name for a table model.
/// Used for error messages and UI display instead of ugly code names.
/// Example: [TableDisplayName("Orders")] instead of "tbl_Order"
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class TableDisplayNameAttribute : Attribute
{
    /// <summary>
    /// Gets the friendly display name for this table.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDisplayNameAttribute"/> class.
    /// </summary>
    /// <param name="name">The friendly display name (e.g., "Orders", "Jobs", "Timesheets").</param>
    public TableDisplayNameAttribute(string name)
    {
        // The name is stored exactly as passed, with no null, empty or whitespace check, so code
        // reading Name receives whatever the attribute declared.
        Name = name;
    }
}
