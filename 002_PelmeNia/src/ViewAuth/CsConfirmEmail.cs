/*
 * Groups plain string values for one user's email confirmation or change, with no validation
 * rules.
 */
namespace PelmeNia.ViewAuth;

public class CsConfirmEmail
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public string UserEmail { get; set; }
    public string UserNewEmail { get; set; }
    public string Code { get; set; }
    public string AccountStatus { get; set; }
}
