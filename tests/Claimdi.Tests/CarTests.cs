using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class CarTests(SiteFixture site)
{
    [Fact]
    public void CarsAreListedWithNamesInTheHeadersLanguage()
    {
        string accId = site.SignUp();
        Assert.Equal("405", site.Post("carinfo/car", new { AccId = accId }).Status());
        string carId = site.AddCar(accId, "1กข 1234");

        var english = site.Get("carinfo/cars/" + accId, ("language", "EN")).Result().GetProperty("Cars")[0];
        Assert.Equal("Bangkok", english.Str("ProvinceName"));
        Assert.Equal("Sedan", english.Str("CarTypeName"));
        Assert.Equal("First Insurance", english.Str("InsurerName"));
        Assert.Equal("กรุงเทพมหานคร", site.Get("carinfo/car/" + accId + "/" + carId).Result().Str("ProvinceName"));
    }

    [Fact]
    public void CarIsChangedAndDeletedOnlyByItsAccount()
    {
        string accId = site.SignUp();
        string carId = site.AddCar(accId, "2กข 2222");
        Assert.Equal("200", site.Post("carinfo/car", new { CarId = carId, AccId = accId, CarRegis = "2กข 2223", Brand = "Honda" }).Status());
        Assert.Equal("Honda", site.Get("carinfo/car/" + accId + "/" + carId).Result().Str("Brand"));
        Assert.Equal("404", site.Get("carinfo/car/" + site.SignUp() + "/" + carId).Status());

        Assert.Equal("200", site.Post("carinfo/delete_car", new { AccId = accId, CarId = carId }).Status());
        Assert.Empty(site.Get("carinfo/cars/" + accId).Result().GetProperty("Cars").EnumerateArray());
        Assert.Equal("404", site.Post("carinfo/delete_car", new { AccId = accId, CarId = carId }).Status());
    }
}
