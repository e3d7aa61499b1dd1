/*
 * Renders a room's images as a Bootstrap carousel inside a gallery overlay, or nothing while
 * IsHiddenImageSlider is true. The close button runs CloseImageSlider, which sets the hidden flag
 * through its property setter and then calls the page script CloseRoomSlider. The setter reports
 * each real change through IsHiddenImageSliderChanged, so a parent can bind the flag two ways.
 * Indicator buttons and slides come from two separate passes over the same RoomImageUrls list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo
{
    public partial class RoomImageSlider : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The carousel id that the indicator and control buttons target exists only while the
            // slider is shown.
            if (IsHiddenImageSlider) return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "carouselExampleIndicators");
            builder.AddAttribute(2, "class", "carousel slide gallery_overlay");
            builder.AddAttribute(3, "data-bs-ride", "carousel");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "gallery_popupMainDiv");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "gallery_header");
            builder.AddMarkupContent(8, "<h2 class=\"app_modalTitle gallery_imgTitle\"></h2>\r\n                ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "class", "gallery_closeButton");
            builder.AddAttribute(11, "aria-label", "close");
            // The callback's receiver is this component, so after CloseImageSlider finishes the
            // component re-renders, and the now-set hidden flag makes that render empty.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseImageSlider));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n            ");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "carousel-indicators");
            // Each indicator button's data-bs-slide-to must match the position of its slide in the
            // carousel-inner loop below. Both loops count positions in the same list, which keeps
            // them aligned, a repeated URL included: for [a, b, a], slide-to 0, 1, 2.
            // A null model or a null list renders empty indicator and slide containers.
            var slideIndex = 0;
            foreach (var imageUrl in RoomModel?.RoomImageUrls ?? new List<string>())
            {
                var isFirst = slideIndex == 0;

                builder.OpenElement(16, "button");
                builder.AddAttribute(17, "type", "button");
                builder.AddAttribute(18, "data-bs-target", "#carouselExampleIndicators");
                // The int renders as the attribute text, giving "0", "1" and so on.
                builder.AddAttribute(19, "data-bs-slide-to", slideIndex);
                builder.AddAttribute(20, "class", isFirst ? "active" : "");
                builder.AddAttribute(21, "aria-current", isFirst ? "true" : "");
                // Labels are 1-based, so position 0 is announced as "Slide 1".
                builder.AddAttribute(22, "aria-label", "Slide " + (slideIndex + 1));
                builder.CloseElement();
                slideIndex++;
            }
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n            ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "carousel-inner");
            // Reset so the slide pass numbers positions from zero, as the indicator pass did.
            slideIndex = 0;
            foreach (var imageUrl in RoomModel?.RoomImageUrls ?? new List<string>())
            {
                // Post-increment compares the old value first: on the first pass 0 == 0 is true,
                // then the index becomes 1.
                var isFirst = slideIndex++ == 0;

                builder.OpenElement(26, "div");
                // Bootstrap needs exactly one item marked active to show a starting slide: the
                // first position.
                builder.AddAttribute(27, "class", "carousel-item " + (isFirst ? "active" : ""));
                builder.OpenElement(28, "img");
                builder.AddAttribute(29, "src", imageUrl);
                builder.AddAttribute(30, "class", "d-block");
                // Every slide shares the room description as its alt text.
                builder.AddAttribute(31, "alt", RoomModel?.RmDscr);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n            ");
            builder.AddMarkupContent(33, "<button class=\"carousel-control-prev\" type=\"button\" data-bs-target=\"#carouselExampleIndicators\" data-bs-slide=\"prev\"><span class=\"carousel-control-prev-icon\" aria-hidden=\"true\"></span>\r\n                <span class=\"visually-hidden\">Previous</span></button>\r\n            ");
            builder.AddMarkupContent(34, "<button class=\"carousel-control-next\" type=\"button\" data-bs-target=\"#carouselExampleIndicators\" data-bs-slide=\"next\"><span class=\"carousel-control-next-icon\" aria-hidden=\"true\"></span>\r\n                <span class=\"visually-hidden\">Next</span></button>");
            builder.CloseElement();
            builder.CloseElement();
        }

        private bool _isHiddenImageSlider;
        [Parameter]
        public bool IsHiddenImageSlider
        {
            get { return _isHiddenImageSlider; }
            set
            {
                // Only a real change is stored and reported, so a parent passing the same value
                // back through the binding raises no further callback.
                if (_isHiddenImageSlider == value) return;

                _isHiddenImageSlider = value;

                // The returned task is not awaited, so the setter returns before the parent's
                // handler completes.
                IsHiddenImageSliderChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<bool> IsHiddenImageSliderChanged { get; set; }

        [Parameter]
        public EventCallback CloseImageSliderCallback { get; set; }
        private async Task CloseImageSlider()
        {
            // Assigning through the property, not the field, lets the parent hear of the change
            // before the script runs.
            IsHiddenImageSlider = true;
            await _jsRuntime.InvokeVoidAsync("CloseRoomSlider");
        }
        /// <summary>
        /// The default model carries an empty list, so the slider renders empty containers before a
        /// parent supplies a model; a null model is also covered by the null checks in the loops.
        /// </summary>
        [Parameter]
        public RoomModel RoomModel { get; set; } = new RoomModel
        {
            RoomImageUrls = new List<string>()
        };
        [Inject] private NavigationManager NavManager { get; set; } = null!;
        [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;
    }
}
