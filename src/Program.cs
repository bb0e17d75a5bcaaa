/*
 * Builds a minimal-API web host for patients. It registers a SQLite database context, AutoMapper
 * profiles, logging, and the scoped helpers and services, and sets up JWT bearer checks. It seeds
 * a newly created database, then maps HTTP routes directly onto service calls. Each request first
 * passes through a catch-all that turns an exception into a 400 reply, then through authentication
 * and authorization. Only registration, sign-in and refresh are open; every other route needs a
 * valid token, and its clinic number and user id come from that token's claims rather than from
 * the request.
 */
using System.Security.Claims;
using System.Text;
using Chronicle.Services;
using HealthyPlusCommonHelper;
using HealthyPlusCommonHelper.BookingSection;
using HealthyPlusCommonHelper.BundleSection;
using HealthyPlusCommonHelper.MedicalStaffSection;
using HealthyPlusCommonHelper.OperationSection;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Models.BookingSection;
using HealthyPlusCore.Models.BundleSection;
using HealthyPlusCore.Models.MedicalStaffSection;
using HealthyPlusCore.Models.OperationSection;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusCore.Models.Security;
using HealthyPlusModel;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using PatientModel.BookingSection;
using PatientModel.LoyaltySection;
using PatientModel.OperationRecordSection;
using PatientModel.PatientPackageSection;
using PatientModel.PatientSection;
using PatientUserService;
using PatientUserService.BookingSection;
using PatientUserService.BundleSection;
using PatientUserService.ClinicSection;
using PatientUserService.MedicalStaffSection;
using PatientUserService.OperationRecordSection;
using PatientUserService.OperationSection;
using PatientUserService.PatientSection;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
// The connection string comes from configuration; the tests point it at a fresh temporary file for
// each App, so every test starts from its own database.
services.AddDbContext<HealthyPlusContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("HealthyPlus")));
// AddAutoMapper scans the assembly that holds MappingProfile for profiles, so a new Profile class
// in that assembly is picked up without another line here.
services.AddAutoMapper(typeof(MappingProfile));
services.AddHttpContextAccessor();
// The two logging services are single instances shared by all requests, while every registration
// below is scoped and so lives for one request.
services.AddSingleton<IExternalApiLoggingService, ExternalApiLoggingService>();
services.AddSingleton<IErrorLoggingService, ErrorLoggingService>();

// Scoped means one instance per request, so a helper and the service that uses it get the same
// database context within that request.
services.AddScoped<IUserInterfaceService, UserInterfaceService>();
services.AddScoped<IMessageHelper, MessageHelper>();
services.AddScoped<IBookingCommonHelper, BookingCommonHelper>();
services.AddScoped<IDoctorCommonHelper, DoctorCommonHelper>();
services.AddScoped<IDoctorWorkingTimeCommonHelper, DoctorWorkingTimeCommonHelper>();
services.AddScoped<IDoctorOperationTimeCommonHelper, DoctorOperationTimeCommonHelper>();
services.AddScoped<IBundleCommonHelper, BundleCommonHelper>();
services.AddScoped<IOperationCommonHelper, OperationCommonHelper>();
services.AddScoped<IPatientBundleCommonHelper, PatientBundleCommonHelper>();
services.AddScoped<IPatientMoneyPackageCommonHelper, PatientMoneyPackageCommonHelper>();
services.AddScoped<IPatientMoneyTransactionCommonHelper, PatientMoneyTransactionCommonHelper>();
services.AddScoped<IPatientCommonHelper, PatientCommonHelper>();

// Fully qualified because PatientUserService on its own would name the namespace, not the class
// inside it.
services.AddScoped<IPatientUserService, PatientUserService.PatientSection.PatientUserService>();
services.AddScoped<IAuthenticateService, AuthenticateService>();
services.AddScoped<IClinicBranchService, ClinicBranchService>();
services.AddScoped<IClinicLockerService, ClinicLockerService>();
services.AddScoped<IDoctorService, DoctorService>();
services.AddScoped<IOperationService, OperationService>();
services.AddScoped<IBundleService, BundleService>();
services.AddScoped<IBookingService, BookingService>();
services.AddScoped<IOperationRecordService, OperationRecordService>();
services.AddScoped<IPatientBundleService, PatientBundleService>();
services.AddScoped<IPatientMoneyPackageService, PatientMoneyPackageService>();
services.AddScoped<IPatientMoneyTransactionService, PatientMoneyTransactionService>();
services.AddScoped<IPatientLoyaltyPointService, PatientLoyaltyPointService>();
services.AddScoped<IPatientService, PatientService>();

