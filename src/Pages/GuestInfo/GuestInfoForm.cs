/*
 * Renders the guest form as a hand-built render tree around one EditContext per
 * GuestInformationModel. OnParametersSet creates that context and its message store and hooks
 * Validate to validation requests, so submitting runs Validate's checks. BuildForm lays out the
 * fields through two helpers that write edits straight into the model's sub-objects. It then hands
 * the same EditContext to ChildContent, so the payment fields share its messages. Request
 * checkboxes edit the model's request list in place and send the caller a copy.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using HotelReservation.Shared.GuestInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.GuestInfo;

/// <summary>
/// The guest form: contact and address fields and the hotel's requests, then the caller's
/// ChildContent (the payment fields), then Continue. Names and email are required, and so are the
/// card fields while PaymentModel.ShouldValidateFields is true; only a valid submit raises
/// ValidFormSubmittedCallback.
/// </summary>
public class GuestInfoForm : ComponentBase
{
    /// <summary>
    /// Supplies the option lists; it may be null, since every read goes through null-conditional
    /// access.
    /// </summary>
    [Parameter] public GuestFormDataModel GuestFormDataModel { get; set; } = null!;
    /// <summary>
    /// The model is edited in place; passing a different instance resets the EditContext and all
    /// its messages.
    /// </summary>
    [Parameter] public GuestInformationModel GuestInformationModel { get; set; } = null!;
    [Parameter] public EventCallback ValidFormSubmittedCallback { get; set; }
    /// <summary>
    /// Receives a copy of the request list after each checkbox change, not the list itself.
    /// </summary>
    [Parameter] public EventCallback<List<RequestModel>> RequestsUpdatedCallback { get; set; }
    [Parameter] public RenderFragment<EditContext>? ChildContent { get; set; }
    /// <summary>
    /// When false, the contact, address and request fieldsets are skipped, yet Validate still
    /// requires names and email.
    /// </summary>
    [Parameter] public bool ShowGuestInfoFields { get; set; } = true;
    [Parameter] public bool ShowContinueButton { get; set; } = true;

    /// <summary>
    /// Set in OnParametersSet, which runs before the first render, so BuildRenderTree always has
    /// it.
    /// </summary>
    private EditContext? EditContext { get; set; }
    private ValidationMessageStore? ValidationMessageStore { get; set; }

    protected override void OnParametersSet()
    {
        // A new guest model gets a new EditContext, so its messages never carry over.
        if (EditContext?.Model != GuestInformationModel)
        {
            // The first call always lands here, since a missing context yields a null Model.
            EditContext = new EditContext(GuestInformationModel);
            // The store is tied to this context; Validate writes all its messages into it.
            ValidationMessageStore = new ValidationMessageStore(EditContext);
            // Only the current context carries this handler; a replaced context is dropped along
            // with its handler.
            EditContext.OnValidationRequested += (sender, args) => Validate();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "EditContext", EditContext);
        // EditForm raises OnValidSubmit only when validating the context leaves no messages, and
        // validating raises OnValidationRequested, which runs Validate.
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => ValidFormSubmittedCallback.InvokeAsync()));
        // The form body is rebuilt by BuildForm on each render with the context EditForm passes.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildForm(formBuilder, context)));
        builder.CloseComponent();
    }

    private void BuildForm(RenderTreeBuilder builder, EditContext context)
    {
        var contactInfoModel = GuestInformationModel.ContactInfoModel;
        var guestAddressModel = GuestInformationModel.GuestAddressModel;

        if (ShowGuestInfoFields)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "class", "guest-info_contact");
            builder.AddMarkupContent(2, "<legend><h2 class=\"app_heading1\"><span>Guest Information</span></h2></legend>");
            // Picking an option looks its Id up in the form data; the blank option parses to 0, so
            // Title becomes null unless some title has Id 0.
            AddSelectField(builder, 3, "Title", contactInfoModel.Title?.Id,
                GuestFormDataModel?.TitleModels?.Select(t => (t.Id, t.Dscr)),
                id => contactInfoModel.Title = GuestFormDataModel?.TitleModels?.FirstOrDefault(t => t.Id == id));
            // Each text field gets a field expression for CSS and messages, the current value to
            // show, and a setter for changes.
            AddTextField(builder, 4, context, "First Name", true, () => contactInfoModel.FirstName, contactInfoModel.FirstName, value => contactInfoModel.FirstName = value);
            AddTextField(builder, 5, context, "Last Name", true, () => contactInfoModel.LastName, contactInfoModel.LastName, value => contactInfoModel.LastName = value);
            AddTextField(builder, 6, context, "Email", true, () => contactInfoModel.Email, contactInfoModel.Email, value => contactInfoModel.Email = value);
            AddTextField(builder, 7, context, "Phone", false, () => contactInfoModel.Phone, contactInfoModel.Phone, value => contactInfoModel.Phone = value);
            builder.CloseElement();

            builder.OpenElement(8, "fieldset");
            builder.AddAttribute(9, "class", "guest-info_address");
            builder.AddMarkupContent(10, "<legend><h2 class=\"app_heading1\"><span>Address</span></h2></legend>");
            AddTextField(builder, 11, context, "Address", false, () => guestAddressModel.Address1, guestAddressModel.Address1, value => guestAddressModel.Address1 = value);
            AddTextField(builder, 12, context, "City", false, () => guestAddressModel.City, guestAddressModel.City, value => guestAddressModel.City = value);
            AddSelectField(builder, 13, "State", guestAddressModel.StateModel?.Id,
                GuestFormDataModel?.StateModels?.Select(s => (s.Id, s.State)),
                id => guestAddressModel.StateModel = GuestFormDataModel?.StateModels?.FirstOrDefault(s => s.Id == id));
            AddTextField(builder, 14, context, "Zip", false, () => guestAddressModel.Zip, guestAddressModel.Zip, value => guestAddressModel.Zip = value);
            AddSelectField(builder, 15, "Country", guestAddressModel.CountryModel?.Id,
                GuestFormDataModel?.CountryModels?.Select(c => (c.Id, c.Country)),
                id => guestAddressModel.CountryModel = GuestFormDataModel?.CountryModels?.FirstOrDefault(c => c.Id == id));
            builder.CloseElement();

            // The Requests fieldset appears only when the form data lists at least one request.
            if (GuestFormDataModel?.RequestModels?.Any() == true)
            {
                builder.OpenElement(16, "fieldset");
                builder.AddAttribute(17, "class", "guest-info_requests");
                builder.AddMarkupContent(18, "<legend><h2 class=\"app_heading1\"><span>Requests</span></h2></legend>");
                foreach (var requestModel in GuestFormDataModel.RequestModels)
                {
                    builder.OpenElement(19, "label");
                    builder.AddAttribute(20, "class", "checkbox_container");
                    builder.OpenElement(21, "input");
                    builder.AddAttribute(22, "type", "checkbox");
                    // Checked state is matched by Id, so a request from another instance with the
                    // same Id still shows checked.
                    builder.AddAttribute(23, "checked", GuestInformationModel.RequestModels.Any(r => r.Id == requestModel.Id));
                    // A checkbox change event carries a bool, so anything other than true counts
                    // as unchecked.
                    builder.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => RequestChanged(requestModel, args.Value is true)));
                    builder.CloseElement();
                    builder.OpenElement(25, "span");
                    builder.AddContent(26, requestModel.Dscr);
                    builder.AddContent(27, " ($");
                    builder.AddContent(28, requestModel.Price);
                    builder.AddContent(29, ")");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        // Payment fields get the same EditContext, so their messages come from Validate too; they
        // render even when the guest fields are hidden.
        builder.AddContent(30, ChildContent?.Invoke(context));

        if (ShowContinueButton)
        {
            // Without this button the component renders no submit control of its own, so
            // OnValidSubmit needs another trigger.
            builder.AddMarkupContent(31, "<div class=\"guest-info-container_bottomContinue button_group\"><button type=\"submit\" class=\"btn button_btn button_primary button_md\" datatest=\"Button\"><span>Continue</span></button></div>");
        }
    }

    /// <summary>
    /// Each field sits in its own region, so the fixed sequence numbers 0 to 10 inside can repeat
    /// across calls without clashing; sequence places the region itself.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, EditContext context, string label, bool required,
        Expression<Func<string?>> field, string? value, Action<string?> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        // FieldCssClass adds state classes such as valid or invalid for the field the expression
        // names.
        builder.AddAttribute(1, "class", "input-field_container " + context.FieldCssClass(field));
        builder.OpenElement(2, "label");
        builder.AddMarkupContent(3, $"<span class=\"input-field_label\">{label}{(required ? "<span class=\"input-field_required\" aria-hidden=\"true\"> *</span>" : "")}</span>");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "text");
        builder.AddAttribute(6, "name", label);
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value));
        // The binder writes the new text straight through setValue without notifying the
        // EditContext, so this field's message changes only when Validate runs.
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        // Marks value as updated by the change event, so the renderer keeps the browser's typed
        // text in step with the model.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        // The expression resolves to the same model and property name that Require uses, for
        // example contactInfoModel and FirstName, so its messages appear here.
        builder.OpenComponent<ValidationMessage<string?>>(9);
        builder.AddAttribute(10, "For", field);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The select is not two-way bound: each option's selected flag comes from selectedId, and
    /// changes go to setId as an int.
    /// </summary>
    private void AddSelectField(RenderTreeBuilder builder, int sequence, string label, int? selectedId,
        IEnumerable<(int Id, string? Text)>? options, Action<int> setId)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "select_container");
        builder.OpenElement(2, "label");
        builder.AddMarkupContent(3, $"<span class=\"select_label\">{label}</span>");
        builder.OpenElement(4, "select");
        builder.AddAttribute(5, "name", label);
        // A blank or non-numeric value becomes 0; for example the empty first option sends "" and
        // sets Id 0.
        builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => setId(int.TryParse(args.Value?.ToString(), out var id) ? id : 0)));
        builder.AddMarkupContent(7, "<option value=\"\"></option>");
        // Null options leave only the blank entry.
        foreach (var option in options ?? Enumerable.Empty<(int, string?)>())
        {
            builder.OpenElement(8, "option");
            builder.AddAttribute(9, "value", option.Id);
            builder.AddAttribute(10, "selected", option.Id == selectedId);
            builder.AddContent(11, option.Text);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Removing by Id before adding keeps at most one entry per request; for example [A, B] with A
    /// unchecked becomes [B], and rechecking A gives [B, A].
    /// </summary>
    private async Task RequestChanged(RequestModel requestModel, bool isChecked)
    {
        GuestInformationModel.RequestModels.RemoveAll(r => r.Id == requestModel.Id);
        if (isChecked)
        {
            GuestInformationModel.RequestModels.Add(requestModel);
        }

        // ToList hands the caller a copy, so it cannot change the form's list through it.
        await RequestsUpdatedCallback.InvokeAsync(GuestInformationModel.RequestModels.ToList());
    }

    private void Validate()
    {
        // All messages are cleared first, so a field fixed since the last submit loses its old
        // message.
        ValidationMessageStore!.Clear();

        var contactInfoModel = GuestInformationModel.ContactInfoModel;
        Require(contactInfoModel, nameof(ContactInfoModel.FirstName), contactInfoModel.FirstName, "First name is required.");
        Require(contactInfoModel, nameof(ContactInfoModel.LastName), contactInfoModel.LastName, "Last name is required.");
        Require(contactInfoModel, nameof(ContactInfoModel.Email), contactInfoModel.Email, "Email is required.");
        // The format check runs only on a non-blank email, so a blank email gets just the required
        // message; for example "a@" fails only here.
        if (!string.IsNullOrWhiteSpace(contactInfoModel.Email) && !new EmailAddressAttribute().IsValid(contactInfoModel.Email))
        {
            ValidationMessageStore.Add(new FieldIdentifier(contactInfoModel, nameof(ContactInfoModel.Email)), "Please enter a valid email address.");
        }

        var paymentModel = GuestInformationModel.PaymentModel;
        // Card fields are checked only while the payment model asks for it; otherwise they may
        // stay empty.
        if (paymentModel.ShouldValidateFields)
        {
            Require(paymentModel, nameof(PaymentModel.CreditCard), paymentModel.CreditCard, "Card number is required.");
            Require(paymentModel, nameof(PaymentModel.ExpirationMonth), paymentModel.ExpirationMonth, "Expiration month is required.");
            Require(paymentModel, nameof(PaymentModel.ExpirationYear), paymentModel.ExpirationYear, "Expiration year is required.");
            Require(paymentModel, nameof(PaymentModel.CVV), paymentModel.CVV, "CVV is required.");
        }

        // Tells ValidationMessage components and field classes to redraw from the updated store.
        EditContext!.NotifyValidationStateChanged();
    }

    /// <summary>
    /// Whitespace counts as missing: "  " adds the message just as null or "" does.
    /// </summary>
    private void Require(object model, string fieldName, string? value, string message)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            ValidationMessageStore!.Add(new FieldIdentifier(model, fieldName), message);
        }
    }
}
