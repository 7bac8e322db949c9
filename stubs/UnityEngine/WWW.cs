// Stand-in for Unity's WWW download and AssetBundle. A download runs in the background (HttpClient
// or a file:// read). A stand-in bundle is a text file, one asset a line: `name: Type, Type`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        long received, total;
        AssetBundle bundle;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public bool isDone => done;
        public float progress => done ? 1 : total > 0 ? (float)Interlocked.Read(ref received) / total : 0;
        public AssetBundle assetBundle => bundle ??= error == null ? AssetBundle.Parse(bytes) : null;

        // Frees the downloaded data.
        public void Dispose() => bytes = new byte[0];

        public WWW(string url) => Task.Run(async () =>
        {
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                else
                {
                    using var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                    if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
                    total = response.Content.Headers.ContentLength ?? 0;
                    using var body = await response.Content.ReadAsStreamAsync();
                    var into = new MemoryStream();
                    var chunk = new byte[8192];
                    for (int n; (n = await body.ReadAsync(chunk)) > 0; Interlocked.Add(ref received, n)) into.Write(chunk, 0, n);
                    bytes = into.ToArray();
                }
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        });
    }

    public class AssetBundle : Object
    {
        Dictionary<string, Type[]> assets;

        // Gives null for anything that is not a stand-in bundle, as Unity does for a bad bundle.
        internal static AssetBundle Parse(byte[] bytes)
        {
            var assets = new Dictionary<string, Type[]>();
            foreach (var line in Encoding.UTF8.GetString(bytes).Split('\n').Where(l => l.Trim() != ""))
            {
                var parts = line.Split(':');
                if (parts.Length != 2) return null;
                var types = parts[1].Split(',').Select(n => AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(n.Trim())).FirstOrDefault(t => t != null && t.IsSubclassOf(typeof(Component)))).ToArray();
                if (types.Contains(null)) return null;
                assets[parts[0].Trim()] = types;
            }
            return assets.Count == 0 ? null : new AssetBundle { assets = assets };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out var types)) return null;
            var prefab = new GameObject(name, false);
            foreach (var t in types) prefab.AddComponent(t);
            return prefab as T;
        }

        /// <summary>
        /// The flag is ignored and only this bundle's asset list is emptied, so later LoadAsset
        /// calls give null; in Unity, true also destroys the objects already loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
    }
}
