// Stand-in for Unity's built-in components and assets: audio, Animator/Animation, sprites and
// textures, Rigidbody2D, CanvasGroup, GUITexture, GUI and Resources, and WWW. Nothing is rendered
// or heard: each keeps the values the game sets, for the host to read. Art is a blank placeholder;
// Resources holds what the host packed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public bool isPlaying
        {
            // Playing ends by game time since Play measured against clip.length; pitch is not
            // counted, unlike Unity, where a clip at pitch 2 ends in half its length.
            get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Does nothing; Unity creates a temporary audio object that plays the clip and is
        /// destroyed when it ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        /// <summary>The state last played, and where in it.</summary>
        public string State { get; private set; }
        public float NormalizedTime { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            State = stateName;
            NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void SetInteger(string name, int value) { integers[name] = value; }

        public int GetInteger(string name) { return integers.TryGetValue(name, out int value) ? value : 0; }

        public void ForceStateNormalizedTime(float normalizedTime) { NormalizedTime = normalizedTime; }
    }

    public class Animation : Behaviour { }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class GUITexture : Behaviour { }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> packed = new Dictionary<string, List<Object>>();

        /// <summary>The host packs an asset under a Resources path, as a build packs the Resources folders;
        /// it replaces one of the same name and type.</summary>
        public static void Pack(string path, Object asset)
        {
            if (!packed.ContainsKey(path)) packed[path] = new List<Object>();
            packed[path].RemoveAll(a => a.name == asset.name && a.GetType() == asset.GetType());
            packed[path].Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return packed.TryGetValue(path, out List<Object> assets) ? assets.OfType<T>().ToArray() : new T[0];
        }
    }

    /// <summary>A GET request. Only hosts mapped by the setting UNITY_HOST_MAP ("name=host:port,…")
    /// are reached, at the address given; any other host fails as offline.</summary>
    public class WWW : YieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string error { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url)
        {
            var uri = new Uri(url);
            string target = null;
            foreach (string entry in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(','))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == uri.Host) target = pair[1].Trim();
            }
            if (target == null)
            {
                error = "Cannot resolve destination host";
                return;
            }
            var builder = new UriBuilder(uri);
            string[] hostPort = target.Split(':');
            builder.Host = hostPort[0];
            builder.Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80;
            try
            {
                // The constructor blocks until the reply or the 10-second timeout; Unity's WWW
                // returns at once and loads in the background, while here a coroutine that yields
                // it resumes next frame with the result already set.
                HttpResponseMessage response = client.GetAsync(builder.Uri).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
