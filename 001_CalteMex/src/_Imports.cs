// This file is intentionally empty.
// Blazor @using directives are in _Imports.razor
