// Stand-in for the tracker libraries' page script: adds scripts to the page and records events
// in the page's data layer.
window.essTrackers = {
    addScript: function (script, toHead) {
        var element = document.createElement('script');
        element.text = script;
        (toHead ? document.head : document.body).appendChild(element);
    },
    record: function (entry) {
        (window.dataLayer = window.dataLayer || []).push(entry);
    }
};
