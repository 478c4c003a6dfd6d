// Stands in for the Unity engine: Resources, asset bundles, TextAsset and JsonUtility. Art and audio are
// missing, so they come as blank placeholders named after what was asked for (blank sprites and textures,
// silent clips); text and data come from real files. An asset bundle is a folder of files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string content;

		internal TextAsset(string name, string text) { this.name = name; content = text; }

		public string text { get { return content; } }

		public override string ToString() { return content; }
	}

	public static class Resources
	{
		/// <summary>Blank frames given for a sprite sheet: more than the highest frame index the game uses (773, the effects sheet).</summary>
		internal const int SheetFrames = 1024;

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();

		internal static void Clear() { cache.Clear(); sheets.Clear(); }

		/// <summary>Missing art or audio of the given kind, named after what was asked for.</summary>
		internal static Object Placeholder(Type type, string name)
		{
			if (type == typeof(Sprite)) return Sprite.Blank(name, Texture2D.Blank(name));
			if (type == typeof(AudioClip)) return AudioClip.Silent(name);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return Texture2D.Blank(name);
			if (type == typeof(Material)) return new Material { name = name };
			if (type == typeof(AudioMixer)) return new AudioMixer { name = name };
			return null;
		}

		/// <summary>The type of asset is not given: a mixer for names ending in "Mixer", otherwise a sprite.</summary>
		public static Object Load(string path)
		{
			return Load(path, path.EndsWith("Mixer", StringComparison.Ordinal) ? typeof(AudioMixer) : typeof(Sprite));
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// Gives a placeholder for every sprite, clip, texture, material or mixer path, whether or
		/// not such an asset exists, where Unity's Resources.Load returns null when nothing is
		/// found at the path; other types give null here.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			if (!cache.TryGetValue(key, out Object o) || !o)
				cache[key] = o = Placeholder(systemTypeInstance, path);
			return o;
		}

		/// <summary>
		/// Sprites always come as the fixed sheet of SheetFrames blank frames, and other types as
		/// at most one asset, where Unity returns every asset of the type in the folder or file at
		/// the path.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) return Sheet(path).Cast<T>().ToArray();
			T one = Load<T>(path);
			return one == null ? new T[0] : new[] { one };
		}

		/// <summary>A sprite sheet's frames: SheetFrames blank sprites named path_0, path_1, ... on one blank texture.</summary>
		internal static Sprite[] Sheet(string path)
		{
			if (!sheets.TryGetValue(path, out Sprite[] frames))
			{
				Texture2D sheet = Texture2D.Blank(path);
				frames = new Sprite[SheetFrames];
				for (int i = 0; i < frames.Length; i++) frames[i] = Sprite.Blank(path + "_" + i, sheet);
				sheets[path] = frames;
			}
			return frames;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			IEnumerable<Object> all = AssetBundle.loaded.Cast<Object>()
				.Concat(Host.gameObjects)
				.Concat(Host.gameObjects.SelectMany(g => g.components))
				.Concat(cache.Values);
			return all.OfType<T>().Where(o => o).Distinct().ToArray();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object result;

		public Object asset { get { return result; } }
	}

	public class AssetBundleRequest : ResourceRequest
	{
		internal Object[] all = new Object[0];

		public Object[] allAssets { get { return all; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;

		public AssetBundle assetBundle { get { return bundle; } }
	}

	/// <summary>A folder of files: text assets are read from them, art and audio are blank placeholders.</summary>
	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		string folder;

		public static AssetBundle LoadFromFile(string path)
		{
			if (!Directory.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			if (loaded.Any(b => b.name == path))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			AssetBundle bundle = new AssetBundle { name = path, folder = path };
			loaded.Add(bundle);
			return bundle;
		}

		/// <summary>
		/// The request is done at once, where Unity finishes it on a later frame.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest { bundle = LoadFromFile(path), done = true };
		}

		string FindFile(string name)
		{
			if (!Directory.Exists(folder)) return null;
			string[] files = Directory.GetFiles(folder);
			string want = name.Replace('\\', '/');
			want = want.Substring(want.LastIndexOf('/') + 1);
			return files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), want, StringComparison.OrdinalIgnoreCase))
				?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), want, StringComparison.OrdinalIgnoreCase));
		}

		Object Asset(Type type, string name)
		{
			if (type == typeof(TextAsset))
			{
				string file = FindFile(name);
				return file == null ? null : new TextAsset(name, File.ReadAllText(file));
			}
			return Resources.Placeholder(type, name);
		}

		public T LoadAsset<T>(string name) where T : Object { return Asset(typeof(T), name) as T; }

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			Object a = Asset(typeof(T), name);
			return new AssetBundleRequest { result = a, all = a == null ? new Object[0] : new[] { a }, done = true };
		}

		public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
		{
			Object[] all = GetAllAssetNames().Select(n => Asset(typeof(T), Path.GetFileNameWithoutExtension(n))).Where(a => a != null).ToArray();
			return new AssetBundleRequest { result = all.FirstOrDefault(), all = all, done = true };
		}

		public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) where T : Object
		{
			Object[] all = typeof(T) == typeof(Sprite) ? Resources.Sheet(name).Cast<Object>().ToArray() : new[] { Asset(typeof(T), name) }.Where(a => a != null).ToArray();
			return new AssetBundleRequest { result = all.FirstOrDefault(), all = all, done = true };
		}

		/// <summary>
		/// The argument is ignored and no loaded object is destroyed, where Unity destroys the
		/// objects loaded from the bundle when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

		/// <summary>The names of the folder's files.</summary>
		public string[] GetAllAssetNames()
		{
			return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
		}
	}

	/// <summary>Unity's JsonUtility: public fields (and [SerializeField] ones) of [Serializable] types, arrays and List&lt;T&gt;.</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// System.Text.Json with IncludeFields reads public fields and public properties but not
		/// private [SerializeField] fields, while Unity's JsonUtility reads public and
		/// [SerializeField] fields and no properties.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			AllowTrailingCommas = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new LenientInt(), new LenientString() },
		};

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			T result = JsonSerializer.Deserialize<T>(json, options);
			object boxed = result;
			Fill(ref boxed, typeof(T), 0);
			return (T)boxed;
		}

		/// <summary>As Unity's serializer does: no null strings, arrays, lists or nested serializable objects.</summary>
		static void Fill(ref object value, Type type, int depth)
		{
			if (depth > 10) return;
			if (type == typeof(string)) { value ??= ""; return; }
			if (type.IsArray)
			{
				value ??= Array.CreateInstance(type.GetElementType(), 0);
				Array arr = (Array)value;
				for (int i = 0; i < arr.Length; i++) { object e = arr.GetValue(i); Fill(ref e, type.GetElementType(), depth + 1); arr.SetValue(e, i); }
				return;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				value ??= Activator.CreateInstance(type);
				IList list = (IList)value;
				for (int i = 0; i < list.Count; i++) { object e = list[i]; Fill(ref e, type.GetGenericArguments()[0], depth + 1); list[i] = e; }
				return;
			}
			if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) && depth > 0) return;
			if (value == null)
			{
				if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null && !type.IsValueType) return;
				value = Activator.CreateInstance(type);
			}
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				object v = f.GetValue(value);
				Fill(ref v, f.FieldType, depth + 1);
				f.SetValue(value, v);
			}
		}

		sealed class LenientInt : JsonConverter<int>
		{
			public override int Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				if (reader.TokenType == JsonTokenType.Number) return reader.TryGetInt32(out int i) ? i : (int)reader.GetDouble();
				if (reader.TokenType == JsonTokenType.String) return int.TryParse(reader.GetString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int s) ? s : 0;
				if (reader.TokenType == JsonTokenType.True || reader.TokenType == JsonTokenType.False) return reader.GetBoolean() ? 1 : 0;
				return 0;
			}

			public override void Write(Utf8JsonWriter writer, int value, JsonSerializerOptions options) { writer.WriteNumberValue(value); }
		}

		sealed class LenientString : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String: return reader.GetString();
					case JsonTokenType.Number: return System.Text.Encoding.UTF8.GetString(reader.ValueSpan);
					case JsonTokenType.True: return "True";
					case JsonTokenType.False: return "False";
					default: reader.Skip(); return "";
				}
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) { writer.WriteStringValue(value); }
		}
	}
}
