/*
 * Checks how DataService reports failures: a stopped server yields NoConnection, while a reply
 * that arrives in the wrong shape yields DeserializationFailed with IsSuccess false. The second
 * case swaps in a RecordingHttpClient whose canned body holds a number where the forum groups are
 * expected.
 */
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service;
using PelriFen.Core.Service.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class DataServiceTests
    {
        [Fact]
        public async Task Failures_AnUnreachableServerIsNoConnection_ABodyOfAnotherShapeDeserializationFailed()
        {
            using (var host = new TestHost())
            {
                host.Server.Stop();
                var unreachable = await host.Get<IDataService>().GetForumCategoriesAsync();

                var wrongShape = new DataService(new RecordingHttpClient("{\"Groups\": 5}"), host.Get<IUriBuilderService>(),
                    new MappingService(), host.Get<ISettingsService>(), host.Get<IStorageService>());
                var undeserializable = await wrongShape.GetForumCategoriesAsync();

                Assert.Equal(DataServiceErrorType.NoConnection, unreachable.Error.ErrorType);
                Assert.Equal(DataServiceErrorType.DeserializationFailed, undeserializable.Error.ErrorType);
                Assert.False(undeserializable.IsSuccess);
            }
        }
    }
}
