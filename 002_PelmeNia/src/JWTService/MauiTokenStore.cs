using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelmeNia.JWTService
{
    public class MauiTokenStore : ITokenStore
    {
        public Task SetAsync(string key, string value)
            => SecureStorage.SetAsync(key, value);

        public async Task<string?> GetAsync(string key)
            => await SecureStorage.GetAsync(key);

        public Task RemoveAsync(string key)
        {
            SecureStorage.Remove(key);
            return Task.CompletedTask;
        }
    }
}
