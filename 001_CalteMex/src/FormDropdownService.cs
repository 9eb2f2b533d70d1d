/*
 * Loads the options for a model property marked with FormDropdownAttribute by calling the API
 * named on that attribute. Values of the properties listed in DependsOn are read from the model,
 * escaped, and added to the URL as path segments before any query string. A client from
 * IApiPathFactory then fetches a JSON list of DropDownItem, which is mapped to (Value, Text)
 * tuples. A missing attribute, an unset dependency or a failed call gives an empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading.Tasks;
using PelmeNia.APIDataTransfer;
using PelmeNia.ModelValidation;

public class FormDropdownService
{
    private readonly IApiPathFactory _apiFactory;

    public FormDropdownService(IApiPathFactory apiFactory)
    {
        _apiFactory = apiFactory;
    }

    public async Task<List<(string Value, string Text)>> GetDropdownAsync(
    object model,
    PropertyInfo prop)
    {
        var attr = prop.GetCustomAttribute<FormDropdownAttribute>();
        if (attr == null || model == null)
            return new();

        string url = attr.ApiUrl;

        var dependencyValueRaw = new List<string>();

        if (attr.DependsOn is not null && attr.DependsOn.Length > 0)
        {
            foreach (var depName in attr.DependsOn)
            {
                var depProp = model.GetType().GetProperty(depName);
                // Skipping a missing property leaves dependencyValueRaw shorter than DependsOn, so
                // the count check below returns an empty list.
                if (depProp is null) continue;

                var value = depProp.GetValue(model);

                // If any dependency is unset, no request is sent.
                if (value is null || string.IsNullOrEmpty(value.ToString()))
                    return new();

                dependencyValueRaw.Add(Uri.EscapeDataString(value.ToString()!));
            }

            if (dependencyValueRaw.Count != attr.DependsOn.Length)
                return new();
        }

        if (dependencyValueRaw.Count > 0)
        {
            // Values are escaped and appended as path segments, e.g. "api/items" with "5" and "A
            // B" gives "api/items/5/A%20B".
            var segments = string.Join("/", dependencyValueRaw);
            // A query string stays at the end, so "api/items?x=1" with "5" gives
            // "api/items/5?x=1".
            var queryIndex = url.IndexOf('?');
            url = queryIndex >= 0
                ? url.Substring(0, queryIndex).TrimEnd('/') + "/" + segments + url.Substring(queryIndex)
                : url.TrimEnd('/') + "/" + segments;
        }

        try
        {
            var client = await _apiFactory.CreateClient(attr.ApiName, false, true);
            var items = await client.GetFromJsonAsync<List<DropDownItem>>(url);

            return items?
                .Select(x => (x.Value, x.Text))
                .ToList() ?? new();
        }
        catch (Exception ex)
        {
            // The exception is logged to standard error with the property name and the final URL,
            // then swallowed.
            Console.Error.WriteLine(
                $"Dropdown API failed | Property: {prop.Name} | URL: {url} | {ex.Message}");
            return new();
        }
    }

}
