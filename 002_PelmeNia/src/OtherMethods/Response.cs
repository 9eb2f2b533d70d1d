/*
 * Holds an operation's status text, a message and per-key error messages.
 */
using System.Collections.Generic;
namespace PelmeNia.OtherMethods
{
    public class Response
    {
      
      public string Status { get; set; }
      public string Message { get; set; }
      public Dictionary<string, string> Errors { get; set; }
   
    }
}
