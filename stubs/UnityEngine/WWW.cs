// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP POST of the form's fields; a coroutine that
// yields the WWW resumes once the reply (text) or the failure (error) is in. While one is on its
// way the player loop keeps real time (Engine.Frame).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string name, string value) { m_fields.Add(new KeyValuePair<string, string>(name, value)); }

        public void AddField(string name, int value) { AddField(name, value.ToString()); }
    }

    public class WWW
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly Task m_task;
        internal static int s_inFlight;

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_task.IsCompleted; } }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref s_inFlight);
            m_task = Post(url, form);
        }

        private async Task Post(string address, WWWForm form)
        {
            try
            {
                using HttpResponseMessage reply = await s_client.PostAsync(address, new FormUrlEncodedContent(form.m_fields)).ConfigureAwait(false);
                text = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = string.Empty;
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref s_inFlight);
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
