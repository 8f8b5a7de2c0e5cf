/*
 * Checks the car routes that need the fixture's Key headers: adding, listing, reading, changing
 * and deleting cars. Names come back in the language of the request header, and access is limited
 * to the car's own account.
 */
using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class CarTests(SiteFixture site)
{
    [Fact]
    public void CarsAreListedWithNamesInTheHeadersLanguage()
    {
        string accId = site.SignUp();
        // With only AccId, the required car fields are missing, so the result is 405.
        Assert.Equal("405", site.Post("carinfo/car", new { AccId = accId }, SiteFixture.Key).Status());
        string carId = site.AddCar(accId, "1กข 1234");

        // "EN" passes NameColumn's case-insensitive "en" test, so English names come back. The
        // later read without that header gets the Thai name.
        var english = site.Get("carinfo/cars/" + accId, [.. SiteFixture.Key, ("language", "EN")]).Result().GetProperty("Cars")[0];
        Assert.Equal("Bangkok", english.Str("ProvinceName"));
        Assert.Equal("Sedan", english.Str("CarTypeName"));
        Assert.Equal("First Insurance", english.Str("InsurerName"));
        Assert.Equal("กรุงเทพมหานคร", site.Get("carinfo/car/" + accId + "/" + carId, SiteFixture.Key).Result().Str("ProvinceName"));
    }

    [Fact]
    public void CarIsChangedAndDeletedOnlyByItsAccount()
    {
        string accId = site.SignUp();
        string carId = site.AddCar(accId, "2กข 2222");
        Assert.Equal("200", site.Post("carinfo/car", new { CarId = carId, AccId = accId, CarRegis = "2กข 2223", Brand = "Honda" }, SiteFixture.Key).Status());
        Assert.Equal("Honda", site.Get("carinfo/car/" + accId + "/" + carId, SiteFixture.Key).Result().Str("Brand"));
        // A fresh account cannot read another account's car and gets 404.
        Assert.Equal("404", site.Get("carinfo/car/" + site.SignUp() + "/" + carId, SiteFixture.Key).Status());

        // Without Key, the delete is refused with 401.
        Assert.Equal("401", site.Post("carinfo/delete_car", new { AccId = accId, CarId = carId }).Status());
        Assert.Equal("200", site.Post("carinfo/delete_car", new { AccId = accId, CarId = carId }, SiteFixture.Key).Status());
        Assert.Empty(site.Get("carinfo/cars/" + accId, SiteFixture.Key).Result().GetProperty("Cars").EnumerateArray());
        // Deleting again finds nothing and gives 404.
        Assert.Equal("404", site.Post("carinfo/delete_car", new { AccId = accId, CarId = carId }, SiteFixture.Key).Status());
    }
}
