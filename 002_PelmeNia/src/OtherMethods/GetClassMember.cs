/*
 * Reflection helper over any class instance. GetPropertyDisplayName turns each public property of
 * the runtime type into an entry with its name, a label and a short type tag. GetPropertyName maps
 * each label to its property name. Both skip a fixed set of property names, and the two sets
 * differ. Labels come from DisplayNameAttribute, falling back to the property name when none is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel; 

 namespace PelmeNia.OtherMethods; 

/// <summary>
/// One searchable property. Value holds a type tag such as "string" or "int", not a data value.
/// </summary>
public class SearchDataDropDown
{
    public string PropertyName { get; set; }
    public string Value { get; set; }
    public string DisplayName { get; set; }

}
public class GetClassMember<C> where C : class
{
    

    /// <summary>
    /// Reads properties from tdata.GetType(), so a derived instance adds its own properties. A null
    /// tdata throws NullReferenceException.
    /// </summary>
    public List<SearchDataDropDown> GetPropertyDisplayName(C tdata)
    {
        //// get raw properties
        PropertyInfo[] members = tdata.GetType().GetProperties();
        List<SearchDataDropDown> Prolist = new List<SearchDataDropDown>();
        // use properties
        foreach (PropertyInfo member in members)
        {
            // The exclusion list is matched by exact name. Names the type lacks, such as PosId on
            // apipath, just never match.
            if (member.Name != "Id" && member.Name != "Label" && member.Name != "Remarks" && member.Name != "GlobalStatus" && member.Name != "SelectStatus" && member.Name != "VerifiedOn" && member.Name != "VerifiedBy"
                                    && member.Name != "ActiveStatus" && member.Name != "ActivatedOn" && member.Name != "ActivatedBy" && member.Name != "ModificationFrequency" 
                                    && member.Name != "PosId" && member.Name != "HotelId" && member.Name != "CompGroupId"
                                    && member.Name != "RowVersion")
            {
                //// member has a name and a type
                SearchDataDropDown pro = new SearchDataDropDown();
                // The false argument skips inherited attributes, so only a DisplayName declared on
                // this property is used.
                object[] attribs = member.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                
                if(attribs.Length > 0)
                {
                    pro.DisplayName = (attribs[0] as DisplayNameAttribute).DisplayName;

                }
                else
                {
                    pro.DisplayName = member.Name;
                }
                pro.PropertyName = member.Name;
                // The checks run in sequence, and each matches one exact type. For example, int?
                // gives "int" and DateTime gives "DateTime", while decimal?, long or byte[] leave
                // Value null.
                if (member.PropertyType == typeof(string))
                {
                    pro.Value = "string";
                }
                if (member.PropertyType == typeof(int?) || member.PropertyType == typeof(int))
                {
                    pro.Value = "int";
                }
                if (member.PropertyType == typeof(bool?) || member.PropertyType == typeof(bool))
                {
                    pro.Value = "bool";
                }
                if (member.PropertyType == typeof(DateTime?) || member.PropertyType == typeof(DateTime))
                {
                    pro.Value = "DateTime";
                }
                Prolist.Add(pro);
            }
        }
        return Prolist;
    }

    /// <summary>
    /// Unlike the method above, this one keeps Label and CompGroupId. It returns label to property
    /// name, for example "Business" to "CompId" on apipath.
    /// </summary>
    public Dictionary<string, string> GetPropertyName(C tdata)
    {
        //// get raw properties
        PropertyInfo[] members = tdata.GetType().GetProperties();
        Dictionary<string,string> Prolist = new Dictionary<string,string>();
        List<SearchDataDropDown> Prolist1 = new List<SearchDataDropDown>();
        // use properties
        foreach (PropertyInfo member in members)
        {
            if (member.Name != "Id" && member.Name != "Remarks" && member.Name != "GlobalStatus" && member.Name != "SelectStatus" && member.Name != "VerifiedOn" && member.Name != "VerifiedBy"
                                    && member.Name != "ActiveStatus" && member.Name != "ActivatedOn" && member.Name != "ActivatedBy" && member.Name != "ModificationFrequency" 
                                    && member.Name != "PosId" && member.Name != "HotelId"
                                    && member.Name != "RowVersion")
            {
                //// member has a name and a type
                object[] attribs = member.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                string? Display = null; ;
                if (attribs.Length > 0)
                {
                    Display = (attribs[0] as DisplayNameAttribute).DisplayName;

                }
                else
                {
                    Display = member.Name;
                }
             
                // Dictionary.Add throws ArgumentException when two kept properties produce the
                // same label, such as a DisplayName equal to another property's name.
                Prolist.Add(Display!, member.Name);
            }
        }
        return Prolist;
    }
}
