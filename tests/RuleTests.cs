/*
 * Tests the service's rules, branches and error paths through its HTTP endpoints. Each test starts
 * a fresh App with a signed-in patient client and calls the routes. Db edits seed or alter rows
 * before a call, or read back rows afterwards to show that a refused call wrote nothing.
 */
using System.Net;
using System.Net.Http.Json;
using HealthyPlusCore.Enums;
using HealthyPlusModel.BookingSection;
using HealthyPlusModel.OperationRecordSection;

namespace PatientUserService.Tests;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Subclasses BaseService only so that its static BuildPhoneVariants can be reached through Of.
    /// The constructor gets null for each argument because no instance member is ever used.
    /// </summary>
    private class PhoneVariants() : BaseService(null!, null!, null!, null!, null!)
    {
        public static List<string> Of(string? phone) => BuildPhoneVariants(phone);
    }

    /// <summary>
    /// Both lists are sorted before comparing, so only the set of forms matters. For "1012345678"
    /// the expected forms add the leading 0, the +20 and the 20 prefixes. The spaced input keeps
    /// its trimmed text beside the digit-only forms. A blank phone gives an empty list, matching
    /// the empty expected string split with RemoveEmptyEntries.
    /// </summary>
    [Theory]
    [InlineData("01012345678", "01012345678,+201012345678,201012345678")]
    [InlineData(" +20 101 234 5678 ", "+20 101 234 5678,201012345678,01012345678,+201012345678")]
    [InlineData("1012345678", "1012345678,01012345678,+201012345678,201012345678")]
    [InlineData(" ", "")]
    public void Phone_variants(string phone, string expected)
        => Assert.Equal(expected.Split(',', StringSplitOptions.RemoveEmptyEntries).Order(), PhoneVariants.Of(phone).Order());

    /// <summary>
    /// Asks for slots on App.Day; doctor, operation and branch all default to 1.
    /// </summary>
    private static async Task<string[]> Slots(HttpClient client, int doctorId = 1, int operationId = 1, int branchId = 1)
        => (await client.Get($"/Booking/GetAvailableTimeSlots?targetDate={App.Day}&doctorId={doctorId}&operationId={operationId}&clinicBranchId={branchId}")).Strings();

    [Fact]
    public async Task Slots_skip_overlapping_bookings_and_keep_touching_ones()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        // Seeds two bookings for doctor 1 at branch 1 on App.Day. The lambda returns 0 only
        // because Db takes a function with a result.
        app.Db(db =>
        {
            foreach (var (start, end) in new[] { ("09:50", "10:40"), ("11:10", "11:20") })
                db.Bookings.Add(new Booking { ClinicId = 1, ClinicBranchId = 1, DoctorId = 1, Date = DateTime.Parse(App.Day), StartTime = start, EndTime = end });
            return 0;
        });
        // The 09:50–10:40 booking removes the slots inside it. 10:40 – 11:05 is kept because it
        // only touches the booking's end. The next 25-minute slot, 11:05–11:30, would overlap
        // 11:10–11:20, so the list resumes at 11:30.
        Assert.Equal(["09:00 - 09:25", "09:25 - 09:50", "10:40 - 11:05", "11:30 - 11:55"], await Slots(client));
    }

    /// <summary>
    /// Missing hours or a missing treatment time must give an empty list, not an error.
    /// </summary>
    [Theory]
    [InlineData(2, 1)] // doctor 2 has no hours at the main branch
    [InlineData(1, 3)] // doctor 1 has no time set for the laser session
    public async Task No_working_hours_or_no_treatment_time_gives_no_slots(int doctorId, int operationId)
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.Empty(await Slots(client, doctorId, operationId));
    }

    /// <summary>
    /// Case (-1, 0) asks for last month with its real month number. Case (0, 13) keeps this year
    /// but sends month 13, because a nonzero badMonth replaces the computed month.
    /// </summary>
    [Theory]
    [InlineData(-1, 0)]
    [InlineData(0, 13)]
    public async Task Past_months_and_bad_months_give_no_days(int monthsAhead, int badMonth)
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var month = DateTime.Today.AddMonths(monthsAhead);
        var days = await client.Get($"/Booking/GetAvailableDaysInMonth?year={month.Year}&month={(badMonth > 0 ? badMonth : month.Month)}&doctorId=1&operationId=1&clinicBranchId=1");
        Assert.Empty(days.Strings());
    }

    /// <summary>
    /// The first booking succeeds. Booking the same slot again returns null, and so does
    /// "09:00-09:25", which lacks the spaces of the listed format. Only one booking row remains.
    /// </summary>
    [Fact]
    public async Task Booking_a_taken_or_unknown_slot_gives_null()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        await JobTests.Book(client);
        Assert.Null(await (await JobTests.Book(client)).Json());
        Assert.Null(await (await JobTests.Book(client, "09:00-09:25")).Json());
        Assert.Equal(1, app.Db(db => db.Bookings.Count(b => b.PatientId == 1)));
    }

    /// <summary>
    /// Booking 2 is not the signed-in patient's, so the read returns null instead of the record.
    /// </summary>
    [Fact]
    public async Task Another_patients_booking_is_not_readable()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.Null(await client.Get("/Booking/GetById?bookingId=2"));
    }

    /// <summary>
    /// Checks four refusals in order: a wrong password, an expired refresh token, a refresh token
    /// of a deleted user, and a sign-in for the second registration. Each refresh case takes a new
    /// token first, so it tests exactly one cause.
    /// </summary>
    [Fact]
    public async Task Sign_in_fails_with_a_wrong_password_or_with_login_disabled_and_refresh_when_expired_or_deleted()
    {
        using var app = new App();
        await app.Register();
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.Token("Wrong#123")).StatusCode);
        async Task<HttpStatusCode> Refresh(string token) => (await app.CreateClient().PostAsync("/Authenticate/RefreshToken?token=" + Uri.EscapeDataString(token), null)).StatusCode;
        var expired = (await (await app.Token()).Json())!["accessToken"]!["refresh"]!["token"]!.GetValue<string>();
        // Moves the stored expiry one minute into the past so that the refresh is refused for
        // expiry alone.
        app.Db(db => db.PatientRefreshTokens.Single(t => t.Token == expired).ExpiresUtc = DateTime.UtcNow.AddMinutes(-1));
        Assert.Equal(HttpStatusCode.Unauthorized, await Refresh(expired));
        var refresh = (await (await app.Token()).Json())!["accessToken"]!["refresh"]!["token"]!.GetValue<string>();
        app.Db(db => db.PatientUsers.Single().IsDeleted = true);
        Assert.Equal(HttpStatusCode.Unauthorized, await Refresh(refresh));
        // This registration succeeds, yet signing in with it right after is refused.
        Assert.True(await app.Register("01000000002", 2));
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.Token(App.Password, "01000000002", 2)).StatusCode);
    }

    [Fact]
    public async Task Change_password_with_a_wrong_old_one_gives_minus_two()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        // -2 is the result code for a wrong old password.
        Assert.Equal(-2, (await client.Post("/PatientUser/ChangePassword", new { oldPassword = "Wrong#123", newPassword = "New#4567" }))!.GetValue<int>());
        // Signing in with the original password still works, so the password was not changed.
        Assert.Equal(HttpStatusCode.OK, (await app.Token()).StatusCode);
    }

    /// <summary>
    /// Each case is a 400 with its own message, and no package row may be written. The cases are a
    /// redemption flag, a zero PayVisa and a missing VisaLockerId.
    /// </summary>
    [Theory]
    [InlineData(true, 250, 1, "Loyalty redemption must use PatientLoyaltyPoint/Redeem, not PatientMoneyPackage/Insert.")]
    [InlineData(false, 0, 1, "PayVisa must be greater than zero.")]
    [InlineData(false, 250, null, "VisaLockerId is required.")]
    public async Task Top_up_refusals(bool isRedemption, float payVisa, int? visaLockerId, string message)
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var response = await client.PostAsJsonAsync("/PatientMoneyPackage/Insert", new { transactionDate = App.Day, clinicBranchId = 1, payVisa, visaLockerId, isRedemption });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(message, (await response.Json())!["message"]!.GetValue<string>());
        Assert.Equal(0, app.Db(db => db.PatientMoneyPackages.Count()));
    }

    [Fact]
    public async Task A_used_package_cannot_be_edited_or_deleted()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var id = (await client.Post("/PatientMoneyPackage/Insert", JobTests.TopUp))!["patientMoneyPackageId"]!.GetValue<int>();
        // A receipt that points at the package marks it as used.
        app.Db(db => db.OperationRecordReceipts.Add(new OperationRecordReceipt { ClinicId = 1, PatientMoneyPackageId = id }));
        // Editing a used package returns null, and deleting it returns false.
        Assert.Null(await client.Post("/PatientMoneyPackage/Edit", new { patientMoneyPackageId = id, transactionDate = App.Day, clinicBranchId = 1, payVisa = 400 }));
        Assert.False((await (await client.DeleteAsync($"/PatientMoneyPackage/Delete?id={id}")).Json())!.GetValue<bool>());
        // The package and its money transaction both keep the original 250.
        Assert.Equal((250f, 250f), app.Db(db => (db.PatientMoneyPackages.Single().PayVisa, db.ClinicMoneyTransactions.Single().In)));
    }

    /// <summary>
    /// The seeded balance is 300. The cases cover a clinic without loyalty config, 301 points
    /// (above the balance) and 5 points (below the minimum of 10). None may change the balance or
    /// create a package or transaction.
    /// </summary>
    [Theory]
    [InlineData(100, true, "Loyalty is not configured for this clinic.")]
    [InlineData(301, false, "Not enough points. Current balance: 300.")]
    [InlineData(5, false, "Points are not enough to redeem. Minimum required: 10 points.")]
    public async Task Redeem_refusals_leave_the_balance(int points, bool dropLoyalty, string message)
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        if (dropLoyalty)
            app.Db(db => db.ClinicConfigurations.Remove(db.ClinicConfigurations.Single(c => c.ClinicId == 1 && c.Type == ClinicConfigTypeEnum.Loyalty)));
        var response = await client.PostAsJsonAsync("/PatientLoyaltyPoint/Redeem", new { pointsToRedeem = points, clinicBranchId = 1, transactionDate = App.Day });
        Assert.Equal(message, (await response.Json())!["message"]!.GetValue<string>());
        Assert.Equal(300, (await client.Post("/PatientLoyaltyPoint/Search", new { }))!["totalBalance"]!.GetValue<int>());
        Assert.Equal((0, 0), app.Db(db => (db.PatientMoneyPackages.Count(), db.ClinicMoneyTransactions.Count())));
    }

    /// <summary>
    /// Redeeming 250 of 300 leaves 50, making three rows in all. balanceAfter is a running balance
    /// over the whole history, not per page. Page one reads 50 then 300, and page two continues
    /// with 200 rather than restarting.
    /// </summary>
    [Fact]
    public async Task Loyalty_balance_after_on_each_page()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        await client.Post("/PatientLoyaltyPoint/Redeem", new { pointsToRedeem = 250, clinicBranchId = 1, transactionDate = App.Day });
        var result = await client.Post("/PatientLoyaltyPoint/Search", new { take = 2 });
        Assert.Equal(3, result!["totalRows"]!.GetValue<int>());
        Assert.Equal([50, 300], result["list"].Of<int>("balanceAfter"));
        var secondPage = await client.Post("/PatientLoyaltyPoint/Search", new { skip = 2, take = 2 });
        Assert.Equal([200], secondPage!["list"].Of<int>("balanceAfter"));
    }

    /// <summary>
    /// Asking for another patient's summary is a 400 with an explicit message, not an empty result.
    /// </summary>
    [Fact]
    public async Task Summary_of_another_patient_is_refused()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var response = await client.GetAsync("/Patient/PatientSummary?patientId=2");
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("You can only view your own patient summary.", (await response.Json())!["message"]!.GetValue<string>());
    }
}
