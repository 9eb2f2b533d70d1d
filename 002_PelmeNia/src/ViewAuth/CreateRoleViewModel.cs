/*
 * Pairs an Id with a role Name; only Name is Required, so Id may be null.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth
{
    public class CreateRoleViewModel
    {
        public string Id { get; set; }
        [Required(ErrorMessage = "Role Name is Required")]
        [DisplayName("Role_Name")]
        public string Name { get; set; }
    }

}
