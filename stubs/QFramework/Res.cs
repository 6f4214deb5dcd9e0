// Stand-in for QFramework's ResKit loader: "NetImage:"+path gives a Texture2D read from the file,
// "LocalAudio:"+path gives an AudioClip shaped like the WAV file; loads finish on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace QFramework
{
    public interface IRes { object Asset { get; } }

    sealed class LoadedRes : IRes { public object Asset { get; set; } }

    public static class NetImageResUtil
    {
        public const string Prefix = "NetImage:";
        public static string ToNetImageResName(this string path) => Prefix + path;
    }

    public static class LocalAudioResUtil
    {
        public const string Prefix = "LocalAudio:";
        public static string ToLocalAudioResName(this string path) => Prefix + path;
    }

    public class ResLoader
    {
        readonly List<(string name, Action<bool, IRes> onLoaded)> mQueue = new List<(string, Action<bool, IRes>)>();
        int mGeneration;

        public static ResLoader Allocate() => new ResLoader();

        public void Add2Load(string resName, Action<bool, IRes> onLoaded, bool lastOrder = true)
        {
            if (lastOrder) mQueue.Add((resName, onLoaded));
            else mQueue.Insert(0, (resName, onLoaded));
        }

        /// <summary>Loads everything queued so far on the next frame, then calls onAllLoaded.</summary>
        public void LoadAsync(Action onAllLoaded = null)
        {
            var batch = mQueue.ToArray();
            mQueue.Clear();
            new CoroutineAction(Load(batch, mGeneration, onAllLoaded)).StartGlobal();
        }

        /// <summary>Drops queued and unfinished loads; their callbacks are not called.</summary>
        public void Recycle2Cache()
        {
            mQueue.Clear();
            mGeneration++;
        }

        IEnumerator Load((string name, Action<bool, IRes> onLoaded)[] batch, int generation, Action onAllLoaded)
        {
            yield return null;
            foreach (var (name, onLoaded) in batch)
            {
                if (generation != mGeneration) yield break;
                var asset = LoadAsset(name);
                onLoaded?.Invoke(asset != null, new LoadedRes { Asset = asset });
            }
            if (generation == mGeneration) onAllLoaded?.Invoke();
        }

        static object LoadAsset(string resName)
        {
            if (resName.StartsWith(NetImageResUtil.Prefix))
            {
                var path = resName.Substring(NetImageResUtil.Prefix.Length);
                if (!File.Exists(path)) return null;
                var texture = new Texture2D(2, 2);
                // The path is read as a local file here, whereas ResKit's NetImage resources are
                // fetched as URLs through a web request.
                if (!texture.LoadImage(File.ReadAllBytes(path))) return null;
                texture.name = Path.GetFileNameWithoutExtension(path);
                return texture;
            }
            if (resName.StartsWith(LocalAudioResUtil.Prefix))
                return LoadWav(resName.Substring(LocalAudioResUtil.Prefix.Length));
            return null;
        }

        /// <summary>Reads a RIFF/WAVE header: channels and rate from "fmt ", length from "data".</summary>
        static AudioClip LoadWav(string path)
        {
            if (!File.Exists(path)) return null;
            var b = File.ReadAllBytes(path);
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
                return null;
            int channels = 0, frequency = 0, bits = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                var id = Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt " && i + 24 <= b.Length)
                {
                    channels = BitConverter.ToInt16(b, i + 10);
                    frequency = BitConverter.ToInt32(b, i + 12);
                    bits = BitConverter.ToInt16(b, i + 22);
                }
                else if (id == "data")
                {
                    if (channels <= 0 || frequency <= 0 || bits <= 0) return null;
                    if (size < 0 || size > b.Length - i - 8) size = b.Length - i - 8;
                    int samples = size / (channels * Math.Max(1, bits / 8));
                    // The clip gets the file's sample count, channels and rate, but no sample data
                    // is written into it, so it plays silence, unlike a clip ResKit loads from the
                    // file.
                    return AudioClip.Create(Path.GetFileNameWithoutExtension(path), samples, channels, frequency, false);
                }
                if (size < 0) return null;
                i += 8 + size + (size & 1);
            }
            return null;
        }
    }
}
