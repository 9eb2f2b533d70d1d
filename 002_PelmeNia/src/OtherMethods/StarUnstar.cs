/*
 * Holds star and unstar selections, with starred ids as pairs and unstarred ids as a list, plus
 * host, area, controller and creator.
 */
using System.Collections.Generic;

namespace PelmeNia.OtherMethods
{
    public class StarUnstar
    {
        public Dictionary<string, string> Id { get; set; }
        public List<string> UnStarId { get; set; }
        public string Host { get; set; }
        public string AreaName { get; set; }
        public string ControllerName { get; set; }
        public string CreatedBy { get; set; }
    }
}
