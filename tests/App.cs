/*
 * Runs the program in memory for tests, each App on its own SQLite file that the program creates
 * and seeds on first use. It offers helpers to register and sign in the sample patient, to read or
 * change the database directly, and to parse JSON replies. Dispose removes the file, so each test
 * wraps its App in using.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using HealthyPlusModel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace PatientUserService.Tests;

/// <summary>
/// The program on a new SQLite database loaded from stubs/clinic.sql through the SeedFile setting.
/// </summary>
public sealed class App : WebApplicationFactory<Program>
{
    public const string Mobile = "01012345678", Password = "Secret#123";
    /// <summary>
    /// Two days after today, computed once when the type loads, so every test in a run books the
    /// same future date; a run on a Monday gives that week's Wednesday.
    /// </summary>
    public static readonly string Day = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
    /// <summary>
    /// A new GUID per App keeps tests that run in parallel off a shared file.
    /// </summary>
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), $"backend-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // These settings override the app's configuration: the connection string name that Program
        // asks for, and the SeedFile path that it seeds from.
        builder.UseSetting("ConnectionStrings:HealthyPlus", $"Data Source={dbPath}");
        builder.UseSetting("SeedFile", Path.Combine(AppContext.BaseDirectory, "clinic.sql"));
    }

    public HttpClient Anonymous(int clinicId = 1)
    {
        var client = CreateClient();
        // Program passes no clinic to the open routes, so the tests send the clinic number in a
        // ClinicId header with each request.
        client.DefaultRequestHeaders.Add("ClinicId", clinicId.ToString());
        return client;
    }

    public async Task<HttpResponseMessage> Token(string password = Password, string mobile = Mobile, int clinicId = 1)
        => await Anonymous(clinicId).PostAsJsonAsync("/Authenticate/Token", new { username = mobile, password });

    public async Task<bool> Register(string mobile = Mobile, int clinicId = 1)
        => (await Anonymous(clinicId).Post("/PatientUser/RegisterByMobile",
            new { firstName = "Test", lastName = "Patient", gender = 2, birthDate = "1990-05-14", mobile, password = Password }))!.GetValue<bool>();

    /// <summary>
    /// Registers and signs in the sample patient; the client carries the bearer token.
    /// </summary>
    public async Task<(HttpClient Client, JsonNode Auth)> Patient()
    {
        await Register();
        // A failed sign-in answers 401 with no body, so parsing fails here and the test stops at
        // this point.
        var auth = (await (await Token()).Json())!;
        // This second client has no ClinicId header, because the signed-in routes take the clinic
        // from the token.
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", auth["accessToken"]!["token"]!.GetValue<string>());
        return (client, auth);
    }

    public T Db<T>(Func<HealthyPlusContext, T> use)
    {
        using var scope = Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<HealthyPlusContext>();
        var result = use(db);
        // Saves after the callback so that tracked edits made in it reach the file; an
        // ExecuteDelete has already run by then.
        db.SaveChanges();
        return result;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Pooled SQLite connections can keep the file open, so the pool is cleared before the file
        // is deleted.
        SqliteConnection.ClearAllPools();
        File.Delete(dbPath);
    }
}

public static class Http
{
    /// <summary>
    /// An empty body makes JsonNode.Parse throw, while a body of null gives null, as the
    /// rejected-edit test expects.
    /// </summary>
    public static async Task<JsonNode?> Json(this HttpResponseMessage response) => JsonNode.Parse(await response.Content.ReadAsStringAsync());
    public static async Task<JsonNode?> Post(this HttpClient client, string url, object body) => await (await client.PostAsJsonAsync(url, body)).Json();
    public static async Task<JsonNode?> Get(this HttpClient client, string url) => await (await client.GetAsync(url)).Json();
    public static string[] Strings(this JsonNode? node) => node!.AsArray().Select(n => n!.GetValue<string>()).ToArray();
    /// <summary>
    /// Picks one property from each array element; the names are the camelCase ones the replies are
    /// written with.
    /// </summary>
    public static T[] Of<T>(this JsonNode? node, string name) => node!.AsArray().Select(n => n![name]!.GetValue<T>()).ToArray();
}
