using System.Net.Http.Json;
using PelmeNia.ModelValidation;
using PelmeNia.APIDataTransfer;

namespace CalteMex.Services;

/// <summary>
/// Caches dropdown data per (apiName + query params) so the same API
/// is never called twice for the same filter combination.
/// Cache key includes all query param values — different filters = different cache entry.
/// </summary>
public class FormDropdownService2
{
    /// <summary>
    /// Entries are never evicted, so the cache lives as long as this service instance.
    /// </summary>
    private readonly IApiPathFactory _apiFactory;

    // Cache key = apiName + apiUrl + query values joined by "|" — different filters get separate entries
    private readonly Dictionary<string, List<DropDownItem>> _cache = new();

    public FormDropdownService2(IApiPathFactory apiFactory) => _apiFactory = apiFactory;

    /// <summary>
    /// Get dropdown items. Results are cached per unique (apiName + query combination).
    /// </summary>
    public async Task<List<DropDownItem>> GetAsync(
        string apiName,
        string apiUrl,
        Dictionary<string, string>? query = null)
    {
        // Cache key includes apiName + all query values so filters are independent
        var key = apiName + apiUrl + string.Join("|", query?.Values ?? Enumerable.Empty<string>());
        // The cached list itself is returned, so every caller for the same key shares one
        // instance.
        if (_cache.TryGetValue(key, out var cached))
            return cached;

        var client = await _apiFactory.CreateClient(apiName, false, true);

        if (query != null && query.Count > 0)
        {
            // Query values are appended as path segments in the dictionary's order. The keys are
            // not used.
            var queryString = string.Join("/", query.Select(x => x.Value ?? ""));
            apiUrl = apiUrl + queryString;
        }

        // A null response body is cached as an empty list, so it is not requested again.
        var items = await client.GetFromJsonAsync<List<DropDownItem>>(apiUrl) ?? new List<DropDownItem>();
        _cache[key] = items;
        return items;
    }
}
