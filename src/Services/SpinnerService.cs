namespace HotelReservation.Client.Services;

/// <summary>
/// Whether the page-wide spinner shows. MainLayout listens to OnChange and redraws its overlay.
/// </summary>
public class SpinnerService
{
    public bool IsShown { get; private set; }

    public event Action? OnChange;

    public void Show()
    {
        IsShown = true;
        OnChange?.Invoke();
    }

    public void Hide()
    {
        IsShown = false;
        OnChange?.Invoke();
    }
}
