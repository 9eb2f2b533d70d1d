namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// One app with its modules, as picked on the business form.
    /// </summary>
    public class CsAppModuleWithApp
    {
        public string APPName { get; set; }
        public List<CsAppModulePick> Module { get; set; } = new List<CsAppModulePick>();
    }

    public class CsAppModulePick
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
