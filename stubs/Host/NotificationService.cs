// Stand-in for the platform's live tile: prints what the tile would show.
using System.IO;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;

namespace PelriFen.Host
{
    public class NotificationService : INotificationService
    {
        private readonly TextWriter _output;

        public NotificationService(TextWriter output)
        {
            _output = output;
        }

        public void UpdateTile(LiveTileData liveTileData)
        {
            _output.WriteLine(liveTileData.Counter == 0 && liveTileData.Title == null
                ? "[Tile] cleared"
                : $"[Tile] {liveTileData.Counter} new: {liveTileData.Title}");
        }
    }
}
