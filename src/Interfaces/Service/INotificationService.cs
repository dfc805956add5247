using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Shows the live tile; an empty LiveTileData clears it.
    /// </summary>
    public interface INotificationService
    {
        void UpdateTile(LiveTileData liveTileData);
    }
}
