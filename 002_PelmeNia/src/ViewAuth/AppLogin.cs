/*
 * Holds two strings, Token and ReturnUrl, with no validation rules.
 */
using Microsoft.AspNetCore.Http;

namespace PelmeNia.ViewAuth
{
    public class AppLogin
    {
        public string Token { get; set; }
        public string ReturnUrl { get; set; }
    }
}
