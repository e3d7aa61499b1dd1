// Plain stand-in for the card payment services' card check: a number that passes the Luhn check,
// with an expiry not past, is approved. The card type comes from the number's prefix.
using HotelReservation.Shared.ReservationInformationModels;

namespace HotelReservation.Server.CardServices;

public static class CardCheck
{
    /// <summary>
    /// Why the card is refused, or null when it is approved.
    /// </summary>
    public static string? Refusal(string? number, string? month, string? year, DateTime today)
    {
        var digits = new string((number ?? "").Where(c => !char.IsWhiteSpace(c) && c != '-').ToArray());
        if (digits.Length < 12 || digits.Length > 19 || !digits.All(char.IsDigit) || !PassesLuhn(digits))
            return "Invalid card number";

        if (!int.TryParse(month, out var expMonth) || expMonth < 1 || expMonth > 12 || !int.TryParse(year, out var expYear))
            return "Invalid expiration date";

        if (expYear < 100)
            expYear += 2000;
        if (new DateTime(expYear, expMonth, 1).AddMonths(1) <= today)
            return "Card expired";

        return null;
    }

    public static CardResult Result(short hotelId, string number)
    {
        var digits = new string(number.Where(char.IsDigit).ToArray());
        return new CardResult { HotelId = hotelId, CcTypeModel = CardType(digits), LastFour = digits[^4..] };
    }

    private static CcTypeModel? CardType(string digits)
    {
        var prefix = int.Parse(digits[..4]);
        if (digits.StartsWith('4'))
            return CcTypeModel.Visa;
        if (digits.StartsWith("34") || digits.StartsWith("37"))
            return CcTypeModel.AmericanExpress;
        if (prefix / 100 is >= 51 and <= 55 || prefix is >= 2221 and <= 2720)
            return CcTypeModel.MasterCard;
        if (digits.StartsWith("6011") || digits.StartsWith("65") || prefix / 10 is >= 644 and <= 649)
            return CcTypeModel.Discover;
        if (digits.StartsWith("36") || digits.StartsWith("38") || prefix / 10 is >= 300 and <= 305)
            return CcTypeModel.DinersClub;
        return null;
    }

    private static bool PassesLuhn(string digits)
    {
        var sum = 0;
        for (var i = 0; i < digits.Length; i++)
        {
            var digit = digits[digits.Length - 1 - i] - '0';
            if (i % 2 == 1)
            {
                digit *= 2;
                if (digit > 9)
                    digit -= 9;
            }
            sum += digit;
        }
        return sum % 10 == 0;
    }
}
