/*
 * Declares data-only attributes that mark model properties for form and list rendering, plus a
 * value/text pair for dropdown options. The attributes can hide or drop a field, load dropdown or
 * autocomplete options from an API alias and path, link a start date to its end-date property,
 * bind script callbacks, place a field on a tab, or set a list date pattern. Each one only stores
 * what its constructor or setters receive and has no behaviour of its own, so the code that reads
 * these attributes decides what they mean.
 */
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Options;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Web;
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace PelmeNia.ModelValidation
{
    /// <summary>
    /// One dropdown option. Both strings start as empty strings rather than null, so a new item can
    /// be bound without null checks.
    /// </summary>
    public class DropDownItem
    {
        public string Value { get; set; } = "";
        public string Text { get; set; } = "";
    }


    public class FormAttributes
    {
    }

    /// <summary>
    /// Marker with no data. Its presence on a property is the whole signal.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FormHiddenAttribute : Attribute
    {
        public FormHiddenAttribute() { }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class FormIgnoreAttribute : Attribute
    {
        public FormIgnoreAttribute() { }
    }

    /// <summary>
    /// AllowMultiple is false, so a property can carry at most one dropdown source.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class FormDropdownAttribute : Attribute
    {
        public string ApiName { get; } // e.g., "APICompSt"

        public string ApiUrl { get; } // e.g., "ProductSt/ProductStDD"
        /// <summary>
        /// Filled from the params argument, so a use with no extra names gives an empty array, not
        /// null.
        /// </summary>
        public string[] DependsOn { get; }


        public FormDropdownAttribute(string apiname, string apiUrl, params string[] dependsOn)
        {
            ApiName = apiname;
            ApiUrl = apiUrl;
            DependsOn = dependsOn;
        }
    }
    [AttributeUsage(AttributeTargets.Property)]
    public class FormDateRangeAttribute : Attribute
    {
        public string EndDateProperty { get; }

        /// <summary>
        /// Holds another property's name as plain text. Nothing here checks that such a property
        /// exists.
        /// </summary>
        public FormDateRangeAttribute(string endDateProperty)
        {
            EndDateProperty = endDateProperty;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FormAutoCompleteAttribute : Attribute
    {

        public string ApiName { get; }

        public string ApiUrl { get; }

        /// <summary>
        /// The default of 2 never survives construction, because the only constructor always
        /// assigns its minLength argument.
        /// </summary>
        public int MinLength { get; set; } = 2;

        public string UiMethod { get; set; } = "GenericAutoCompleteUI";
        public string CallbackFn { get; set; } = "OnAutoCompleteSelected";

        public bool ShowClear { get; set; } = false;

        public string HiddenField { get; }

        public string[] DependsOn { get; }

        /// <summary>
        /// Passing null for uiMethod or callbackFn keeps the defaults "GenericAutoCompleteUI" and
        /// "OnAutoCompleteSelected". Any other value replaces them. HiddenField and MinLength are
        /// always taken as given.
        /// </summary>
        public FormAutoCompleteAttribute(string apiName, string apiUrl, string hiddenField, int minLength, string uiMethod, string callbackFn, params string[] dependsOn)
        {
            ApiName = apiName;
            ApiUrl = apiUrl;
            HiddenField = hiddenField;
            DependsOn = dependsOn;
            MinLength = minLength;
            if (uiMethod is not null)
            {
                UiMethod = uiMethod;
            }
            if (callbackFn is not null)
            {
                CallbackFn = callbackFn;
            }
            
        }
    }


    /// <summary>
    /// Class-level alias. The models below use it to name the API they belong to, for example
    /// "APISale" or "APIComp".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ApiNameAttribute : Attribute
    {
        public string ApiName { get; }

        public ApiNameAttribute(string apiName)
        {
            ApiName = apiName;
        }
    }


    /// <summary>
    /// AllowMultiple is true, so one property can carry several callbacks, for example one per
    /// trigger.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormCallbackAttribute : Attribute
    {
        public string Trigger { get; } // "onclick", "onchange"
        public string JsFunction { get; } // JS function to call

        public string DotNetMethod { get; set; } // Razor method (optional)
        /// <summary>
        /// Starts as an empty array, so a callback declared without parameters is never null here.
        /// </summary>
        public string[] Parameters { get; set; } = []; // Parameters to pass (optional)

        public string ApiName { get; set; } // API alias (e.g., APIComp)
        public string ApiUrl { get; set; } // API endpoint (e.g., Cases/GetSomething)

        public bool UiOnly { get; set; } // If true, calls JS function directly

        public FormCallbackAttribute(string trigger, string jsFunction)
        {
            Trigger = trigger;
            JsFunction = jsFunction;
        }
    }


    /// <summary>
    /// Repeatable. TabId stores the constructor's tabName argument unchanged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormTabAttribute : Attribute
    {
        public string TabId { get; }
        public FormTabAttribute(string tabName)
        {
            TabId = tabName;
        }
    }


    public class ListViewAttributes
    {
    }


    /// <summary>
    /// List-side marker with no data, the counterpart of FormHidden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ListFieldHiddenAttribute : Attribute
    {
        public ListFieldHiddenAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListFieldIgnoreAttribute : Attribute
    {
        public ListFieldIgnoreAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListFieldImageAttribute : Attribute
    {
        public ListFieldImageAttribute() { }

    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListFieldDateFormatAttribute : Attribute
    {
        public string Format { get; }

        /// <summary>
        /// The default pattern gives a two-digit day, three-letter month, four-digit year and a
        /// 12-hour time with an AM/PM designator.
        /// </summary>
        public ListFieldDateFormatAttribute(string format = "dd-MMM-yyyy hh:mm tt")
        {
            Format = format;
        }
    }
}
