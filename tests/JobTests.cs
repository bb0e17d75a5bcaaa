/*
 * Drives the program end to end over HTTP with xUnit. Each test builds its own App, and so its own
 * seeded database, then registers and signs in the sample patient and calls one route. It checks
 * the JSON reply and, through App.Db, the stored rows. The expected names, counts and amounts come
 * from the seed file, so changing the seed means changing these numbers.
 */
using System.Net;
using System.Net.Http.Json;
using HealthyPlusCore.Helpers;
using Microsoft.EntityFrameworkCore;

namespace PatientUserService.Tests;

/// <summary>
/// One test a job of the patient app, over HTTP as the sample patient Sara Hassan.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Sent as camelCase JSON that binds to PatientMoneyPackageViewModel: 250 by card into locker 1
    /// at branch 1, with no cash part, so PayCash stays 0.
    /// </summary>
    public static readonly object TopUp = new { transactionDate = App.Day, clinicBranchId = 1, payVisa = 250, visaLockerId = 1, notes = "top up" };

    /// <summary>
    /// Registering the seeded mobile links the account to existing patient 1 and stores a hash that
    /// verifies against the password. Clinic 2 is then emptied of patients, so registering a new
    /// mobile there must create a patient, and its code is expected to start at 1.
    /// </summary>
    [Fact]
    public async Task Register_links_the_known_mobile_to_its_patient()
    {
        using var app = new App();
        Assert.True(await app.Register());
        var user = app.Db(db => db.PatientUsers.Single());
        Assert.Equal((1, App.Mobile, 1), (user.PatientId, user.UserName, user.ClinicId));
        Assert.True(IdentityHelper.VerifyHashedPassword(user.PasswordHash!, App.Password));
        app.Db(db => db.Patients.Where(p => p.ClinicId == 2).ExecuteDelete());
        Assert.True(await app.Register("01000000009", 2));
        Assert.Equal(1, app.Db(db => db.Patients.Single(p => p.ClinicId == 2).Code));
    }

    /// <summary>
    /// The sign-in reply carries the seeded patient's full name and a refresh token; the bearer
    /// token opens a signed-in route, while a client without it gets 401.
    /// </summary>
    [Fact]
    public async Task Sign_in_gives_a_token_that_opens_signed_in_routes()
    {
        using var app = new App();
        var (client, auth) = await app.Patient();
        Assert.True(auth["isAuthenticated"]!.GetValue<bool>());
        Assert.Equal("Sara Hassan", auth["accessToken"]!["profile"]!["fullName"]!.GetValue<string>());
        Assert.NotEmpty(auth["accessToken"]!["refresh"]!["token"]!.GetValue<string>());
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/ClinicBranch/GetAll")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.CreateClient().GetAsync("/ClinicBranch/GetAll")).StatusCode);
    }

    /// <summary>
    /// The refresh token is escaped for the query string, since characters such as + or / would
    /// change inside a URL. The first use signs in the same user id with a new access token, and a
    /// second use of the same token gets 401.
    /// </summary>
    [Fact]
    public async Task Refresh_token_signs_in_once()
    {
        using var app = new App();
        var (_, auth) = await app.Patient();
        var url = "/Authenticate/RefreshToken?token=" + Uri.EscapeDataString(auth["accessToken"]!["refresh"]!["token"]!.GetValue<string>());
        var again = await (await app.CreateClient().PostAsync(url, null)).Json();
        Assert.Equal(auth["isValidUserModel"]!["userId"]!.GetValue<string>(), again!["isValidUserModel"]!["userId"]!.GetValue<string>());
        Assert.NotEmpty(again["accessToken"]!["token"]!.GetValue<string>());
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.CreateClient().PostAsync(url, null)).StatusCode);
    }

    /// <summary>
    /// RemoveRefreshToken answers 1 for the token it is given, and after that the token no longer
    /// refreshes.
    /// </summary>
    [Fact]
    public async Task Sign_out_removes_the_refresh_token()
    {
        using var app = new App();
        var (client, auth) = await app.Patient();
        var token = Uri.EscapeDataString(auth["accessToken"]!["refresh"]!["token"]!.GetValue<string>());
        Assert.Equal(1, (await client.Post("/PatientUser/RemoveRefreshToken?token=" + token, new { }))!.GetValue<int>());
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.CreateClient().PostAsync("/Authenticate/RefreshToken?token=" + token, null)).StatusCode);
    }

    /// <summary>
    /// The change answers a number above 0; afterwards only the new password signs in, and Token()
    /// with its default old password gets 401.
    /// </summary>
    [Fact]
    public async Task Change_password_signs_in_with_the_new_one_only()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.True((await client.Post("/PatientUser/ChangePassword", new { oldPassword = App.Password, newPassword = "New#4567" }))!.GetValue<int>() > 0);
        Assert.Equal(HttpStatusCode.OK, (await app.Token("New#4567")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.Token()).StatusCode);
    }

    /// <summary>
    /// The base64 text is stored on the user exactly as sent.
    /// </summary>
    [Fact]
    public async Task Update_photo_stores_it()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.True((await client.Post("/PatientUser/UpdatePhoto", new { photoBase64 = "iVBORw0KGgo=" }))!.GetValue<bool>());
        Assert.Equal("iVBORw0KGgo=", app.Db(db => db.PatientUsers.Single().Photo));
    }

    /// <summary>
    /// Clinic 1's two seeded branches, expected in this order.
    /// </summary>
    [Fact]
    public async Task Branches_of_the_clinic()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.Equal(["Main Branch", "North Branch"], (await client.Get("/ClinicBranch/GetAll")).Of<string>("name"));
    }

    /// <summary>
    /// Two lockers come back in this order, and only the second is marked as the redemption locker.
    /// </summary>
    [Fact]
    public async Task Lockers_open_to_patients_and_the_redemption_locker()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var lockers = await client.Get("/ClinicLocker/GetAll");
        Assert.Equal(["Visa Locker", "Loyalty Locker"], lockers.Of<string>("name"));
        Assert.Equal([false, true], lockers.Of<bool>("isRedemptionLocker"));
    }

    /// <summary>
    /// An empty search body; the test expects exactly two doctor names, in this order.
    /// </summary>
    [Fact]
    public async Task Doctor_search_gives_active_doctors_shown_to_patients()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/Doctor/Search", new { });
        Assert.Equal(["Dr. Ahmed Samir", "Dr. Mona Adel"], result!["data"].Of<string>("name"));
    }

    /// <summary>
    /// The name "Too" gives a total of 1 and brings that treatment's category along, while a search
    /// with no name gives 3.
    /// </summary>
    [Fact]
    public async Task Treatment_search_gives_active_treatments_shown_to_patients()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/Operation/Search", new { name = "Too" });
        Assert.Equal(1, result!["total"]!.GetValue<int>());
        Assert.Equal("Dental", result["data"]![0]!["operationCategory"]!["name"]!.GetValue<string>());
        Assert.Equal(3, (await client.Post("/Operation/Search", new { }))!["total"]!.GetValue<int>());
    }

    /// <summary>
    /// The empty search is expected to give two bundle names, in this order.
    /// </summary>
    [Fact]
    public async Task Bundle_search_gives_active_bundles_shown_to_patients()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        Assert.Equal(["Glow Bundle", "Smile Bundle"], (await client.Post("/Bundle/Search", new { }))!["data"].Of<string>("name"));
    }

    /// <summary>
    /// Doctor 2 at branch 2 is expected to be free on every Sunday and Wednesday of next month and
    /// on no other day, as yyyy-MM-dd strings in date order. For a 30-day month that starts on a
    /// Monday, that means Sundays 7, 14, 21 and 28 and Wednesdays 3, 10, 17 and 24. Every day of
    /// next month lies ahead of today.
    /// </summary>
    [Fact]
    public async Task Free_days_are_the_doctors_working_weekdays()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var month = DateTime.Today.AddMonths(1);
        var days = (await client.Get($"/Booking/GetAvailableDaysInMonth?year={month.Year}&month={month.Month}&doctorId=2&operationId=1&clinicBranchId=2")).Strings();
        var expected = Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month)).Select(d => new DateTime(month.Year, month.Month, d))
            .Where(d => d.DayOfWeek is DayOfWeek.Sunday or DayOfWeek.Wednesday).Select(d => d.ToString("yyyy-MM-dd"));
        Assert.Equal(expected, days);
    }

    /// <summary>
    /// Doctor 1 gets back-to-back 25-minute slots from 09:00, and seven of them end at 11:55, since
    /// 7 × 25 = 175 minutes. The test expects no eighth slot, 11:55 - 12:20.
    /// </summary>
    [Fact]
    public async Task Free_slots_fill_the_working_hours_and_drop_a_partial_last_slot()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var slots = (await client.Get($"/Booking/GetAvailableTimeSlots?targetDate={App.Day}&doctorId=1&operationId=1&clinicBranchId=1")).Strings();
        Assert.Equal(["09:00 - 09:25", "09:25 - 09:50", "09:50 - 10:15", "10:15 - 10:40", "10:40 - 11:05", "11:05 - 11:30", "11:30 - 11:55"], slots);
    }

    /// <summary>
    /// Books doctor 1 for treatment 1 at branch 1 on App.Day; the default slot is the second one of
    /// the day.
    /// </summary>
    public static Task<HttpResponseMessage> Book(HttpClient client, string slot = "09:25 - 09:50")
        => client.PostAsJsonAsync("/Booking/Insert", new { date = App.Day, doctorId = 1, clinicBranchId = 1, operationId = 1, timeSlot = slot, fullName = "Sara Hassan", phoneNumber = App.Mobile });

    /// <summary>
    /// The reply echoes the slot. The stored booking has patient 1, the slot split into start 09:25
    /// and end 09:50, code 3, and one booking operation for treatment 1. Afterwards that slot is
    /// gone from the free list, while the slots just before and after it remain.
    /// </summary>
    [Fact]
    public async Task Book_takes_the_slot_and_leaves_its_neighbours()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var booking = await (await Book(client)).Json();
        Assert.Equal("09:25 - 09:50", booking!["timeSlot"]!.GetValue<string>());
        var stored = app.Db(db => db.Bookings.Include(b => b.BookingOperations).Single(b => b.BookingId == booking["bookingId"]!.GetValue<int>()));
        Assert.Equal((1, "09:25", "09:50", 3, 1), (stored.PatientId, stored.StartTime, stored.EndTime, stored.Code, stored.BookingOperations.Single().OperationId));
        var slots = (await client.Get($"/Booking/GetAvailableTimeSlots?targetDate={App.Day}&doctorId=1&operationId=1&clinicBranchId=1")).Strings();
        Assert.DoesNotContain("09:25 - 09:50", slots);
        Assert.Contains("09:00 - 09:25", slots);
        Assert.Contains("09:50 - 10:15", slots);
    }

    /// <summary>
    /// The search is expected to list the new booking first and seeded booking 1 second, each with
    /// its booking operations and their treatment.
    /// </summary>
    [Fact]
    public async Task Booking_search_finds_own_and_phone_bookings_newest_first()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var booked = (await (await Book(client)).Json())!["bookingId"]!.GetValue<int>();
        var result = await client.Post("/Booking/Search", new { });
        Assert.Equal([booked, 1], result!["data"].Of<int>("bookingId"));
        Assert.Equal("Teeth Cleaning", result["data"]![1]!["bookingOperations"]![0]!["operation"]!["name"]!.GetValue<string>());
    }

    /// <summary>
    /// Seeded booking 1 reads back with the first slot of the day, treatment 1 and the patient's
    /// full name.
    /// </summary>
    [Fact]
    public async Task Booking_by_id_reads_a_booking_made_by_phone()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var booking = await client.Get("/Booking/GetById?bookingId=1");
        Assert.Equal(("09:00 - 09:25", 1, "Sara Hassan"), (booking!["timeSlot"]!.GetValue<string>(), booking["operationId"]!.GetValue<int>(), booking["fullName"]!.GetValue<string>()));
    }

    /// <summary>
    /// Two treatment records come back in this order, and the second carries its file list with a
    /// named file.
    /// </summary>
    [Fact]
    public async Task Treatment_records_with_their_files()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/OperationRecord/Search", new { });
        Assert.Equal(["First cleaning", "Upper left filling"], result!["data"].Of<string>("notes"));
        Assert.Equal("xray-upper-left.png", result["data"]![1]!["files"]![0]!["name"]!.GetValue<string>());
    }

    /// <summary>
    /// The body asks for patientId 2, and the test expects a total of 1 and reads the first
    /// bundle's name.
    /// </summary>
    [Fact]
    public async Task Own_bundles()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/PatientBundle/Search", new { patientId = 2 });
        Assert.Equal("Smile Bundle", result!["data"]![0]!["bundle"]!["name"]!.GetValue<string>());
        Assert.Equal(1, result["total"]!.GetValue<int>());
    }

    /// <summary>
    /// After one top-up, the search is expected to list exactly one package, paid 250 by card.
    /// </summary>
    [Fact]
    public async Task Money_package_search()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        await client.PostAsJsonAsync("/PatientMoneyPackage/Insert", TopUp);
        var result = await client.Post("/PatientMoneyPackage/Search", new { });
        Assert.Equal([250f], result!["data"].Of<float>("payVisa"));
    }

    /// <summary>
    /// The id from the insert reply reads the same notes and card amount back.
    /// </summary>
    [Fact]
    public async Task Money_package_read()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var id = (await client.Post("/PatientMoneyPackage/Insert", TopUp))!["patientMoneyPackageId"]!.GetValue<int>();
        var package = await client.Get($"/PatientMoneyPackage/GetById?id={id}");
        Assert.Equal(("top up", 250f), (package!["notes"]!.GetValue<string>(), package["payVisa"]!.GetValue<float>()));
    }

    /// <summary>
    /// The top-up is stored for patient 1 with code 1 and posts one clinic money transaction of 250
    /// into locker 1; the package keeps that transaction's id in VisaClinicMoneyTransactionId.
    /// </summary>
    [Fact]
    public async Task Top_up_pays_into_the_visa_locker()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var package = await client.Post("/PatientMoneyPackage/Insert", TopUp);
        Assert.Equal(250f, package!["payVisa"]!.GetValue<float>());
        var stored = app.Db(db => db.PatientMoneyPackages.Single());
        var payment = app.Db(db => db.ClinicMoneyTransactions.Single());
        Assert.Equal((1, 1, 250f, 1), (stored.PatientId, stored.Code, payment.In, payment.ClinicLockerId));
        Assert.Equal(payment.ClinicMoneyTransactionId, stored.VisaClinicMoneyTransactionId);
    }

    /// <summary>
    /// Editing to 400 returns the new amount. An edit to -100 gets a reply that parses to null, and
    /// the single clinic transaction still shows 400, so the rejected edit changed nothing and the
    /// accepted edit updated that one row instead of adding another.
    /// </summary>
    [Fact]
    public async Task Edit_changes_the_package_and_its_payment()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var id = (await client.Post("/PatientMoneyPackage/Insert", TopUp))!["patientMoneyPackageId"]!.GetValue<int>();
        var edited = await client.Post("/PatientMoneyPackage/Edit", new { patientMoneyPackageId = id, transactionDate = App.Day, clinicBranchId = 1, payVisa = 400 });
        Assert.Equal(400f, edited!["payVisa"]!.GetValue<float>());
        Assert.Null(await client.Post("/PatientMoneyPackage/Edit", new { patientMoneyPackageId = id, transactionDate = App.Day, clinicBranchId = 1, payVisa = -100 }));
        Assert.Equal(400f, app.Db(db => db.ClinicMoneyTransactions.Single().In));
    }

    /// <summary>
    /// Delete answers true and leaves no package and no clinic money transaction behind.
    /// </summary>
    [Fact]
    public async Task Delete_removes_the_package_and_its_payment()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var id = (await client.Post("/PatientMoneyPackage/Insert", TopUp))!["patientMoneyPackageId"]!.GetValue<int>();
        Assert.True((await (await client.DeleteAsync($"/PatientMoneyPackage/Delete?id={id}")).Json())!.GetValue<bool>());
        Assert.Equal((0, 0), app.Db(db => (db.PatientMoneyPackages.Count(), db.ClinicMoneyTransactions.Count())));
    }

    /// <summary>
    /// Three transactions are expected, in this order of notes.
    /// </summary>
    [Fact]
    public async Task Money_transactions_newest_first()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/PatientMoneyTransaction/Search", new { });
        Assert.Equal(["Upper left filling", "First cleaning", "Cash deposit"], result!["data"].Of<string>("notes"));
    }

    /// <summary>
    /// The total balance is 300, and the history's balance-after values are 300 then 200, so the
    /// first entry's value matches the total.
    /// </summary>
    [Fact]
    public async Task Loyalty_history_with_balances()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/PatientLoyaltyPoint/Search", new { });
        Assert.Equal(300, result!["totalBalance"]!.GetValue<int>());
        Assert.Equal([300, 200], result["list"].Of<int>("balanceAfter"));
    }

    /// <summary>
    /// Redeeming 250 of the seeded 300 points gives 25 in money, which is 10 points per unit, and
    /// leaves 50. It is stored as a redemption package with PayRedemption 25, RedemptionPoints 250
    /// and locker 2, and a later search shows the balance of 50.
    /// </summary>
    [Fact]
    public async Task Redeem_turns_points_into_a_money_package()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var result = await client.Post("/PatientLoyaltyPoint/Redeem", new { pointsToRedeem = 250, clinicBranchId = 1, transactionDate = App.Day });
        Assert.Equal((25f, 50), (result!["egpRedeemed"]!.GetValue<float>(), result["balanceAfter"]!.GetValue<int>()));
        var package = app.Db(db => db.PatientMoneyPackages.Single());
        Assert.Equal((true, 25f, 250, 2), (package.IsRedemption, package.PayRedemption, package.RedemptionPoints, package.RedemptionLockerId));
        Assert.Equal(50, (await client.Post("/PatientLoyaltyPoint/Search", new { }))!["totalBalance"]!.GetValue<int>());
    }

    /// <summary>
    /// For patient 1, money in of 1500 and money out of 1300 give a balance of 200, that is 1500 −
    /// 1300.
    /// </summary>
    [Fact]
    public async Task Financial_summary()
    {
        using var app = new App();
        var (client, _) = await app.Patient();
        var summary = await client.Get("/Patient/PatientSummary?patientId=1");
        Assert.Equal((1500f, 1300f, 200f), (summary!["totalIn"]!.GetValue<float>(), summary["totalOut"]!.GetValue<float>(), summary["balance"]!.GetValue<float>()));
    }
}
