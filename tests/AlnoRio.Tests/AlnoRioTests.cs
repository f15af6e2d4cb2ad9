/*
 * Three xUnit checks on the AlnoRio assembly: the embedded WPF resource table holds the main
 * window's compiled markup, MessageModel.FullImage builds admin URLs, and GetMessagesAsync lets a
 * network failure reach the caller.
 */
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Resources;
using System.Threading.Tasks;
using AlnoRio;
using Xunit;

namespace AlnoRio.Tests
{
    public class AlnoRioTests
    {
        [Fact]
        public void StartupUriFindsTheCompiledMainWindow()
        {
            using var stream = typeof(MessageModel).Assembly.GetManifestResourceStream("AlnoRio.g.resources");
            Assert.NotNull(stream);
            using var reader = new ResourceReader(stream!);
            // Each entry key is a resource path string, compared here by exact lowercase name.
            var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key);
            Assert.Contains("mainwindow.baml", names);
        }

        [Fact]
        public void FullImageGivesAdminUrlWithForwardSlashesOrNull()
        {
            // Backslashes in the stored path become forward slashes after the admin base.
            Assert.Equal("https://alnorio.example/api/admin/uploads/notices/1.png",
                new MessageModel { image = "uploads\\notices\\1.png" }.FullImage);
            // With no image set, no URL is built.
            Assert.Null(new MessageModel().FullImage);
        }

        [Fact]
        public async Task GetMessagesAsyncPassesTheFailureOnWhenServerUnreachable()
        {
            // A closed loopback port as proxy: the request fails here, with no name lookup.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");

            // The request exception must escape rather than be swallowed.
            await Assert.ThrowsAsync<HttpRequestException>(MessageController.GetMessagesAsync);
        }
    }
}
