// Engine stand-in: WWW for local files and AssetBundle. No bundle format is read: a bundle file that exists opens as a
// bundle of the host's registered assets (UnityEngine.StandIn.Player.Assets), found by asset name, the last part of
// their path. A missing file, or any other URL, gives an error string and no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly HashSet<string> loaded = new HashSet<string>();
        readonly string _path;
        bool _unloaded;

        AssetBundle(string path) { _path = path; name = Path.GetFileName(path); }

        /// <summary>As Unity, a bundle file can be open only once at a time.</summary>
        internal static AssetBundle open(string path, out string error)
        {
            string full = Path.GetFullPath(path);
            error = null;
            if (!File.Exists(full)) { error = "Couldn't open file " + full; return null; }
            if (!loaded.Add(full)) { error = "The AssetBundle '" + full + "' can't be loaded because another AssetBundle with the same files is already loaded."; return null; }
            return new AssetBundle(full);
        }

        Object find(string assetName)
        {
            if (_unloaded) return null;
            return StandIn.Player.Assets.Where(p => p.Key == assetName || p.Key.EndsWith("/" + assetName)).Select(p => p.Value).FirstOrDefault();
        }

        public bool Contains(string name) { return find(name) != null; }
        public Object LoadAsset(string name) { return find(name); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (_unloaded) return;
            _unloaded = true;
            loaded.Remove(_path);
        }
    }

    /// <summary>A download that is done at once: file:// URLs are read from disk; nothing else can be reached.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string _url;
        AssetBundle _bundle;
        bool _bundleRead;
        string _error;

        public WWW(string url)
        {
            _url = url;
            if (!url.StartsWith("file://")) _error = "Cannot connect to destination host";
            else if (!File.Exists(localPath)) _error = "Couldn't open file " + localPath;
        }

        string localPath { get { return Uri.UnescapeDataString(_url.Substring("file://".Length)); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!_bundleRead && _error == null)
                {
                    _bundleRead = true;
                    _bundle = AssetBundle.open(localPath, out string e);
                    if (e != null) Debug.LogError(e);
                }
                return _bundle;
            }
        }
        public void Dispose() { }
    }
}
