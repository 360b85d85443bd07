// Plain stand-in for the Unity engine: WWW and WWWForm, real HTTP requests made with HttpClient on a
// background task (POST of the form as application/x-www-form-urlencoded, GET without a form).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The form keeps its fields in the order they were added, repeats included. A null value is
    /// sent as an empty string.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        byte[] body;
        string failure;
        volatile bool finished;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            Host.requests.Add(this);
            Task.Run(() => Fetch(url, form));
        }

        public bool isDone
        {
            get { return finished; }
        }

        /// <summary>null on success; else "CODE Reason" or the exception's message.</summary>
        public string error
        {
            get { return finished ? failure : null; }
        }

        public byte[] bytes
        {
            get { return finished && body != null ? body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A Texture2D holding the downloaded bytes (size from a PNG/JPEG header, else 1x1).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(1, 1);
                t.LoadImage(bytes);
                return t;
            }
        }

        async Task Fetch(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage response;
                if (form == null)
                    response = await client.GetAsync(address);
                else
                    response = await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
                using (response)
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finished = true;
        }

        public void Dispose()
        {
        }
    }
}
