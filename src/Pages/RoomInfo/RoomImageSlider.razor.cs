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
        /// <summary>
        /// Renders a Bootstrap carousel of the room's images. It renders nothing while
        /// IsHiddenImageSlider is true.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (IsHiddenImageSlider) return;

            __builder.OpenElement(0, "div");
            // Each indicator and each prev/next button targets this id through data-bs-target, so
            // all of them must change together. Two sliders on one page would share the id.
            __builder.AddAttribute(1, "id", "carouselExampleIndicators");
            __builder.AddAttribute(2, "class", "carousel slide gallery_overlay");
            __builder.AddAttribute(3, "data-bs-ride", "carousel");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "gallery_popupMainDiv");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "gallery_header");
            __builder.AddMarkupContent(8, "<h2 class=\"app_modalTitle gallery_imgTitle\"></h2>\r\n                ");
            __builder.OpenElement(9, "button");
            __builder.AddAttribute(10, "class", "gallery_closeButton");
            __builder.AddAttribute(11, "aria-label", "close");
            __builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseImageSlider));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n            ");

            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "carousel-indicators");
            // Each indicator button's data-bs-slide-to must match the position of its slide in the
            // carousel-inner loop below. Both loops count positions in the same list, which keeps
            // them aligned, a repeated URL included: for [a, b, a], slide-to 0, 1, 2.
            // A null model or a null list renders empty indicator and slide containers.
            var slideIndex = 0;
            foreach (var imageUrl in RoomModel?.RoomImageUrls ?? new List<string>())
            {
                var isFirst = slideIndex == 0;

                __builder.OpenElement(16, "button");
                __builder.AddAttribute(17, "type", "button");
                __builder.AddAttribute(18, "data-bs-target", "#carouselExampleIndicators");
                __builder.AddAttribute(19, "data-bs-slide-to", slideIndex);
                __builder.AddAttribute(20, "class", isFirst ? "active" : "");
                __builder.AddAttribute(21, "aria-current", isFirst ? "true" : "");
                // The label is 1-based for readers. Index 0 gives "Slide 1".
                __builder.AddAttribute(22, "aria-label", "Slide " + (slideIndex + 1));
                __builder.CloseElement();
                slideIndex++;
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\r\n            ");

            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "carousel-inner");
            slideIndex = 0;
            foreach (var imageUrl in RoomModel?.RoomImageUrls ?? new List<string>())
            {
                var isFirst = slideIndex++ == 0;

                __builder.OpenElement(26, "div");
                // Bootstrap needs exactly one item marked active to show a starting slide: the
                // first position.
                __builder.AddAttribute(27, "class", "carousel-item " + (isFirst ? "active" : ""));
                __builder.OpenElement(28, "img");
                __builder.AddAttribute(29, "src", imageUrl);
                __builder.AddAttribute(30, "class", "d-block");
                __builder.AddAttribute(31, "alt", RoomModel?.RmDscr);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n            ");
            __builder.AddMarkupContent(33, "<button class=\"carousel-control-prev\" type=\"button\" data-bs-target=\"#carouselExampleIndicators\" data-bs-slide=\"prev\"><span class=\"carousel-control-prev-icon\" aria-hidden=\"true\"></span>\r\n                <span class=\"visually-hidden\">Previous</span></button>\r\n            ");
            __builder.AddMarkupContent(34, "<button class=\"carousel-control-next\" type=\"button\" data-bs-target=\"#carouselExampleIndicators\" data-bs-slide=\"next\"><span class=\"carousel-control-next-icon\" aria-hidden=\"true\"></span>\r\n                <span class=\"visually-hidden\">Next</span></button>");
            __builder.CloseElement();
            __builder.CloseElement();
        }

        public bool _isHiddenImageSlider { get; set; }
        [Parameter]
        public bool IsHiddenImageSlider
        {
            get { return _isHiddenImageSlider; }
            set
            {
                // The guard stops a re-raise when the parent passes back the value it just
                // received through the two-way binding. Without it, the change event could fire
                // again on every render.
                if (_isHiddenImageSlider == value) return;

                _isHiddenImageSlider = value;

                // The callback is not awaited, so the setter returns before the parent has handled
                // the change.
                IsHiddenImageSliderChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<bool> IsHiddenImageSliderChanged { get; set; }

        [Parameter]
        public EventCallback CloseImageSliderCallback { get; set; }
        /// <summary>
        /// The slider hides itself locally first, then asks the page's "CloseRoomSlider" script
        /// function to do its part. If that function is not defined on the page, the interop call
        /// throws.
        /// </summary>
        private async Task CloseImageSlider()
        {
            IsHiddenImageSlider = true;
            await _jsRuntime.InvokeVoidAsync("CloseRoomSlider");
        }
        /// <summary>
        /// The default gives the loops an empty list. A parent that passes null still gets empty
        /// containers because of the null checks in the loops.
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
