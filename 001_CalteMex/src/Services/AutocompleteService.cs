/*
 * Fetches lookup lists and location data over HTTP and reshapes the JSON for callers. Every method
 * gets a client by name from the injected factory, sends a GET request and turns a non-success
 * status into an empty list or null instead of an exception. A successful body is read as a stream
 * into CsAutocomplete records or a Response. FetchAsync and FetchSearchDataAsync project each
 * record to id/value/label objects. The state, city and pin methods build nested dictionaries
 * whose "ot" entry carries the extra Id2 and Value2–Value4 fields. The factory is the only shared
 * state.
 */
using PelmeNia.APIDataTransfer;
using System.Text.Json;
using PelmeNia.OtherMethods;

namespace CalteMex.Services;

public class AutocompleteService
{
    /// <summary>
    /// Source of every HttpClient used here, looked up by the apiName or a fixed name.
    /// </summary>
    private readonly IApiPathFactory _apiFactory;

    public AutocompleteService(IApiPathFactory apiFactory)
    {
        _apiFactory = apiFactory;
    }

    public async Task<List<object>> FetchAsync(string apiName, string apiUrl)
    {
        // ResponseHeadersRead returns once the headers arrive, so the deserializer reads the body
        // from the stream without buffering it first. The using disposes the response after the
        // projection finishes.
        using var resp = await (await _apiFactory.CreateClient(apiName))
                   .GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);

        // A failed request returns an empty list, so callers cannot tell an error from a search
        // with no matches.
        if (!resp.IsSuccessStatusCode) return new();

        // Case-insensitive matching binds JSON keys such as "id" or "ID" to Id.
        var raw = await JsonSerializer.DeserializeAsync<List<CsAutocomplete>>(
                      await resp.Content.ReadAsStreamAsync(),
                      new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        // Each anonymous object is cast to object to fit List<object>. A body of JSON null falls
        // back to an empty list. For example, [{"id":1,"value":"A","label":"A1"}] becomes one item
        // { id = 1, value = "A", label = "A1" }.
        return raw?.Select(x => (object)new
        {
            id = x.Id,
            value = x.Value,
            label = x.Label
        }).ToList() ?? new();
    }

    /// <summary>
    /// Sends the same request and builds the same shape as FetchAsync.
    /// </summary>
    public async Task<List<object>> FetchSearchDataAsync(string apiName, string apiUrl)
    {
        using var resp = await (await _apiFactory.CreateClient(apiName))
                   .GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);

        if (!resp.IsSuccessStatusCode) return new();

        var raw = await JsonSerializer.DeserializeAsync<List<CsAutocomplete>>(
                      await resp.Content.ReadAsStreamAsync(),
                      new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        return raw?.Select(x => (object)new
        {
            id = x.Id,
            value = x.Value,
            label = x.Label
        }).ToList() ?? new();
    }
    public async Task<List<object>> FetchStateAsync(string apiName, string apiUrl)
    {
        using var resp = await (await _apiFactory.CreateClient(apiName))
                   .GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);
        if (!resp.IsSuccessStatusCode) return new();

        var raw = await JsonSerializer.DeserializeAsync<List<CsAutocomplete>>(
                      await resp.Content.ReadAsStreamAsync(),
                      new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        // For example, a record with Id 5, Value "X", Label "X, Y", Id2 9 and Value2 "Y" becomes
        // snItId 5, snItTt "X", snLtCnTt "X, Y" and ot { countryId 9, countryName "Y" }.
        return raw?.Select(x => (object)new Dictionary<string, object>
        {
            ["snItId"] = x.Id,
            ["snItTt"] = x.Value,
            ["snLtCnTt"] = x.Label,
            ["ot"] = new Dictionary<string, object>
            {
                ["countryId"] = x.Id2,
                ["countryName"] = x.Value2
            }
        }).ToList();
    }

    public async Task<List<object>> FetchCityAsync(string apiName, string apiUrl)
    {
        using var resp = await (await _apiFactory.CreateClient(apiName))
                   .GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);
        if (!resp.IsSuccessStatusCode) return new();

        var raw = await JsonSerializer.DeserializeAsync<List<CsAutocomplete>>(
                      await resp.Content.ReadAsStreamAsync(),
                      new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        // Here Value2 goes to pinNo, and Value3 and Value4 go to county and community.
        return raw?.Select(x => (object)new Dictionary<string, object>
        {
            ["snItId"] = x.Id,
            ["snItTt"] = x.Value,
            ["snLtCnTt"] = x.Label,
            ["ot"] = new Dictionary<string, object>
            {
                ["pinNo"] = x.Value2,
                ["county"] = x.Value3,
                ["community"] = x.Value4
            }
        }).ToList();
    }

    public async Task<List<object>> FetchPinNoAsync(string apiName, string apiUrl)
{
        using var resp = await (await _apiFactory.CreateClient(apiName))
                   .GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);
        if (!resp.IsSuccessStatusCode) return new();

        var raw = await JsonSerializer.DeserializeAsync<List<CsAutocomplete>>(
                      await resp.Content.ReadAsStreamAsync(),
                      new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        // Here Value2 goes to cityName, so the meaning of Value2 depends on which endpoint filled
        // it.
        return raw?.Select(x => (object)new Dictionary<string, object>
        {
            ["snItId"] = x.Id,
            ["snItTt"] = x.Value,
            ["snLtCnTt"] = x.Label,
            ["ot"] = new Dictionary<string, object>
            {
                ["cityName"] = x.Value2,
                ["county"] = x.Value3,
                ["community"] = x.Value4
            }
        }).ToList();
    }

    public async Task<Response?> GetCountryStateCity(string countryId)
    {
        // The route is relative, so the named client must have a BaseAddress, or GetAsync throws.
        using var client = await _apiFactory.CreateClient("APIComp");

        var resp = await client.GetAsync($"GCity/GetCountryStateCity/{countryId}",
                                         HttpCompletionOption.ResponseHeadersRead);
        // Null marks a failed request. Callers must check for it before using the result.
        if (!resp.IsSuccessStatusCode) return null;

        return await JsonSerializer.DeserializeAsync<Response>(
                   await resp.Content.ReadAsStreamAsync(),
                   new JsonSerializerOptions
                   {
                       DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                       PropertyNameCaseInsensitive = true
                   });
    }
    /// <summary>
    /// Same flow as GetCountryStateCity, but it calls the GetStateCity route with a state id.
    /// </summary>
    public async Task<Response?> GetStateCity(string stateId)
    {
        using var client = await _apiFactory.CreateClient("APIComp");

        var resp = await client.GetAsync($"GCity/GetStateCity/{stateId}",
                                         HttpCompletionOption.ResponseHeadersRead);
        if (!resp.IsSuccessStatusCode) return null;

        return await JsonSerializer.DeserializeAsync<Response>(
                   await resp.Content.ReadAsStreamAsync(),
                   new JsonSerializerOptions
                   {
                       DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                       PropertyNameCaseInsensitive = true
                   });
    }
}
