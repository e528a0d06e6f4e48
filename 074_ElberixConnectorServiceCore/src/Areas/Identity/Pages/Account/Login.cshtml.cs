/*
 * Shows a sign-in form and on post signs the user in through SignInManager with a session cookie,
 * then redirects.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Elberix.Connector.Service.Core.Areas.Identity.Pages.Account;

/// <summary>Sign-in of a user of this service with user name and password (cookie).</summary>
public class LoginModel(SignInManager<IdentityUser> signInManager) : PageModel
{
    [BindProperty]
    public string UserName { get; set; }

    [BindProperty]
    public string Password { get; set; }

    [BindProperty(SupportsGet = true)]
    public string ReturnUrl { get; set; }

    public void OnGet()
    {
    }

    public async Task<IActionResult> OnPostAsync()
    {
        // Null fields become empty strings; the cookie is not persistent and each failure counts
        // toward lockout.
        var result = await signInManager.PasswordSignInAsync(UserName ?? "", Password ?? "", false, lockoutOnFailure: true);
        if (!result.Succeeded)
        {
            ModelState.AddModelError(string.Empty, result.IsLockedOut ? "The account is locked." : "Wrong user name or password.");
            return Page();
        }
        // A ReturnUrl that is not local falls back to the site root.
        return LocalRedirect(Url.IsLocalUrl(ReturnUrl) ? ReturnUrl : "~/");
    }
}