// Bearer tokens are checked with the secret and issuer that AuthenticateService signs them with.
var tokenSection = builder.Configuration.GetSection("tokenManagement");
// Binds the section for injection as options, while the copy read on the next line feeds the token
// validation settings.
services.Configure<TokenManagement>(tokenSection);
// This is read once at startup, so a later change to the section does not change the validation
// below.
var tokenManagement = tokenSection.Get<TokenManagement>()!;
// A token must name the configured issuer and be signed with the UTF-8 bytes of the secret; the
// audience is not checked, and the library checks the token's lifetime by default.
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o => o.TokenValidationParameters = new()
{
    ValidIssuer = tokenManagement.Issuer,
    ValidateAudience = false,
    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(tokenManagement.Secret)),
});
// RequireAuthorization on the group below sets no policy, so it uses the default policy, which
// asks only for an authenticated user.
services.AddAuthorization();

var app = builder.Build();

// A new database gets the schema, then the SQL of the file that the SeedFile setting names.
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<HealthyPlusContext>();
    // EnsureCreated returns true only when it had to create the database, so an existing file is
    // never seeded twice; an unset or empty SeedFile setting skips seeding.
    if (db.Database.EnsureCreated() && app.Configuration["SeedFile"] is { Length: > 0 } seedFile)
    {
        // The context's raw connection runs the whole file as one command text, and
        // Microsoft.Data.Sqlite executes each statement in it in turn.
        var connection = db.Database.GetDbConnection();
        // ExecuteNonQuery needs an open connection, so it is opened here before the command runs.
        connection.Open();
        using var command = connection.CreateCommand();
        // A relative path resolves against the process's current directory; a missing file throws
        // at this point, before the host starts.
        command.CommandText = File.ReadAllText(seedFile);
        command.ExecuteNonQuery();
    }
}

// An exception that a service lets through answers 400 with its message.
app.Use(async (context, next) =>
{
    try
    {
        // Everything registered after this middleware runs inside this try, including
        // authentication and the route handlers, so a failing int.Parse in ClinicId also ends as a
        // 400 reply.
        await next(context);
    }
    catch (Exception ex)
    {
        // Every exception type gets the same 400; the reply body is a JSON object with one message
        // property holding the exception's text.
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        await context.Response.WriteAsJsonAsync(new { message = ex.Message });
    }
});
// Authentication must run before authorization so that the user is already set when the policy is
// checked.
app.UseAuthentication();
app.UseAuthorization();

// Registration is open because no account exists yet; its model binds from the JSON body.
app.MapPost("/PatientUser/RegisterByMobile", (RegisterByMobileModel model, IPatientUserService service) => service.RegisterByMobile(model));
// Whatever IsAuthenticated returns goes through SignIn, so a failed check becomes a 401 instead of
// a 200 body with IsAuthenticated false.
app.MapPost("/Authenticate/Token", async (TokenRequest request, IAuthenticateService service) => SignIn(await service.IsAuthenticated(request)));
// The refresh token comes from the query string. If GetRefreshToken returns null, or a result with
// no user, the reply is 401; otherwise that user is signed in again through the IsAuthenticated
// that takes a user, with no password needed.
app.MapPost("/Authenticate/RefreshToken", async (string token, IPatientUserService users, IAuthenticateService service) =>
    await users.GetRefreshToken(token) is { PatientUser: { } user } ? SignIn(await service.IsAuthenticated(user)) : Results.Unauthorized());

