namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// The apps mapped to a company for a user: each entry's Fk_App_Name is a project Id.
    /// </summary>
    public class CsAppUserMap
    {
        public string Fk_App_Name { get; set; }
        public List<CsAppUserMap> Apps { get; set; } = new List<CsAppUserMap>();
    }
}
