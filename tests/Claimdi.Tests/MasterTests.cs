/*
 * Exercises the authentication and master-data endpoints on the one running site. Most assertions
 * read the StatusCode string inside the response body rather than the HTTP status, then check
 * fields of its Result object.
 */
using System.Globalization;
using System.Text.Json;
using Xunit;

namespace Claimdi.Tests;

/// <summary>
/// Joining the collection gives these tests the same SiteFixture instance as TaskTests, so one
/// server serves both classes and xUnit does not run their tests in parallel.
/// </summary>
[Collection("site")]
public class MasterTests(SiteFixture site)
{
    [Fact]
    public void SecretKeyIsGivenOnlyToTheApiUser()
    {
        (string, string) user = ("user_key", "claimdi-api-user"), app = ("app_key", "APP_KEY_PLACEHOLDER_1");
        // The three values travel as request headers; with the right password the API user
        // receives the secret that SiteFixture.Key later sends.
        var answer = site.Get("authentication/secret_key", user, app, ("password", "claimdi-api-password"));
        Assert.Equal("200", answer.Status());
        Assert.Equal("claimdi-secret-key", answer.Result().Str("token"));

        // Leaving out the password header is an input error (405) whose message names the field.
        var missing = site.Get("authentication/secret_key", user, app);
        Assert.Equal("405", missing.Status());
        Assert.Contains("password", missing.Str("Message"));

        // A wrong password gives 401, and the token property is still present but null.
        var wrong = site.Get("authentication/secret_key", user, app, ("password", "wrong"));
        Assert.Equal("401", wrong.Status());
        Assert.Equal(JsonValueKind.Null, wrong.Result().GetProperty("token").ValueKind);
    }

    [Fact]
    public void SyncChecksEachAppsVersionAndReturnsTheMasterLists()
    {
        // An older iOS version gets 409, yet the test still expects the car and picture type lists
        // in Result.
        var old = site.Post("master/sync", new { DeviceType = "iOS", Version = "1.9.9" });
        Assert.Equal("409", old.Status());
        Assert.Contains(old.Result().GetProperty("CarTypes").EnumerateArray(), t => t.Str("Id") == "CT01");
        Assert.Contains(old.Result().GetProperty("PictureTypes").EnumerateArray(), t => t.Str("Id") == "PT05");

        Assert.Equal("200", site.Post("master/sync", new { DeviceType = "android", Version = "2.0.0" }).Status());
        Assert.Equal("200", site.Post("master/sync", new { DeviceType = "iOS", Version = "10.0" }).Status());
        Assert.Equal("200", site.Post("master/sync_quavemex", new { DeviceType = "iOS", Version = "1.0.0" }).Status());
        Assert.Equal("409", site.Post("master/sync_cpy", new { DeviceType = "android", Version = "0.9.0" }).Status());
    }

    [Fact]
    public void WordByLanguageReadsTheResourceFilesChangedAfterTheCriteria()
    {
        var words = site.Post("master/word_by_language", new { Language = "EN" }).Result();
        var report = words.GetProperty("ReportClaimDi");
        Assert.Equal(17, report.EnumerateObject().Count());
        Assert.Equal("หมายเลขทะเบียน", report.Str("lb_car_regis"));
        Assert.Empty(words.GetProperty("Garage").EnumerateObject());

        // A criteria one day ahead means no resource file changed later, so the section is null;
        // the reply's Criteria must be the server's current time, within five minutes either way.
        var later = site.Post("master/word_by_language", new { Language = "TH", Criteria = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") }).Result();
        Assert.Equal(JsonValueKind.Null, later.GetProperty("ReportClaimDi").ValueKind);
        var criteria = DateTime.ParseExact(later.Str("Criteria"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        Assert.InRange(criteria, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
    }

    [Fact]
    public void CheckServiceDatabaseSeesTheCarTypes()
    {
        Assert.Equal("ok", site.Get("master/checkservicedatabase").GetString());
    }

    [Fact]
    public void K4KInspectionAndCargoNeedTheKeys()
    {
        foreach (var path in new[] { "k4k/request_k4k", "inspection/add_task_inspection", "cargo/add_task_cargo" })
        {
            // Bad keys are refused with 401, while the correct keys with an empty body pass that
            // check and fail input validation with 405.
            Assert.Equal("401", site.Post(path, new { }, ("app_key", "APP_KEY_PLACEHOLDER_2"), ("secret_key", "wrong")).Status());
            Assert.Equal("405", site.Post(path, new { }, SiteFixture.Key).Status());
        }
    }
}
