/*
 * Holds the id, the action name and the optional verifier, activator and company id for one verify
 * or activate action.
 */
using Newtonsoft.Json;

namespace PelmeNia.OtherMethods
{
    public class VerNActViewModel
    {
        public string Id { get; set; }
        public string ActionName { get; set; }
        public string? VerifiedBy { get; set; }
        public string? ActivatedBy { get; set; }
        public string? CompId { get; set; }
    }


}
