/*
 * Declares fetching live tile data for a given timestamp.
 */
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface ILiveTileRepository
    {
        Task<LiveTileData> GetLiveTileInfoAsync(long timestamp);
    }
}
