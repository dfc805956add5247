namespace PelriFen.Core.Service
{
    /// <summary>
    /// A popup that IPopupService has opened; the platform supplies it.
    /// </summary>
    public interface IPopup
    {
    }
}
