// The .cs components call IJSRuntime's extension methods (InvokeVoidAsync, InvokeAsync<T>) through this.
global using Microsoft.JSInterop;
