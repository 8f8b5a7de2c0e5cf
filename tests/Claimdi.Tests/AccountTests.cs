/*
 * Exercises the account routes end to end through the SiteFixture shared by the "site" collection.
 * Each test posts JSON and reads the status code as a string, along with the fields of the result.
 * Because the database is shared, tests make their own e-mails from new GUIDs, so they do not
 * collide on the e-mail check.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class AccountTests(SiteFixture site)
{
    /// <summary>
    /// 32 hex digits plus a fixed domain, unique per call.
    /// </summary>
    private static string NewEmail() => Guid.NewGuid().ToString("N") + "@claimdi.test";

    [Fact]
    public void SignUpThenSignInWithThePassword()
    {
        string email = NewEmail();
        var signup = site.Post("user/signup", new { Email = email, Password = "pw-1", FirstName = "Somchai" });
        Assert.Equal("200", signup.Status());
        // The same address through the Cpy route gives 409, because the duplicate check spans all
        // app variants.
        Assert.Equal("409", site.Post("user/signup_cpy", new { Email = email, Password = "pw-2", FirstName = "Other" }).Status());
        // FirstName is left out, so the Required check gives 405.
        Assert.Equal("405", site.Post("user/signup", new { Email = NewEmail(), Password = "pw-1" }).Status());

        var signin = site.Post("user/signin", new { Email = email, Password = "pw-1" });
        Assert.Equal(signup.Result().Str("AccId"), signin.Result().Str("AccId"));
        Assert.Equal("401", site.Post("user/signin", new { Email = email, Password = "wrong" }).Status());
        // The unsalted lowercase hex digest of the password, in the form Hash produces. It must
        // not appear anywhere in the raw database file.
        string unsalted = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("pw-1"))).ToLowerInvariant();
        Assert.DoesNotContain(unsalted, File.ReadAllText(Path.Combine(site.Site, "App_Data", "claimdi.db")));
    }

    [Fact]
    public void SignUpVariantsRecordTheirApp()
    {
        var quavemex = site.Post("user/signup_quavemex", new { Email = NewEmail(), Password = "pw", FirstName = "Q" }).Result().Str("AccId");
        var cpy = site.Post("user/signup_cpy", new { Email = NewEmail(), Password = "pw", FirstName = "C" }).Result().Str("AccId");
        // The quavemex route stores App "Fenrifen".
        Assert.Equal("Fenrifen", site.Get("user/" + quavemex).Result().Str("App"));
        Assert.Equal("Cpy", site.Get("user/" + cpy).Result().Str("App"));
    }

    [Fact]
    public void FacebookAndLineIdsMakeTheirAccountOnce()
    {
        string facebookId = Guid.NewGuid().ToString("N");
        var first = site.Post("user/signin_by_facebook", new { FacebookId = facebookId, Email = NewEmail() }).Result().Str("AccId");
        // A second call without an e-mail finds the account by FacebookId alone.
        Assert.Equal(first, site.Post("user/signin_by_facebook", new { FacebookId = facebookId }).Result().Str("AccId"));
        // Reusing the same id string as a LineId makes a separate account, because the lookup
        // column differs.
        var line = site.Post("user/signin_by_line", new { LineId = facebookId }).Result().Str("AccId");
        Assert.NotEqual(first, line);
        Assert.Equal(line, site.Post("user/signin_by_line", new { LineId = facebookId }).Result().Str("AccId"));
        string taken = NewEmail();
        site.Post("user/signup", new { Email = taken, Password = "pw", FirstName = "S" });
        // An e-mail that is already signed up blocks a new Line account with 409.
        Assert.Equal("409", site.Post("user/signin_by_line", new { LineId = Guid.NewGuid().ToString("N"), Email = taken }).Status());
    }

    [Fact]
    public void UserInfoIsSavedAndRead()
    {
        string accId = site.SignUp();
        // LastName is omitted; the test checks only FirstName and Tel.
        Assert.Equal("200", site.Post("user/save_user_info", new { AccId = accId, FirstName = "Somsak", Tel = "0812345678" }).Status());
        var info = site.Get("user/" + accId).Result();
        Assert.Equal("Somsak", info.Str("FirstName"));
        Assert.Equal("0812345678", info.Str("Tel"));
        Assert.Equal("404", site.Get("user/no-such-account").Status());
        // An unknown AccId gives 404 both for reading and for saving.
        Assert.Equal("404", site.Post("user/save_user_info", new { AccId = "no-such-account" }).Status());
    }

    [Fact]
    public void ChangePasswordChecksTheOldOne()
    {
        string email = NewEmail();
        string accId = site.Post("user/signup", new { Email = email, Password = "pw-1", FirstName = "S" }).Result().Str("AccId");
        Assert.Equal("401", site.Post("user/change_password", new { AccId = accId, OldPassword = "wrong", NewPassword = "pw-2" }).Status());
        Assert.Equal("200", site.Post("user/change_password", new { AccId = accId, OldPassword = "pw-1", NewPassword = "pw-2" }).Status());
        // After the change, only the new password signs in.
        Assert.Equal("200", site.Post("user/signin", new { Email = email, Password = "pw-2" }).Status());
        Assert.Equal("401", site.Post("user/signin", new { Email = email, Password = "pw-1" }).Status());
    }

    [Fact]
    public void ProfilePictureIsSavedAndLinked()
    {
        string accId = site.SignUp();
        // The upload route takes a JPEG and returns a file name under App_Data/Images, which also
        // becomes the profile's ImageLink. A PNG is expected to get 406.
        var upload = site.Upload("user/upload_image", "image/jpeg", ("acc_id", accId));
        string link = upload.Result().Str("ImageLink");
        Assert.True(File.Exists(Path.Combine(site.Site, "App_Data", "Images", link)));
        Assert.Equal(link, site.Get("user/" + accId).Result().Str("ImageLink"));
        Assert.Equal("406", site.Upload("user/upload_image", "image/png", ("acc_id", accId)).Status());
    }

    [Fact]
    public void ForgotPasswordMailsANewPasswordThatSignsIn()
    {
        string email = NewEmail();
        site.Post("user/signup", new { Email = email, Password = "pw-1", FirstName = "S" });
        Assert.Equal("200", site.Post("user/forgot_password", new { Email = email }).Status());
        // The new password is the text after the last ": " in the latest mail.
        string password = site.LastMailTo(email)!.Split(": ").Last().Trim();
        Assert.Equal("200", site.Post("user/signin", new { Email = email, Password = password }).Status());
        // The first sign-in made the mailed password the account's own, so a second reset does not
        // stop it from working.
        Assert.Equal("200", site.Post("user/forgot_password", new { Email = email }).Status());
        Assert.Equal("200", site.Post("user/signin", new { Email = email, Password = password }).Status());
        Assert.Equal("404", site.Post("user/forgot_password", new { Email = NewEmail() }).Status());
    }

    [Fact]
    public void VerifyEmailMailsTheAddress()
    {
        string email = NewEmail();
        site.Post("user/signup", new { Email = email, Password = "pw-1", FirstName = "Somchai" });
        Assert.Equal("200", site.Post("user/verify_email", new { Email = email }).Status());
        Assert.Contains(email, site.LastMailTo(email));
        Assert.Equal("404", site.Post("user/verify_email", new { Email = NewEmail() }).Status());
    }

    [Fact]
    public void DeviceIsSubscribedThenSignedOut()
    {
        string accId = site.SignUp();
        // Subscribe succeeds with a token and gives 405 without one. Signing out works once, then
        // gives 404.
        Assert.Equal("200", site.Post("user/Subscribe", new { AccId = accId, Token = "device-1", DeviceType = "iOS" }).Status());
        Assert.Equal("405", site.Post("user/Subscribe", new { AccId = accId }).Status());
        Assert.Equal("200", site.Post("user/signout", new { accId, token = "device-1" }).Status());
        Assert.Equal("404", site.Post("user/signout", new { accId, token = "device-1" }).Status());
    }
}
