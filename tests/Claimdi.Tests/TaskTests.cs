/*
 * Checks the task endpoints end to end: inspection and cargo tasks are created under freshly
 * signed-up accounts, changed, moved to WAIT_APPROVE, given pictures, listed and linked by QR
 * scan. Most calls send SiteFixture.Key and read results back through the detail endpoints, so
 * tests check what the site stored rather than only the reply to a change. Each test signs up its
 * own accounts, keeping tasks of different tests apart on the shared server.
 */
using System.Text.Json;
using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class TaskTests(SiteFixture site)
{
    /// <summary>
    /// Creates an inspection task with fixed car data and returns its TaskId; the path parameter
    /// lets a test pick another channel's add endpoint.
    /// </summary>
    private string AddInspection(string accId, string path = "inspection/add_task_inspection") =>
        site.Post(path, new { AccId = accId, CarRegis = "3กข 3333", ProvinceId = "50", CarTypeId = "CT03", InsurerId = "INS02" }, SiteFixture.Key).Result().Str("TaskId");

    /// <summary>
    /// Detail URLs end in the account id and task id, so one helper serves inspection and cargo
    /// details.
    /// </summary>
    private JsonElement Detail(string path, string accId, string taskId) => site.Get(path + accId + "/" + taskId, SiteFixture.Key);

    [Fact]
    public void InspectionTaskIsAddedUpdatedAndShown()
    {
        string accId = site.SignUp();
        string taskId = AddInspection(accId);
        var detail = Detail("inspection/task_inspection_detail/", accId, taskId).Result();
        Assert.Equal(("NEW", "ClaimDi", "3กข 3333"), (detail.Str("Status"), detail.Str("Channel"), detail.Str("CarRegis")));

        var update = new { TaskId = taskId, AccId = accId, CarRegis = "3กข 3334" };
        Assert.Equal("200", site.Post("inspection/update_task_inspection", update, SiteFixture.Key).Status());
        Assert.Equal("3กข 3334", Detail("inspection/task_inspection_detail/", accId, taskId).Result().Str("CarRegis"));
        // An unknown task id and a task read under another account both give 404.
        Assert.Equal("404", site.Post("inspection/update_task_inspection", new { TaskId = "no-such-task", AccId = accId, CarRegis = "x" }, SiteFixture.Key).Status());
        Assert.Equal("404", Detail("inspection/task_inspection_detail/", site.SignUp(), taskId).Status());
    }

    [Fact]
    public void InspectionChannelsAreRecorded()
    {
        string accId = site.SignUp();
        string taskId = AddInspection(accId, "inspection/add_task_inspection_quavemex");
        Assert.Equal("Quavemex", Detail("inspection/task_inspection_detail/", accId, taskId).Result().Str("Channel"));
        // Updating through the SharePoint endpoint rewrites the channel stored at creation.
        site.Post("inspection/update_task_inspection_sharepoint", new { TaskId = taskId, AccId = accId, CarRegis = "x" }, SiteFixture.Key);
        Assert.Equal("SharePoint", Detail("inspection/task_inspection_detail/", accId, taskId).Result().Str("Channel"));
    }

    [Fact]
    public void TaskMovesToWaitApprove()
    {
        string accId = site.SignUp();
        string taskId = AddInspection(accId);
        // Another account cannot move the task; only the owner gets 200 and the new status.
        Assert.Equal("404", site.Post("inspection/update_status_wait_approve", new { AccId = site.SignUp(), TaskId = taskId }, SiteFixture.Key).Status());
        Assert.Equal("200", site.Post("inspection/update_status_wait_approve", new { AccId = accId, TaskId = taskId }, SiteFixture.Key).Status());
        Assert.Equal("WAIT_APPROVE", Detail("inspection/task_inspection_detail/", accId, taskId).Result().Str("Status"));
    }

    [Fact]
    public void CargoClaimIsAnNaTask()
    {
        string accId = site.SignUp();
        var claim = new { AccId = accId, AccidentDate = "2026-12-09 08:30:00", AccidentDesc = "Boxes fell", PolicyNo = "CG-1", InsurerId = "INS01" };
        // A body holding only AccId fails validation, while the claim with accident date, policy
        // and insurer is accepted.
        Assert.Equal("405", site.Post("cargo/add_task_cargo", new { AccId = accId }, SiteFixture.Key).Status());
        string taskId = site.Post("cargo/add_task_cargo", claim, SiteFixture.Key).Result().Str("TaskId");
        // The update repeats the claim with a changed description; with copies it below, replacing
        // only TaskId for the unknown-task case.
        var update = new { TaskId = taskId, claim.AccId, claim.AccidentDate, AccidentDesc = "Boxes broke", claim.PolicyNo, claim.InsurerId };
        Assert.Equal("200", site.Post("cargo/update_task_cargo", update, SiteFixture.Key).Status());
        Assert.Equal("404", site.Post("cargo/update_task_cargo", update with { TaskId = "no-such-task" }, SiteFixture.Key).Status());
        site.Post("cargo/update_status_wait_approve", new { AccId = accId, TaskId = taskId }, SiteFixture.Key);

        var detail = Detail("cargo/task_cargo_detail/", accId, taskId).Result();
        // The stored cargo task reads as type NA, with the status and description from the later
        // calls.
        Assert.Equal(("NA", "WAIT_APPROVE", "Boxes broke"), (detail.Str("TaskTypeId"), detail.Str("Status"), detail.Str("AccidentDesc")));
    }

    [Fact]
    public void PictureIsUploadedToItsTask()
    {
        string accId = site.SignUp();
        string taskId = AddInspection(accId);
        var upload = site.Upload("taskinfo/upload_image", "image/jpeg", ("task_id", taskId), ("picture_type_id", "PT01"), ("picture_date_taken", "2026-12-01 10:00:00"));
        long pictureId = upload.Result().GetProperty("PictureId").GetInt64();
        var picture = Detail("inspection/task_inspection_detail/", accId, taskId).Result().GetProperty("Pictures")[0];
        // The taken date comes back in the same format it was sent.
        Assert.Equal((pictureId, "2026-12-01 10:00:00"), (picture.GetProperty("PictureId").GetInt64(), picture.Str("PictureTakenDate")));
        Assert.StartsWith("ImageInspection/" + taskId, picture.Str("PicturePath"));
        // PicturePath is relative to App_Data/Images inside the site folder, where the file must
        // exist.
        Assert.True(File.Exists(Path.Combine(site.Site, "App_Data", "Images", picture.Str("PicturePath"))));

        var licence = site.Upload("taskinfo/upload_image", "image/jpeg", ("task_id", taskId), ("picture_type_id", "PT05"));
        var again = site.Upload("taskinfo/upload_image", "image/jpeg", ("task_id", taskId), ("picture_type_id", "PT05"));
        // A second PT05 upload returns the same PictureId, so that type replaces its picture
        // instead of adding one.
        Assert.Equal(licence.Result().GetProperty("PictureId").GetInt64(), again.Result().GetProperty("PictureId").GetInt64());
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "picture.jpg")),
            File.ReadAllBytes(Path.Combine(site.Site, "App_Data", "Images", Detail("inspection/task_inspection_detail/", accId, taskId).Result().GetProperty("Pictures")[1].Str("PicturePath"))));
    }

    [Fact]
    public void PictureUploadChecksItsInput()
    {
        string taskId = AddInspection(site.SignUp());
        // No file gives 405, a non-JPEG content type 406, a missing task_id 405, and an unknown
        // task 404.
        Assert.Equal("405", site.Upload("taskinfo/upload_image", null, ("task_id", taskId)).Status());
        Assert.Equal("406", site.Upload("taskinfo/upload_image", "image/png", ("task_id", taskId)).Status());
        Assert.Equal("405", site.Upload("taskinfo/upload_image", "image/jpeg", ("picture_type_id", "PT01")).Status());
        Assert.Equal("404", site.Upload("taskinfo/upload_image", "image/jpeg", ("task_id", "no-such-task")).Status());
    }

    [Fact]
    public void CargoPictureGoesToTheClaimFolder()
    {
        string accId = site.SignUp();
        // AccidentDesc may be left out when creating a cargo task.
        string taskId = site.Post("cargo/add_task_cargo", new { AccId = accId, AccidentDate = "2026-12-09 08:30:00", PolicyNo = "CG-2", InsurerId = "INS01" }, SiteFixture.Key).Result().Str("TaskId");
        site.Upload("taskinfo/upload_image", "image/jpeg", ("task_id", taskId), ("picture_type_id", "PT01"));
        // Cargo task pictures are filed under ImageClaim/ rather than ImageInspection/.
        Assert.StartsWith("ImageClaim/", Detail("cargo/task_cargo_detail/", accId, taskId).Result().GetProperty("Pictures")[0].Str("PicturePath"));
    }

    [Fact]
    public void TaskListShowsTheSearchedTasksAndTheirUploadFlag()
    {
        string accId = site.SignUp();
        string taskId = AddInspection(accId);
        site.Post("cargo/add_task_cargo", new { AccId = accId, AccidentDate = "2026-12-09 08:30:00", PolicyNo = "CG-3", InsurerId = "INS01" }, SiteFixture.Key);
        // This call carries no key headers and still succeeds.
        Assert.Equal("200", site.Post("taskinfo/update_flag_upload_image", new { TaskId = taskId, IsUploadPicture = true }).Status());

        // Filtering by INS leaves only the inspection task; the language header makes the province
        // name come back in English.
        var tasks = site.Post("taskinfo/tasks", new { AccId = accId, TaskTypeId = "INS" }, ("language", "EN")).Result().GetProperty("Tasks");
        Assert.Equal(1, tasks.GetArrayLength());
        Assert.True(tasks[0].GetProperty("IsUploadPicture").GetBoolean());
        Assert.Equal("Chiang Mai", tasks[0].Str("ProvinceName"));
        // Without a type filter both of the account's tasks are listed.
        Assert.Equal(2, site.Post("taskinfo/tasks", new { AccId = accId }).Result().GetProperty("Tasks").GetArrayLength());
    }

    [Fact]
    public void ScannedTaskIsLinkedAndItsVehicleAdded()
    {
        string taskId = AddInspection(site.SignUp());
        string biker = site.SignUp();
        // The task id itself serves as the QR code; an id with no task gives 404.
        Assert.Equal("200", site.Post("taskbikeinfo/scan_task_qrcode", new { AccId = biker, QRCode = taskId }).Status());
        Assert.Equal("404", site.Post("taskbikeinfo/scan_task_qrcode", new { AccId = biker, QRCode = "no-such-task" }).Status());

        string cargoId = site.Post("cargo/add_task_cargo", new { AccId = biker, AccidentDate = "2026-12-09 08:30:00", PolicyNo = "CG-3", InsurerId = "INS01" }, SiteFixture.Key).Result().Str("TaskId");
        Assert.Equal("200", site.Post("taskbikeinfo/scan_task_qrcode", new { AccId = biker, QRCode = cargoId }).Status());

        // Single proves the two scans added exactly one car, with the inspection task's
        // registration, so the cargo scan added none.
        Assert.Equal("3กข 3333", site.Get("carinfo/cars/" + biker, SiteFixture.Key).Result().GetProperty("Cars").EnumerateArray().Single().Str("CarRegis"));
        // Both scanned tasks appear in the biker's list.
        Assert.Equal(2, site.Get("taskbikeinfo/tasks/" + biker).Result().GetProperty("Tasks").GetArrayLength());
        Assert.Equal(taskId, site.Get($"taskbikeinfo/task?acc_id={biker}&task_id={taskId}").Result().Str("TaskId"));
        // Reading a scanned task with another account's id gives 404.
        Assert.Equal("404", site.Get($"taskbikeinfo/task?acc_id={site.SignUp()}&task_id={taskId}").Status());
    }
}
