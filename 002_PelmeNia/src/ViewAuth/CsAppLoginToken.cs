/*
 * Pairs an Id and Email with a nullable ReturnUrl and CreatedOn, and has no validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth
{
    public class CsAppLoginToken
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string? ReturnUrl { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
