/*
 * Has the same six plain string properties as CsUserComp and no attributes, so values copy across
 * field for field.
 */
namespace PelmeNia.ViewAuth;

public class CsUserDefault
{
    public string Id { get; set; }
    public string Fk_AspNetUsers_FullName { get; set; }
    public string Fk_Cy_Company_Name { get; set; }
    public string Fk_Ps_Pos_Name { get; set; }
    public string Fk_Hl_Hotel_Name { get; set; }
    public string Fk_Cy_CompanyGroup_Name { get; set; }
}
