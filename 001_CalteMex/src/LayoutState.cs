/*
 * Holds the layout's navigation state: the active side-nav module with its app module id, colour
 * and hue, and the link group taken from the current route, and raises OnChange after updates.
 * Module values are written to browser sessionStorage through JS interop only after MarkReady, and
 * RestoreModuleAsync reads them back unless a page set its module earlier, in which case that
 * choice is replayed. The company id in CompContext is kept in sessionStorage the same way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using CalteMex.Components.Base;
using CalteMex.Components.Layout;
using CalteMex.Components.Layout.OtherSideNavMenu;
using CalteMex.Models;

public class LayoutState
{
    private const string StorageKey = "ActiveModule";
    private readonly IJSRuntime _js;
    private const string StorageKeyModule = "ActiveModule";
    private const string StorageKeyAppModuleId = "ActiveAppModuleId";
    private const string StorageKeyAppModuleColor = "ActiveAppModuleColor";
    private const string StorageKeyAppModuleHue = "ActiveAppModuleHue";
    private const string StorageKeyCompId = "ActiveCompId";
    /// <summary>
    /// Shared company context whose Id RestoreModuleAsync fills from sessionStorage or writes to
    /// it.
    /// </summary>
    private readonly CompContext _comp;

    public LayoutState(IJSRuntime js, CompContext comp)
    {
        _js = js;
        _comp = comp;
    }
    /// <summary>
    /// Gates the sessionStorage writes in SetModuleAsync and the reads in
    /// EnsureAppModuleContextAsync.
    /// </summary>
    private bool _jsReady;
    // A page set its module before MarkReady; the layout's restore stores it instead of replacing it.
    private bool _setBeforeReady;

    // Layout reference
    public MainLayout? Layout { get; set; }

    // Indicates layout and restore is finished
    public bool IsReady { get; private set; } = false;

    public string CurrentSideNavLink { get; set; } = "";

    /// <summary>
    /// Built by ApplyModuleSideNav; null for None and any module without a menu.
    /// </summary>
    public RenderFragment? SideNav { get; private set; }

    public CsSideNavModule ActiveModule { get; private set; } = CsSideNavModule.None;
    public string? AppModuleId { get; private set; }
    public string? AppModuleColor { get; private set; }
    public string? AppModuleHue { get; private set; }

    // Event to notify components of changes
    public event Action? OnChange;

    /// <summary>
    /// Only sets the flags; stored values are loaded separately by RestoreModuleAsync.
    /// </summary>
    public void MarkReady()
    {
        IsReady = true;
        _jsReady = true;
    }

    public void SetSideNavFromRoute(string uri)
    {
        var relativePath = new Uri(uri).AbsolutePath.Trim('/').ToLowerInvariant();

        if (string.IsNullOrWhiteSpace(relativePath))
            return;

        var segments = relativePath.Split('/');

        string? group = null;
        var first = segments[0];

        // For create, index and edit the second segment picks the group, e.g.
        // "index/createstocktran" gives "inventoryhome"; an unmapped segment is used as is.
        if (first is "create" or "index" or "edit")
        {
            if (segments.Length > 1)
            {
                var domain = segments[1];

                if (RouteGroupMap.TryGetValue(domain, out var mapped))
                    group = mapped;
                else
                    group = domain;
            }
        }
        else
        {
            var firstDomain = segments[0];

            if (RouteGroupMap.TryGetValue(firstDomain, out var mapped))
                group = mapped;
            else
                group = firstDomain;
        }

        CurrentSideNavLink = group!;
        OnChange?.Invoke();
    }

    public async Task SetModuleAsync(CsSideNavModule module, string? appModuleId = null, string? color = null, string? hue = null)
    {
        // A page naming its module before MarkReady (not one keeping the module in memory with its
        // app module id, as the billing screens do) is the one the layout's restore keeps.
        if (!_jsReady && (module != ActiveModule || appModuleId == null))
            _setBeforeReady = true;
        // All four values are overwritten, so a null argument clears the earlier value in memory,
        // while sessionStorage keeps its old entry because empty values aren't written.
        ActiveModule = module;
        AppModuleId = appModuleId;
        AppModuleColor = color;
        AppModuleHue = hue;

        if (_jsReady)
        {
            await _js.InvokeVoidAsync("sessionStorage.setItem", StorageKeyModule, module.ToString());
            if (!string.IsNullOrEmpty(appModuleId))
                await _js.InvokeVoidAsync("sessionStorage.setItem", StorageKeyAppModuleId, appModuleId);
            if (!string.IsNullOrEmpty(color))
                await _js.InvokeVoidAsync("sessionStorage.setItem", StorageKeyAppModuleColor, color);
            if (!string.IsNullOrEmpty(hue))
                await _js.InvokeVoidAsync("sessionStorage.setItem", StorageKeyAppModuleHue, hue);
        }

        ApplyModuleSideNav();
        OnChange?.Invoke();
        // IsReady becomes true after any module is set, even before MarkReady.
        IsReady = true;
    }

    public async Task RestoreModuleAsync()
    {
        // The company is kept like the module, for a reload of a page whose route has none.
        if (string.IsNullOrEmpty(_comp.Id))
            _comp.Id = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyCompId);
        else
            await _js.InvokeVoidAsync("sessionStorage.setItem", StorageKeyCompId, _comp.Id);
        // If MarkReady ran first, replaying through SetModuleAsync also writes the page's values
        // over the stored ones.
        if (_setBeforeReady)
        {
            await SetModuleAsync(ActiveModule, AppModuleId, AppModuleColor, AppModuleHue);
            return;
        }

        var storedModule = await _js.InvokeAsync<string>("sessionStorage.getItem", StorageKeyModule);
        // A missing or unparsable stored value leaves ActiveModule unchanged.
        if (System.Enum.TryParse(storedModule, out CsSideNavModule module))
            ActiveModule = module;

        // Unlike the module, these replace the in-memory values with whatever is stored, including
        // null.
        AppModuleId = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleId);
        AppModuleColor = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleColor);
        AppModuleHue = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleHue);

        ApplyModuleSideNav();
        OnChange?.Invoke();
    }

    public void ApplyModuleSideNav()
    {
        SideNav = ActiveModule switch
        {
            CsSideNavModule.AppModule => Build(typeof(AppModuleSideNavMenu)),
            CsSideNavModule.Inventory => Build(typeof(InventoryHomeSideNavMenu)),
            CsSideNavModule.PosSetup => Build(typeof(PosSetupSideNavMenu)),
            CsSideNavModule.PosBilling => Build(typeof(PosBillingSideNavMenu)),
            _ => null
        };
        // SetModuleAsync and RestoreModuleAsync raise OnChange again after calling this, so their
        // subscribers get two notifications.
        OnChange?.Invoke();
    }

    /// <summary>
    /// Renders the given component type with no parameters.
    /// </summary>
    private static RenderFragment Build(Type type) => builder =>
    {
        builder.OpenComponent(0, type);
        builder.CloseComponent();
    };

    /// <summary>
    /// Refills the app module values from storage only when ready and no id is held; ActiveModule
    /// and SideNav are untouched and no OnChange is raised.
    /// </summary>
    public async Task EnsureAppModuleContextAsync()
    {
        if (!_jsReady) return;

        if (!string.IsNullOrEmpty(AppModuleId))
            return;

        AppModuleId = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleId);
        AppModuleColor = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleColor);
        AppModuleHue = await _js.InvokeAsync<string?>("sessionStorage.getItem", StorageKeyAppModuleHue);
    }
    /// <summary>
    /// Keys not listed fall through as their own group in SetSideNavFromRoute.
    /// </summary>
    private static readonly Dictionary<string, string> RouteGroupMap =
    new(StringComparer.OrdinalIgnoreCase)
    {
        // Inventory
        ["inventoryhome"] = "inventoryhome",
        ["createstocktran"] = "inventoryhome",
        ["indexstocktran"] = "inventoryhome",

        // AppModule
        ["possetuphome"] = "appmodule",

    };


}
