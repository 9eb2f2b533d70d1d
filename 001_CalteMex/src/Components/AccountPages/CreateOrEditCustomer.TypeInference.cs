using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer
{
    /// <summary>
    /// The generic component helpers the Razor compiler writes beside a compiled component; this one is
    /// hand-compiled, so they stand here.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateValidationMessage_0<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_1<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_2<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_3<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_4<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_5<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_6<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_8<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_9<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
        public static void CreateValidationMessage_10<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }

        public static void CreateInputSelect_7<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, object __arg0, int __seq1, object __arg1,
            int __seq2, object __arg2, int __seq3, TValue __arg3, int __seq4, EventCallback<TValue> __arg4,
            int __seq5, Expression<Func<TValue>> __arg5, int __seq6, RenderFragment __arg6)
        {
            __builder.OpenComponent<InputSelect<TValue>>(seq);
            __builder.AddAttribute(__seq0, "id", __arg0);
            __builder.AddAttribute(__seq1, "class", __arg1);
            __builder.AddAttribute(__seq2, "style", __arg2);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.AddComponentParameter(__seq5, "ValueExpression", __arg5);
            __builder.AddComponentParameter(__seq6, "ChildContent", __arg6);
            __builder.CloseComponent();
        }
    }
}
