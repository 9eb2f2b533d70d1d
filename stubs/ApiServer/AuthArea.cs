// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Net;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>The plain sign-in page, the single sign-on handoff, token refresh and password change.</summary>
public sealed class AuthArea : IApiArea
{
    public void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("/signin", (string? returnUrl) => Page(returnUrl, null)).AllowAnonymous();

        app.MapPost("/signin", async (HttpContext ctx, TokenService tokens) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            var returnUrl = form["returnUrl"].ToString();
            var user = tokens.CheckPassword(form["userName"].ToString(), form["password"].ToString());
            if (user == null) return Page(returnUrl, "Invalid user name or password.");
            var sso = tokens.NewHandoff(user.Str("Id")!);
            var baseUrl = string.IsNullOrWhiteSpace(returnUrl) ? "/" : returnUrl.EndsWith('/') ? returnUrl : returnUrl + "/";
            return Results.Redirect($"{baseUrl}appsview/{Uri.EscapeDataString(TokenService.CompanyOf(user))}?sso={sso}");
        }).AllowAnonymous().DisableAntiforgery();

        // One-time handoff token → CsLoginCookies (no bearer).
        app.MapGet("Account/BrLoginByHandoff/{token}", (string token, TokenService tokens) =>
        {
            var user = tokens.FindUser(tokens.ConsumeHandoff(token));
            return user == null ? Json.Message("Invalid or used token.", 401) : Results.Json(tokens.LoginCookies(user));
        }).AllowAnonymous();

        // A new one-time handoff token for the caller, as a JSON string.
        app.MapGet("Account/BrGetHandoffToken", (HttpContext ctx, TokenService tokens) =>
            tokens.FindUser(ctx.CallerId()) == null ? Json.Message("NotFound", 404) : Results.Json(tokens.NewHandoff(ctx.CallerId())));

        IResult Refresh(HttpContext ctx, TokenService tokens) =>
            tokens.FindUser(ctx.CallerId()) is { } u ? Results.Json(tokens.LoginCookies(u)) : Json.Message("NotFound", 404);
        app.MapGet("account/BrRefreshMeWe", Refresh);
        app.MapGet("Account/RefreshMeWe", Refresh);

        app.MapPost("Account/ChangePassword", async (HttpContext ctx, DataStore db) =>
        {
            var body = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            string oldPw = body.Str("oldPassword") ?? "", newPw = body.Str("newPassword") ?? "", confirm = body.Str("confirmPassword") ?? "";
            lock (db.Lock)
            {
                if (!db.Passwords.TryGetValue(ctx.CallerId(), out var current) || current != oldPw)
                    return Json.Message("Old password is wrong.", 400);
                if (newPw.Length == 0 || newPw != confirm)
                    return Json.Message("Passwords do not match.", 400);
                db.Passwords[ctx.CallerId()] = newPw;
            }
            return Json.Message("Done");
        });
    }

    private static IResult Page(string? returnUrl, string? error)
    {
        var enc = (string? s) => WebUtility.HtmlEncode(s ?? "");
        var html = $"""
            <!DOCTYPE html>
            <html lang="en"><head><meta charset="utf-8"><title>Sign in</title>
            <style>body{"{"}font-family:sans-serif;max-width:22rem;margin:4rem auto{"}"} label,input,button{"{"}display:block;width:100%;margin:.4rem 0{"}"} .error{"{"}color:#b00020{"}"}</style>
            </head><body>
            <h1>Sign in</h1>
            {(error == null ? "" : $"<p class=\"error\" id=\"error\">{enc(error)}</p>")}
            <form method="post" action="signin">
              <label for="userName">User name or email</label>
              <input id="userName" name="userName" type="text" autocomplete="username" required>
              <label for="password">Password</label>
              <input id="password" name="password" type="password" autocomplete="current-password" required>
              <input type="hidden" name="returnUrl" value="{enc(returnUrl)}">
              <button type="submit">Sign in</button>
            </form>
            </body></html>
            """;
        return Results.Content(html, "text/html; charset=utf-8");
    }
}