// The empty prefix leaves each path unchanged, while RequireAuthorization applies to every route
// added to this group, so a request without a valid bearer token gets 401 before its handler runs.
var api = app.MapGroup("").RequireAuthorization();
// Sign-out takes the token from the query; the test expects 1 back and then a failed refresh with
// the same token.
api.MapPost("/PatientUser/RemoveRefreshToken", (string token, IPatientUserService service) => service.RemoveRefreshToken(token));
// Here and below, ClinicId and UserId come from the signed-in user's claims, and each request
// model binds from the JSON body of the POST.
api.MapPost("/PatientUser/ChangePassword", (ChangePassword model, ClaimsPrincipal user, IPatientUserService service) => service.ChangePassword(model, ClinicId(user), UserId(user)));
api.MapPost("/PatientUser/UpdatePhoto", (UpdateUserPhotoModel model, ClaimsPrincipal user, IPatientUserService service) => service.UpdatePhoto(model, ClinicId(user), UserId(user)));
// GET and DELETE routes take simple values from the query string, as bookingId, id and patientId
// do below.
api.MapGet("/ClinicBranch/GetAll", (ClaimsPrincipal user, IClinicBranchService service) => service.GetAll(ClinicId(user)));
api.MapGet("/ClinicLocker/GetAll", (ClaimsPrincipal user, IClinicLockerService service) => service.GetAll(ClinicId(user)));
api.MapPost("/Doctor/Search", (DoctorSearchModel model, ClaimsPrincipal user, IDoctorService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapPost("/Operation/Search", (OperationSearchModel model, ClaimsPrincipal user, IOperationService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapPost("/Bundle/Search", (BundleSearchModel model, ClaimsPrincipal user, IBundleService service) => service.Search(model, ClinicId(user), UserId(user)));
// Mind the argument order: clinicBranchId from the query goes last, after the clinic and user from
// the claims; swapping it with ClinicId would still compile, because both are int.
api.MapGet("/Booking/GetAvailableDaysInMonth", (int year, int month, int doctorId, int operationId, int clinicBranchId, ClaimsPrincipal user, IBookingService service) =>
    service.GetAvailableDaysInMonth(year, month, doctorId, operationId, ClinicId(user), UserId(user), clinicBranchId));
api.MapGet("/Booking/GetAvailableTimeSlots", (DateTime targetDate, int doctorId, int operationId, int clinicBranchId, ClaimsPrincipal user, IBookingService service) =>
    service.GetAvailableTimeSlots(targetDate, doctorId, operationId, ClinicId(user), UserId(user), clinicBranchId));
// The tests send a TimeSlot string taken from the list that GetAvailableTimeSlots returns, for
// example "09:25 - 09:50".
api.MapPost("/Booking/Insert", (BookingViewModel model, ClaimsPrincipal user, IBookingService service) => service.Insert(model, ClinicId(user), UserId(user)));
api.MapPost("/Booking/Search", (BookingSearchModel model, ClaimsPrincipal user, IBookingService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapGet("/Booking/GetById", (int bookingId, ClaimsPrincipal user, IBookingService service) => service.GetById(bookingId, ClinicId(user), UserId(user)));
api.MapPost("/OperationRecord/Search", (OperationRecordSearchModel model, ClaimsPrincipal user, IOperationRecordService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapPost("/PatientBundle/Search", (PatientBundleSearchModel model, ClaimsPrincipal user, IPatientBundleService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapPost("/PatientMoneyTransaction/Search", (PatientMoneyTransactionSearchModel model, ClaimsPrincipal user, IPatientMoneyTransactionService service) => service.Search(model, ClinicId(user), UserId(user)));
api.MapPost("/PatientMoneyPackage/Search", (PatientMoneyPackageSearchModel model, ClaimsPrincipal user, IPatientMoneyPackageService service) => service.Search(model, ClinicId(user), UserId(user)));
// Insert and Edit share one model; in the tests, Edit names the package by the
// PatientMoneyPackageId in the body.
api.MapPost("/PatientMoneyPackage/Insert", (PatientMoneyPackageViewModel model, ClaimsPrincipal user, IPatientMoneyPackageService service) => service.Insert(model, ClinicId(user), UserId(user)));
api.MapPost("/PatientMoneyPackage/Edit", (PatientMoneyPackageViewModel model, ClaimsPrincipal user, IPatientMoneyPackageService service) => service.Edit(model, ClinicId(user), UserId(user)));
api.MapGet("/PatientMoneyPackage/GetById", (int id, ClaimsPrincipal user, IPatientMoneyPackageService service) => service.GetById(id, ClinicId(user), UserId(user)));
// Mapped to the HTTP DELETE method, with the id in the query string.
api.MapDelete("/PatientMoneyPackage/Delete", (int id, ClaimsPrincipal user, IPatientMoneyPackageService service) => service.Delete(id, ClinicId(user), UserId(user)));
api.MapPost("/PatientLoyaltyPoint/Search", (PatientLoyaltyPointSearchModel model, ClaimsPrincipal user, IPatientLoyaltyPointService service) => service.Search(model, ClinicId(user), UserId(user)));
// The test expects 250 points to give 25 in money and to be stored as a redemption money package.
api.MapPost("/PatientLoyaltyPoint/Redeem", (RedeemLoyaltyViewModel model, ClaimsPrincipal user, IPatientLoyaltyPointService service) => service.Redeem(model, ClinicId(user), UserId(user)));
// The patientId from the query is passed on alongside the clinic and user taken from the token.
api.MapGet("/Patient/PatientSummary", (int patientId, ClaimsPrincipal user, IPatientService service) => service.PatientSummary(patientId, ClinicId(user), UserId(user)));

// Run blocks until the host stops; the static local functions below are still visible to the
// lambdas above.
app.Run();

// Reads the ClinicId claim, so a claim of "1" gives clinic 1. A missing claim gives int.Parse a
// null and it throws, and a non-number throws FormatException; either way the middleware above
// answers 400.
static int ClinicId(ClaimsPrincipal user) => int.Parse(user.FindFirstValue("ClinicId")!);
// The NameIdentifier claim serves as the user id; a missing claim yields null, and the ! does not
// stop that null from reaching the service.
static string UserId(ClaimsPrincipal user) => user.FindFirstValue(ClaimTypes.NameIdentifier)!;
// Only a non-null result whose IsAuthenticated is true gives 200 with the whole model as JSON,
// which the tests read for accessToken and isValidUserModel; null or false gives 401 with no body.
static IResult SignIn(IsAuthenticatedModel? result) => result is { IsAuthenticated: true } ? Results.Ok(result) : Results.Unauthorized();
