/*
 * Passes each raised CsIndexSearch to subscribers and stores it in LastSearch first, so handlers
 * can read it.
 */
using System;
using System.Threading.Tasks;
using PelmeNia.OtherMethods;

public class SearchEventService
{
    public event Func<CsIndexSearch, Task>? OnSearchRaised;
    public CsIndexSearch? LastSearch { get; private set; }

    public async Task RaiseSearch(CsIndexSearch model)
    {
        LastSearch = model;
        if (OnSearchRaised != null)
            await OnSearchRaised.Invoke(model);
    }
}
