/*
 * Fetches messages from the server endpoint with an API key header, in two ways. GetMessagesAsync
 * returns a collection for the list window and lets failures propagate. LoadMessagesAsync fills
 * Messages and marks each one read from a local file of seen ids. It then shows the first unseen
 * message in a modal popup and records its id, so a recorded message does not pop up again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace AlnoRio
{
    public class MessageController
    {
        private const string ApiKey = "YOUR_API_KEY";
        private const string ApiUrl = "https://alnorio.example/api/messages.php";
        /// <summary>
        /// Kept in LocalApplicationData\AlnoRio, so it does not depend on the working directory.
        /// </summary>
        private static readonly string SeenFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlnoRio", "seen_ids.txt");

        public List<MessageModel> Messages { get; private set; } = new List<MessageModel>();

        /// <summary>
        /// Used by the message list. A failure is passed on, so the caller can report it.
        /// </summary>
        public static async Task<ObservableCollection<MessageModel>> GetMessagesAsync()
        {
            try
            {
                using var client = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Get, ApiUrl);
                request.Headers.Add("Api-Key", ApiKey);
                var response = await client.SendAsync(request);
                // Throws HttpRequestException on a non-success status, which reaches the caller.
                response.EnsureSuccessStatusCode();
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var messages = await JsonSerializer.DeserializeAsync<ObservableCollection<MessageModel>>(await response.Content.ReadAsStreamAsync(), options);
                // A JSON body of null gives an empty collection instead of null.
                return messages ?? new ObservableCollection<MessageModel>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task LoadMessagesAsync()
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Api-Key", ApiKey);

            try
            {
                var response = await client.GetAsync(ApiUrl);
                // The body is read before the status is checked; a failing status then returns
                // silently, leaving Messages unchanged.
                string json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    return;
                }

                try
                {
                    // Unlike GetMessagesAsync, no case-insensitive option is set, so JSON names
                    // must match the lowercase property names exactly.
                    Messages = JsonSerializer.Deserialize<List<MessageModel>>(json) ?? new List<MessageModel>();
                }
                catch (Exception jsonEx)
                {
                    Console.Write("Console.Write, Failed to parse JSON:\n" + jsonEx.Message + "\n\nRaw response:\n" + json);
                    return;
                }

                var seenIds = File.Exists(SeenFilePath)
                    ? new HashSet<string>(File.ReadAllLines(SeenFilePath))
                    : new HashSet<string>();

                foreach (var msg in Messages)
                {
                    msg.IsRead = seenIds.Contains(msg.id.ToString());
                }

                // Get first unread message
                var messageToShow = Messages.Find(m => !m.IsRead);

                // Show popup if new
                if (messageToShow != null)
                {
                    // ShowDialog blocks until the popup closes; only then is the id written, and
                    // only one message is shown per call.
                    new MessagePopupWindow(messageToShow).ShowDialog();
                    Directory.CreateDirectory(Path.GetDirectoryName(SeenFilePath)!);
                    File.AppendAllLines(SeenFilePath, new[] { messageToShow.id.ToString() });
                    messageToShow.IsRead = true;
                }
            }
            catch (Exception)
            {
                // Network, file and window errors are swallowed; nothing is reported.
                return;
            }
        }
    }
}
