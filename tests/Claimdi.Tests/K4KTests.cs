/*
 * Walks the K4K flow between two accounts. Each side signs up, adds a car with an insurer and
 * requests a token; the tokens are then matched, and both sides accept. The final acceptance makes
 * linked tasks and mails a notice to the insurer. Other tests cover cancelling, resending the
 * notice, the policy check and the k4k profile check.
 */
using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class K4KTests(SiteFixture site)
{
    private string RequestToken(string accId, string carId) =>
        site.Post("k4k/request_k4k", new { AccId = accId, CarId = carId }, SiteFixture.Key).Result().Str("TokenId");

    /// <summary>
    /// One side of a claim: a new account, a car with the given registration and insurer, and that
    /// car's token.
    /// </summary>
    private (string Acc, string Car, string Token) Side(string registration, string insurerId)
    {
        string accId = site.SignUp();
        string carId = site.AddCar(accId, registration, insurerId: insurerId);
        return (accId, carId, RequestToken(accId, carId));
    }

    [Fact]
    public void BothSidesAcceptingMakesTheirTasksAndNotices()
    {
        var one = Side("4กข 1", "INS01");
        var two = Side("4กข 2", "INS02");
        Assert.Equal("405", site.Post("k4k/request_k4k", new { one.Acc }, SiteFixture.Key).Status());
        // Accepting before any match gives 409.
        Assert.Equal("409", site.Post("k4k/update_k4k_accept", new { TokenId = one.Token }, SiteFixture.Key).Status());

        var matched = site.Post("k4k/update_matching", new { TokenId = one.Token, MatchTokenId = two.Token }, SiteFixture.Key).Result();
        Assert.Equal(("MATCHED", two.Token), (matched.Str("Status"), matched.Str("MatchTokenId")));
        // Matching an already matched token again gives 409.
        Assert.Equal("409", site.Post("k4k/update_matching", new { TokenId = one.Token, MatchTokenId = two.Token }, SiteFixture.Key).Status());
        // The match is also visible from the other token.
        Assert.Equal(one.Token, site.Get("k4k/k4k_matching/" + two.Token, SiteFixture.Key).Result().Str("MatchTokenId"));
        Assert.Equal(two.Token, site.Post("k4k/k4k_matching_latest", new { AccId = two.Acc }, SiteFixture.Key).Result().Str("TokenId"));

        site.Post("k4k/update_k4k_accept", new { TokenId = one.Token }, SiteFixture.Key);
        // Clearing through either token keeps the status MATCHED but drops any acceptance already
        // given, here the acceptance by one.
        Assert.Equal("MATCHED", site.Post("k4k/clear_action_token", new { TokenId = two.Token }, SiteFixture.Key).Result().Str("Status"));
        Assert.False(site.Get("k4k/k4k_matching/" + one.Token, SiteFixture.Key).Result().GetProperty("IsAccept").GetBoolean());
        // One side accepting leaves the status MATCHED. The second acceptance gives ACCEPTED and a
        // TaskId.
        Assert.Equal("MATCHED", site.Post("k4k/update_k4k_accept", new { TokenId = one.Token }, SiteFixture.Key).Result().Str("Status"));
        var accepted = site.Post("k4k/update_k4k_accept", new { TokenId = two.Token }, SiteFixture.Key).Result();
        Assert.Equal("ACCEPTED", accepted.Str("Status"));

        var task = site.Get("k4k/task_by_owner/" + one.Token, SiteFixture.Key).Result();
        // One's task carries type K4K, its account and its registration.
        Assert.Equal(("K4K", one.Acc, "4กข 1"), (task.Str("TaskTypeId"), task.Str("AccId"), task.Str("CarRegis")));
        var detail = site.Get($"k4k/task_k4k_detail/{two.Acc}/{accepted.Str("TaskId")}", SiteFixture.Key).Result();
        // Two's task detail links to one's task as MatchTask. Its NoticeCode appears in the latest
        // mail to the second insurer's notice address.
        Assert.Equal(task.Str("TaskId"), detail.GetProperty("MatchTask").Str("TaskId"));
        Assert.Contains(detail.Str("NoticeCode"), site.LastMailTo("notice@second-insurance.example"));
    }

    [Fact]
    public void TestGetNoticeSendsTheNoticeAgain()
    {
        var one = Side("5กข 1", "INS01");
        var two = Side("5กข 2", "INS02");
        site.Post("k4k/update_matching", new { TokenId = one.Token, MatchTokenId = two.Token }, SiteFixture.Key);
        site.Post("k4k/update_k4k_accept", new { TokenId = one.Token }, SiteFixture.Key);
        string taskId = site.Post("k4k/update_k4k_accept", new { TokenId = two.Token }, SiteFixture.Key).Result().Str("TaskId");
        string first = site.Get("k4k/task_by_owner/" + two.Token, SiteFixture.Key).Result().Str("NoticeCode");

        site.Get("k4k/test_get_notice/" + taskId, SiteFixture.Key);
        string again = site.Get("k4k/task_by_owner/" + two.Token, SiteFixture.Key).Result().Str("NoticeCode");
        // Resending makes a new code and mails it.
        Assert.NotEqual(first, again);
        Assert.Contains(again, site.LastMailTo("notice@second-insurance.example"));
    }

    [Fact]
    public void CancelledTokenCannotBeMatched()
    {
        var one = Side("6กข 1", "INS01");
        var two = Side("6กข 2", "INS02");
        Assert.Equal("200", site.Post("k4k/cancel_token", new { TokenId = one.Token }, SiteFixture.Key).Status());
        // Cancelling twice gives 404. A cancelled token cannot be matched (409), and an unknown
        // token gives 404.
        Assert.Equal("404", site.Post("k4k/cancel_token", new { TokenId = one.Token }, SiteFixture.Key).Status());
        Assert.Equal("409", site.Post("k4k/update_matching", new { TokenId = one.Token, MatchTokenId = two.Token }, SiteFixture.Key).Status());
        Assert.Equal("404", site.Post("k4k/update_matching", new { TokenId = "no-such-token", MatchTokenId = two.Token }, SiteFixture.Key).Status());

        var three = Side("6กข 3", "INS01");
        site.Post("k4k/update_matching", new { TokenId = two.Token, MatchTokenId = three.Token }, SiteFixture.Key);
        site.Post("k4k/cancel_token", new { TokenId = three.Token }, SiteFixture.Key);
        // Cancelling three, which was two's partner, returns two to OPEN.
        Assert.Equal("OPEN", site.Get("k4k/k4k_matching/" + two.Token, SiteFixture.Key).Result().Str("Status"));
    }

    [Fact]
    public void PolicyCheckSaysWhyAPolicyDoesNotHold()
    {
        string accId = site.SignUp();
        string carId = site.AddCar(accId, "7กข 1");
        string ended = site.AddCar(accId, "7กข 2", "2020-01-01 00:00:00");
        string endsToday = site.AddCar(accId, "7กข 3", DateTime.Now.ToString("yyyy-MM-dd"));
        // A null Reason means the policy holds; otherwise the text says why it does not.
        string Reason(string car, string policyNo, string insurerId) =>
            site.Post("k4k/validate_policy", new { CarId = car, PolicyNo = policyNo, InsurerId = insurerId }, SiteFixture.Key).Result().GetProperty("Reason").GetString() ?? "valid";

        // The matching policy number here is "POL-" followed by the registration.
        Assert.Equal("valid", Reason(carId, "POL-7กข 1", "INS01"));
        Assert.Contains("policy number", Reason(carId, "POL-OTHER", "INS01"));
        Assert.Contains("insurer", Reason(carId, "POL-7กข 1", "INS02"));
        Assert.Contains("ended", Reason(ended, "POL-7กข 2", "INS01"));
        // A policy that ends today still holds, while one that ended on an earlier date does not.
        Assert.Equal("valid", Reason(endsToday, "POL-7กข 3", "INS01"));
    }

    [Fact]
    public void K4KProfileIsValidOnlyForTheAccountsCar()
    {
        string accId = site.SignUp();
        string carId = site.AddCar(accId, "8กข 1");
        var valid = site.Post("mtiintergration/validate_k4k_profile", new { AccId = accId, CarId = carId }).Result();
        Assert.True(valid.GetProperty("IsValid").GetBoolean());
        Assert.Equal("8กข 1", valid.GetProperty("Car").Str("CarRegis"));
        // Another account using the same car id gets IsValid false.
        Assert.False(site.Post("mtiintergration/validate_k4k_profile", new { AccId = site.SignUp(), CarId = carId }).Result().GetProperty("IsValid").GetBoolean());
    }
}
