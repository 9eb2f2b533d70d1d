/*
 * Holds one signed-in user's session data: tokens, roles and claims, identity, company details,
 * time zone and theme.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace PelmeNia.OtherMethods
{
    public class CsLoginCookies
    {
        public string? Token { get; set; }
        public string? AccessToken { get; set; }
        public IList<string>? Roles { get; set; }
        public List<Claim>? Claims { get; set; }
        /// <summary>
        /// Expiration and ParentCompany are non-nullable, so they default to DateTime.MinValue and
        /// false when no value is set.
        /// </summary>
        public DateTime Expiration { get; set; }
        public string? UserId { get; set; }
        public string? UserName { get; set; }
        public string? UserEmail { get; set; }
        public string? CompanyId { get; set; }
        public string? CompanyName { get; set; }
        public string? UserType { get; set; }
        public string? CompLogo { get; set; }
        public bool? VerifiedStatus { get; set; }
        public bool ParentCompany { get; set; }
        public string? Timezone { get; set; }
        public string? CompanyGroupId { get; set; }
        public int? TokenExpiration { get; set; }
        public List<string>? CyList { get; set; }
        public string? UserThemeMain { get; set; }
    }
}
