// Stand-in for UnityEngine.WWW: a real HTTP GET on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private volatile bool done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        public string url { get; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public string text { get; private set; } = "";
        public override bool keepWaiting { get { return !done; } }

        /// <summary>Nothing native is held here; the reply is already read.</summary>
        public void Dispose() { }
    }
}
