namespace CalteMex.Services;

/// <summary>
/// Counts the CSV files exported in this circuit, so the top menu knows to reload its file list.
/// </summary>
public class UserCsvStateService
{
    public int Count { get; private set; }

    public event Action OnChange;

    public void Increment()
    {
        Count++;
        OnChange?.Invoke();
    }
}
