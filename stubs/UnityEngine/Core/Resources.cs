// Stand-in for Unity's UnityEngine.Resources (engine stand-in): files under <dataPath>/Resources, and prefabs built from Resources/Wiring.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void Reset()
		{
			cache.Clear();
			Wiring.Reset();
		}

		/// <summary>A .json / .txt file as a TextAsset, a .wav as an AudioClip, a prefab named in the wiring file; else null.</summary>
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out var hit) && hit) return hit;
			Object result = null;
			string name = Path.GetFileName(path);
			if (Wiring.HasPrefab(name)) result = Wiring.MakePrefab(name);
			else
			{
				string file = Path.Combine(Application.dataPath, "Resources", path);
				if (File.Exists(file + ".json")) result = new TextAsset(File.ReadAllText(file + ".json", Encoding.UTF8));
				else if (File.Exists(file + ".txt")) result = new TextAsset(File.ReadAllText(file + ".txt", Encoding.UTF8));
				else if (File.Exists(file + ".wav")) result = LoadWav(file + ".wav");
			}
			if (result == null) return null;
			result.name = name;
			cache[path] = result;
			return result;
		}

		static AudioClip LoadWav(string file)
		{
			var clip = new AudioClip();
			byte[] data = File.ReadAllBytes(file);
			if (data.Length >= 44)
			{
				int channels = BitConverter.ToInt16(data, 22), rate = BitConverter.ToInt32(data, 24), bits = BitConverter.ToInt16(data, 34);
				int bytesPerSecond = Math.Max(1, rate * channels * bits / 8);
				clip.length = (data.Length - 44) / (float)bytesPerSecond;
			}
			return clip;
		}
	}
}
