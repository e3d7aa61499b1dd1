// Plain stand-in for the DataCap token script: reads the data-token inputs of the form and asks
// the stand-in token service for a token; answers {Token} or {Error}.
window.DatacapWebToken = {
    requestToken: function (tokenKey, form, callback) {
        var read = function (name) {
            var input = form.querySelector('[data-token="' + name + '"]');
            return input ? input.value : '';
        };
        fetch('/datacap/token', {
            method: 'POST',
            headers: { 'Content-Type': 'application/json' },
            body: JSON.stringify({ publicKey: tokenKey, cardNumber: read('card_number'), expMonth: read('exp_month'), expYear: read('exp_year'), cvv: read('cvv') })
        }).then(function (response) { return response.json(); })
            .then(callback, function () { callback({ Error: 'Failed to create token' }); });
    }
};
