// Stands in for the Unity engine's AssetBundle: a bundle is a folder, and its asset NAME is the
// WAV file NAME.wav in it, loaded as an AudioClip whose length comes from the WAV header.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly string _folder;
        private readonly List<Object> _loaded = new List<Object>();

        private AssetBundle(string folder)
        {
            _folder = folder;
            name = Path.GetFileName(folder);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return Directory.Exists(path) ? new AssetBundle(path) : null;
        }

        public Object LoadAsset(string name)
        {
            string path = Path.Combine(_folder, name + ".wav");
            if (!File.Exists(path))
            {
                return null;
            }
            AudioClip clip = new AudioClip(name, WavLength(path), false);
            _loaded.Add(clip);
            return clip;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _loaded)
                {
                    Destroy(asset);
                }
            }
            _loaded.Clear();
            destroyed = true;
        }

        // Seconds = bytes of the "data" chunk over the byte rate of the "fmt " chunk.
        private static float WavLength(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.ReadBytes(12);
                int byteRate = 0;
                while (true)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    if (id == "data")
                    {
                        return (float)size / byteRate;
                    }
                    byte[] chunk = reader.ReadBytes(size + (size & 1));
                    if (id == "fmt ")
                    {
                        byteRate = System.BitConverter.ToInt32(chunk, 8);
                    }
                }
            }
        }
    }
}
