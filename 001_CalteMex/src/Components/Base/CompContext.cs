namespace CalteMex.Components.Base
{
    /// <summary>
    /// The company the circuit works in; BasePage sets it from the route's CompId.
    /// </summary>
    public class CompContext
    {
        public string Id { get; set; }
    }
}
