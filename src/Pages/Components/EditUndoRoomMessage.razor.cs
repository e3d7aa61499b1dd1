/*
 * Renders a fixed confirmation dialog asking whether to dismiss edits, with close, Cancel and
 * Dismiss edits buttons, as one static markup frame with no parameters or event handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.Components
{
    public class EditUndoRoomMessage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The overlay carries an inline display:none, so it stays out of view until that style
            // is changed elsewhere. Its ids are fixed strings.
            builder.AddMarkupContent(0, "<aside class=\"modal-message_overlay\" id=\"outsideModalBody-overlay-canceledit\" role=\"dialog\" style=\"display:none;\"><div class=\"modal-message_modalMessage modal-message_dialog\" id=\"outsideModalBody-dialog\"><div class=\"modal-message_closeButtonWrapper\"><button class=\"modal-message_closeButton\" aria-label=\"Close\" id=\"btnCloseCancelEdit\"></button></div>\r\n        <div class=\"modal-message_contentWrapper\" id=\"modal-message-content\"><h2 class=\"dismiss-edits-reservation-selection_heading app_modalTitle\"><span>Are you sure you want to dismiss your changes?</span></h2><div class=\"button_group\"><button class=\"btn button_btn button_secondary button_sm\" datatest=\"Button\"><span>Cancel</span></button>\r\n                <button class=\"btn button_btn button_primary button_sm\" datatest=\"Button\"><span>Dismiss edits</span></button></div></div></div></aside>");
        }
    }
}
