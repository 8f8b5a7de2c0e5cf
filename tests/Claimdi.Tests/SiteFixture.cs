/*
 * Runs the site for the tests by finding serve.sh above the test output folder, reserving two free
 * loopback ports and starting the script with them and a fresh temporary site folder. It then
 * polls until the database check answers. Tests call the site through Call and its Post, Get and
 * Upload wrappers, which send headers and parse every reply as JSON. Dispose kills the server's
 * process tree and removes the folder.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Claimdi.Tests;

/// <summary>
/// Binding the fixture to the "site" collection makes xUnit create one SiteFixture for all classes
/// in it and dispose it after the last.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture>
{
}

/// <summary>Starts the site with serve.sh on free loopback ports, on a fresh copy with an empty database, and calls it as the apps do.</summary>
public sealed class SiteFixture : IDisposable
{
    /// <summary>
    /// Header pair for protected endpoints; its secret is the one the secret_key endpoint hands to
    /// the API user.
    /// </summary>
    public static readonly (string, string)[] Key = { ("app_key", "APP_KEY_PLACEHOLDER_1"), ("secret_key", "claimdi-secret-key") };
    private readonly Process _server;
    /// <summary>
    /// Filled from two event handlers that may run on different threads, hence the lock on each
    /// append.
    /// </summary>
    private readonly StringBuilder _output = new();

    public HttpClient Client { get; }
    public string Site { get; } = Path.Combine(Path.GetTempPath(), "claimdi-" + Guid.NewGuid().ToString("N"));

    public SiteFixture()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the build output folder until the folder holding serve.sh is found.
        while (!File.Exists(Path.Combine(root, "serve.sh")))
            root = Path.GetDirectoryName(root)!;
        // Port 0 lets the OS pick free ports; both listeners are open at once so the two ports
        // differ, and they are stopped again so the server can bind them.
        var listeners = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
        Array.ForEach(listeners, l => l.Start());
        var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
        Array.ForEach(listeners, l => l.Stop());

        var start = new ProcessStartInfo("bash", Path.Combine(root, "serve.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["PORT"] = ports[0].ToString();
        start.Environment["BACKEND"] = ports[1].ToString();
        start.Environment["SITE"] = Site;
        _server = Process.Start(start)!;
        _server.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _server.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{ports[0]}/") };
        var deadline = DateTime.Now.AddMinutes(4);
        while (true)
        {
            try
            {
                // Until the server listens, connection failures surface from .Result as
                // AggregateException; the filter swallows them only before the deadline, so
                // afterwards the exception ends the wait.
                if (Client.GetAsync("master/checkservicedatabase").Result.IsSuccessStatusCode)
                    return;
            }
            catch (AggregateException) when (DateTime.Now < deadline)
            {
            }
            // Fails at once if the script has exited, reporting everything it printed.
            if (DateTime.Now > deadline || _server.HasExited)
                throw new InvalidOperationException("The site did not start:\n" + _output);
            Thread.Sleep(500);
        }
    }

    public void Dispose()
    {
        // Killing the whole tree also stops processes the script started, and waiting for exit
        // comes before the folder is deleted.
        _server.Kill(true);
        _server.WaitForExit();
        Directory.Delete(Site, true);
    }

    public JsonElement Call(HttpMethod method, string path, HttpContent? content, params (string Name, string Value)[] headers)
    {
        var request = new HttpRequestMessage(method, path) { Content = content };
        foreach (var header in headers)
            request.Headers.TryAddWithoutValidation(header.Name, header.Value);
        var response = Client.Send(request);
        // The body is parsed as JSON whatever its HTTP status, so a non-JSON reply throws here.
        return JsonDocument.Parse(response.Content.ReadAsStream()).RootElement;
    }

    public JsonElement Post(string path, object body, params (string, string)[] headers) =>
        Call(HttpMethod.Post, path, new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"), headers);

    public JsonElement Get(string path, params (string, string)[] headers) => Call(HttpMethod.Get, path, null, headers);

    /// <summary>Posts a multipart form with the test picture (or none) under the given content type.</summary>
    public JsonElement Upload(string path, string? contentType, params (string Name, string Value)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var field in fields)
            form.Add(new StringContent(field.Value), field.Name);
        if (contentType != null)
        {
            // The picture.jpg bytes go out under whatever content type the caller names, which
            // lets a test send a JPEG labelled image/png.
            var file = new ByteArrayContent(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "picture.jpg")));
            file.Headers.ContentType = new(contentType);
            form.Add(file, "file", "picture.jpg");
        }
        return Call(HttpMethod.Post, path, form);
    }

    public string SignUp()
    {
        // A random address makes each call a new account; the returned AccId identifies it in
        // later calls.
        return Post("user/signup", new { Email = Guid.NewGuid().ToString("N") + "@claimdi.test", Password = "pw-1", FirstName = "Somchai" }).Result().GetProperty("AccId").GetString()!;
    }

    public string AddCar(string accId, string registration, string policyEndDate = "2099-12-31 00:00:00", string insurerId = "INS01")
    {
        Post("carinfo/car", new { AccId = accId, CarRegis = registration, ProvinceId = "10", CarTypeId = "CT01", PolicyNo = "POL-" + registration, InsurerId = insurerId, PolicyEndDate = policyEndDate }, Key);
        // Re-reads the account's cars and picks the one with this registration to get its CarId;
        // First throws if the car was not stored.
        return Get("carinfo/cars/" + accId, Key).Result().GetProperty("Cars").EnumerateArray().First(c => c.Str("CarRegis") == registration).Str("CarId");
    }

    /// <summary>The decoded text of the latest mail to the address in the mail folder.</summary>
    public string? LastMailTo(string address)
    {
        var mail = new DirectoryInfo(Path.Combine(Site, "App_Data", "Mail")).GetFiles("*.eml").OrderBy(f => f.LastWriteTimeUtc)
            .Select(f => File.ReadAllText(f.FullName)).LastOrDefault(text => text.Contains("To: " + address));
        // Takes everything after the first blank line and decodes it as one base64 block of UTF-8
        // text.
        return mail == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(mail.Split("\r\n\r\n", 2)[1]));
    }
}

public static class JsonExtensions
{
    /// <summary>
    /// Reads the StatusCode string from the body, such as "200", which is separate from the HTTP
    /// status.
    /// </summary>
    public static string Status(this JsonElement e) => e.GetProperty("StatusCode").GetString()!;
    public static JsonElement Result(this JsonElement e) => e.GetProperty("Result");
    public static string Str(this JsonElement e, string name) => e.GetProperty(name).GetString()!;
}
