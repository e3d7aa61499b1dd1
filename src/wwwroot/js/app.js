// Page functions the components call through JS interop, each in its plainest working form.

function setDisplay(selector, display) {
    document.querySelectorAll(selector).forEach(function (element) { element.style.display = display; });
}

window.loadJs = function (url) {
    return new Promise(function (resolve, reject) {
        var script = document.createElement('script');
        script.src = url;
        script.onload = resolve;
        script.onerror = reject;
        document.head.appendChild(script);
    });
};

// Asks the DataCap token script for a token over the card inputs of the page's form, and hands
// the error or the token back to the page.
window.PostMntryToken = function (helper, key) {
    DatacapWebToken.requestToken(key, document.querySelector('form'), function (response) {
        helper.invokeMethodAsync('DataCapResultCallbackAsyc', response.Error || null, response.Token || null);
    });
};

// Runs inside the card frame on /epay: hands the card result to the page that holds the frame.
window.PostMessageToParentIframe = function (model) {
    window.parent.postMessage(model, window.location.origin);
};

window.addEventListener('message', function (event) {
    if (event.origin === window.location.origin && event.data && event.data.transactionSetupId) {
        DotNet.invokeMethodAsync('HotelReservation.Client', 'GoToConfirmationAsync', event.data);
    }
});

window.SetDestinationPageTitle = function (title) {
    document.title = title;
};

window.BlinkElement = function (id) {
    var element = document.getElementById(id);
    if (element) {
        element.style.outline = '3px solid #f0ad4e';
        setTimeout(function () { element.style.outline = ''; }, 600);
    }
};

// Goes to the web setup's Dscr when it is an address (the hotel's site), else closes the window.
window.ClosePage = function (dscr) {
    if (/^(https?:\/\/|\/)/i.test(dscr || '')) {
        window.location.href = dscr;
    } else {
        window.close();
    }
};

window.ShowSearchForm = function () {
    setDisplay('.calendar-flyout_container', '');
    setDisplay('.search-bar-container_overlay', 'block');
};

window.HideSearchForm = function () {
    setDisplay('.calendar-flyout_container', 'none');
    setDisplay('.search-bar-container_overlay', 'none');
    setDisplay('.criteria-flyout-mobile_container', 'none');
};

window.HideSearchFormOverlay = function () {
    setDisplay('.search-bar-container_overlay', 'none');
};

window.OpenMobileCalendar = function () {
    setDisplay('.criteria-flyout-mobile_container', 'block');
};

window.CloseCalendarMobile = function () {
    setDisplay('.criteria-flyout-mobile_container', 'none');
};

// While the guests flyout is open it stands in place of the calendar.
window.ShowGuestSelection = function () {
    setDisplay('.calendar-flyout_calendar', 'none');
};

window.HideGuestSelection = function () {
    setDisplay('.calendar-flyout_calendar', '');
};

// The page hooks. What the markup leaves to script is wired once, below, for every page.
window.CalendarLoaded = function () { };
window.SearchFilterLoaded = function () { };
window.SpecialCodesLoaded = function () { };
window.ConfirmationLoaded = function () { };
window.OpenRoomSlider = function () { };
window.CloseRoomSlider = function () { };

document.addEventListener('click', function (event) {
    var target = event.target;
    if (target.closest('#btnPriceBreakdown')) {
        var breakdown = document.getElementById('divPriceBreakdown');
        breakdown.style.display = breakdown.style.display === 'none' ? '' : 'none';
    } else if (target.closest('#btnShowCartMobile')) {
        setDisplay('.reservation-cart-container_expanded', 'block');
    } else if (target.closest('#btnCloseCartMobile')) {
        setDisplay('.reservation-cart-container_expanded', 'none');
    }
});

window.getCookie = function (name) {
    var match = document.cookie.split('; ').find(function (part) { return part.indexOf(name + '=') === 0; });
    return match ? decodeURIComponent(match.substring(name.length + 1)) : null;
};

window.setCookie = function (name, value, days) {
    var expires = new Date(Date.now() + days * 864e5).toUTCString();
    document.cookie = name + '=' + encodeURIComponent(value) + '; expires=' + expires + '; path=/';
};
