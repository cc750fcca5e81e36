// Stand-in for Unity's engine API (assets and media): Texture, Texture2D (PNG/JPG through
// StbImageSharp/StbImageWriteSharp), RenderTexture, TextAsset, AudioClip, AudioSource, Animator,
// Renderer, Material, SkinnedMeshRenderer, LineRenderer, WWW (HttpClient; file:// read from disk),
// WWWForm, AssetBundle (a zip archive of text assets) and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth = 24) { this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		Color[] px;
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; px = new Color[w * h]; }
		/// <summary>
		/// Coordinates out of range are always clamped here; Unity clamps or repeats them according
		/// to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => px[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
		/// <summary>
		/// This does nothing here, whereas Unity uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		// There is no screen here: what is read is black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}
		static byte B(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255);
		// Rows top first, as image files store them (Unity's y runs upward).
		byte[] Raw()
		{
			var d = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					var c = px[(height - 1 - y) * width + x];
					int i = (y * width + x) * 4;
					d[i] = B(c.r); d[i + 1] = B(c.g); d[i + 2] = B(c.b); d[i + 3] = B(c.a);
				}
			return d;
		}
		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(Raw(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
		public byte[] EncodeToJPG(int quality = 75)
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(Raw(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
			return ms.ToArray();
		}
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			var d = img.Data;
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					px[y * width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
				}
			return true;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd();
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; }
	}

	// Audio runs in real time: a clip plays for its length of unscaled time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop;
		public float volume = 1;
		[NonSerialized] bool playing;
		[NonSerialized] double end, shotEnd;
		public bool isPlaying => playing && clip != null && (loop || Engine.utime < end) || Engine.utime < shotEnd;
		public void Play() { playing = true; end = Engine.utime + (clip?.length ?? 0); }
		public void Stop() { playing = false; shotEnd = 0; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip != null) shotEnd = Math.Max(shotEnd, Engine.utime + clip.length);
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// The state name is ignored here; Unity's Animator switches to that state.
		/// </summary>
		public void Play(string stateName) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] Material mat;
		public Material material
		{
			get => mat ?? (mat = sharedMaterial == null ? new Material() : new Material(sharedMaterial));
			set => mat = value;
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public int numPositions { get => positions.Length; set => Array.Resize(ref positions, value); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
		/// <summary>
		/// The colors and widths are discarded here, while Unity's LineRenderer applies them.
		/// </summary>
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}

	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
	}

	/// <summary>
	/// Only the headers exist here; Unity's WWWForm also collects fields and builds the request
	/// body.
	/// </summary>
	public class WWWForm
	{
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	// Fetches in the background (file:// URLs are read at once); error is null on success.
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string err;
		byte[] data;
		Texture2D tex;
		AssetBundle bundle;
		public readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				var p = Uri.UnescapeDataString(url.Substring(7));
				while (p.StartsWith("//")) p = p.Substring(1);
				try { data = File.ReadAllBytes(p); }
				catch (Exception e) { err = "Couldn't open file " + p + ": " + e.Message; }
				done = true;
			}
			else Task.Run(() => Fetch(postData, headers));
		}

		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null) req.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				var r = await http.SendAsync(req);
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}

		public override bool keepWaiting => !done;
		public bool isDone => done;
		/// <summary>
		/// Progress jumps from 0 to 1 here, while Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress => done ? 1 : 0;
		public string error => done ? err : null;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
		public string text => done && data != null ? new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd() : "";
		public Texture2D texture
		{
			get
			{
				if (tex == null && done)
				{
					tex = new Texture2D(8, 8);
					if (!tex.LoadImage(bytes)) tex = null;
				}
				return tex;
			}
		}
		public AssetBundle assetBundle => bundle ?? (bundle = done && err == null ? AssetBundle.LoadFromMemory(data) : null);
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (File.Exists(path)) return LoadFromMemory(File.ReadAllBytes(path));
			Debug.LogError("Unable to open archive file: " + path);
			return null;
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			try
			{
				var b = new AssetBundle();
				using (var z = new ZipArchive(new MemoryStream(binary)))
					foreach (var e in z.Entries.Where(e => !e.FullName.EndsWith("/")))
					{
						var ms = new MemoryStream();
						using (var s = e.Open()) s.CopyTo(ms);
						b.files[e.FullName] = ms.ToArray();
					}
				return b;
			}
			catch (Exception) { return null; }
		}

		static TextAsset Asset(KeyValuePair<string, byte[]> f) => new TextAsset(Path.GetFileNameWithoutExtension(f.Key), f.Value);

		/// <summary>
		/// Every entry loads as a TextAsset, so any other T gives null, unlike Unity, which loads
		/// assets by their stored type.
		/// </summary>
		public T LoadAsset<T>(string name) where T : Object
		{
			bool Is(string k) => string.Equals(k, name, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase);
			var f = files.FirstOrDefault(kv => Is(kv.Key));
			return f.Key == null ? null : Asset(f) as T;
		}

		public Object[] LoadAllAssets() => files.Select(Asset).ToArray<Object>();
	}
}
