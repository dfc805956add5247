/*
 * Fetches live tile data for a given timestamp from the data service and keeps the latest
 * successful result in a field.
 */
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using System;
using System.Threading.Tasks;

namespace PelriFen.Core.Service.Repositories
{
    public class LiveTileRepository : ILiveTileRepository
    {
        private readonly IDataService _dataService;
        private LiveTileData _currentLiveTileData;

        public LiveTileRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<LiveTileData> GetLiveTileInfoAsync(long timestamp)
        {
            DataServiceResponse<LiveTileData> liveTileData = await _dataService.GetLiveTileInfoAsync(timestamp);
            // Failure returns null instead of throwing, so callers must check the result, and the
            // data stored from an earlier successful call is left in place.
            if(!liveTileData.IsSuccess) return null;
            
            _currentLiveTileData = liveTileData.Response;
            return _currentLiveTileData;
        }
    }
}
