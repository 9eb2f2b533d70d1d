using PelmeNia.APIDataTransfer;
using PelmeNia.OtherMethods;
using System.Net.Http.Json;

namespace CalteMex.Services;

/// <summary>
/// The rows the user starred (clipped data), shared by the top menu and the clip pages of one circuit.
/// </summary>
public class UserClippedDataService
{
    private readonly IApiPathFactory _apiFactory;

    public UserClippedDataService(IApiPathFactory apiFactory)
    {
        _apiFactory = apiFactory;
    }

    public List<CsUserClippedData> Items { get; private set; } = new();

    public event Action OnChange;

    public async Task LoadAsync(string userId)
    {
        var client = await _apiFactory.CreateClient("APIComp");
        var response = await client.GetAsync($"UserClip/ClippedDataList/{userId}");
        if (response.IsSuccessStatusCode)
            Items = await response.Content.ReadFromJsonAsync<List<CsUserClippedData>>() ?? new();
        OnChange?.Invoke();
    }

    /// <summary>
    /// Reloads the list, so what is shown after an edit or a delete is what the API now holds.
    /// </summary>
    public Task ShowClippedData(string userId) => LoadAsync(userId);
}
