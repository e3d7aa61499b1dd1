/*
 * Renders GuestInfoForm on its own under bUnit, with no server behind it, and counts how often it
 * reports a valid submit. Tests change the shared guest before rendering, then submit or tick
 * inputs and read the validation messages, the count and the request updates. One test also
 * renders DataCapPaymentPage to see the card fields become required.
 */
using HotelReservation.Client.Pages.GuestInfo;
using HotelReservation.Client.Pages.GuestInfo.DataCapPaymentProvider;
using HotelReservation.Client.Services;
using HotelReservation.Shared.GuestInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace HotelReservation.Tests;

/// <summary>
/// GuestInfoForm's rules: required fields, card fields while they are to be checked, requests.
/// </summary>
public class GuestInfoFormTests : BunitContext
{
    /// <summary>
    /// The single request the request test ticks, priced at 25.
    /// </summary>
    private readonly GuestFormDataModel _formData = new() { RequestModels = new() { new() { Id = 1, Dscr = "Late check-out", Price = 25m } } };
    private readonly GuestInformationModel _guest = new() { ContactInfoModel = new() { FirstName = "Ada", LastName = "Lovelace", Email = "ada@example.com" } };
    /// <summary>
    /// xUnit makes a new instance for each test, so this count starts at zero in each one.
    /// </summary>
    private int _submits;

    public GuestInfoFormTests()
    {
        // Loose mode answers unplanned JS calls with defaults but still records them in
        // Invocations, which the card test reads.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(new HttpClient());
        // Registers the client's own services next to the HttpClient, so the rendered components
        // get what they inject in the app.
        HotelReservation.Client.Program.AddServices(Services);
    }

    private IRenderedComponent<GuestInfoForm> RenderForm(Action<List<RequestModel>>? requestsUpdated = null)
        => Render<GuestInfoForm>(p => p
            .Add(f => f.GuestFormDataModel, _formData)
            .Add(f => f.GuestInformationModel, _guest)
            .Add(f => f.ValidFormSubmittedCallback, () => _submits++)
            .Add(f => f.RequestsUpdatedCallback, requestsUpdated ?? (_ => { })));

    [Fact]
    public void An_empty_first_name_shows_its_message_and_stops_the_submit()
    {
        // Set before render, so the form starts with an empty first name.
        _guest.ContactInfoModel.FirstName = "";
        var cut = RenderForm();

        cut.Find("form").Submit();

        Assert.Equal("First name is required.", cut.Find(".validation-message").TextContent);
        Assert.Equal(0, _submits);
        // Entering a name lets the next submit through, and it is counted once.
        cut.Find("input[name='First Name']").Change("Ada");
        cut.Find("form").Submit();
        Assert.Equal(1, _submits);
    }

    [Fact]
    public void Card_fields_are_required_only_while_the_payment_asks_for_it()
    {
        // The form alone, with names and email filled in, submits at once.
        RenderForm().Find("form").Submit();
        Assert.Equal(1, _submits);

        // With a token URL and key, the DataCap page asks for the card. An empty submit lists four
        // messages in this order and never posts for a token.
        var page = Render<DataCapPaymentPage>(p => p
            .Add(d => d.GuestFormDataModel, new GuestFormDataModel { DataCapTokenIntegrationModel = new() { TokenUrl = "/datacap/token.js", PublicKey = "key" } })
            .Add(d => d.GuestInformationModel, _guest));
        page.Find("form").Submit();

        Assert.Equal(new[] { "Card number is required.", "Expiration month is required.", "Expiration year is required.", "CVV is required." },
            page.FindAll(".validation-message").Select(m => m.TextContent));
        Assert.Empty(JSInterop.Invocations["PostMntryToken"]);
    }

    [Fact]
    public void Ticking_a_request_raises_the_update_with_it_and_unticking_without_it()
    {
        var updates = new List<List<RequestModel>>();
        var cut = RenderForm(updates.Add);

        // Ticking and then unticking the one request gives two updates: the first holds the
        // request and the second is empty.
        cut.Find(".guest-info_requests input").Change(true);
        cut.Find(".guest-info_requests input").Change(false);

        Assert.Equal(new[] { "Late check-out" }, updates[0].Select(r => r.Dscr));
        Assert.Empty(updates[1]);
    }
}
