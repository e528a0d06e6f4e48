/*
 * Lets a signed-in user change the password by giving the old and the new one; UserManager's
 * errors appear on the page, and a success refreshes the sign-in and shows a message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Elberix.Connector.Service.Core.Areas.Identity.Pages.Account;

/// <summary>Lets the signed-in user replace the password (the admin's first one is random).</summary>
[Authorize]
public class ManageModel(UserManager<IdentityUser> userManager, SignInManager<IdentityUser> signInManager) : PageModel
{
    [BindProperty]
    public string OldPassword { get; set; }

    [BindProperty]
    public string NewPassword { get; set; }

    public string Message { get; set; }

    public void OnGet()
    {
    }

    public async Task<IActionResult> OnPostAsync()
    {
        var user = await userManager.GetUserAsync(User);
        var result = await userManager.ChangePasswordAsync(user!, OldPassword ?? "", NewPassword ?? "");
        if (!result.Succeeded)
        {
            foreach (var error in result.Errors)
                ModelState.AddModelError(string.Empty, error.Description);
            return Page();
        }
        // Changing the password updates the security stamp, so the sign-in cookie is issued again
        // to keep the current session valid.
        await signInManager.RefreshSignInAsync(user!);
        Message = "The password was changed.";
        return Page();
    }
}
