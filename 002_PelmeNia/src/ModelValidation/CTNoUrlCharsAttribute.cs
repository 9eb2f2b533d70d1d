/*
 * Checks that a string has none of the characters ?, &, =, /, #, backslash, %, < or >, and rejects
 * it with one fixed message if it does.
 */
using Microsoft.AspNetCore.Components.RenderTree;

namespace PelmeNia.ModelValidation
{
    using System.ComponentModel.DataAnnotations;
    public class CTNoUrlCharsAttribute : RegularExpressionAttribute
    {
        public CTNoUrlCharsAttribute() : base(@"^[^?&=/#\\%<>]*$")
        {
            ErrorMessage = "Invalid characters detected.";
        }
    }
}
