// Stands in for the Unity engine: textures with real pixels, sprites, renderers, materials, the camera,
// sorting layers and Graphics. Nothing is drawn; Host.ScreenListing lists what would be.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;

		public virtual int width { get { return w; } }

		public virtual int height { get { return h; } }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		internal Color[] pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
			pixels = new Color[w * h];
		}

		/// <summary>A blank placeholder texture (art is missing).</summary>
		internal static Texture2D Blank(string name) { return new Texture2D(16, 16, TextureFormat.RGBA32, false) { name = name }; }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Mathf.Clamp(x, 0, w - 1);
				y = Mathf.Clamp(y, 0, h - 1);
			}
			else
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			return y * w + x;
		}

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		/// <summary>The block's pixels; parts outside the texture (a placeholder smaller than the art) are clear.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (x + i >= 0 && x + i < w && y + j >= 0 && y + j < h) block[j * blockWidth + i] = pixels[(y + j) * w + x + i];
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

		/// <summary>Sets the block's pixels; parts outside the texture are left out.</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (x + i >= 0 && x + i < w && y + j >= 0 && y + j < h) pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
		}

		public void Apply() { }

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}

	public class RenderTexture : Texture { }

	public sealed class Sprite : Object
	{
		Texture2D tex;
		Rect r;
		Vector2 pivotPixels;
		float ppu;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { tex = texture, r = rect, pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit };
		}

		/// <summary>A blank sprite covering a blank texture, named after what was asked for (art is missing).</summary>
		internal static Sprite Blank(string name, Texture2D texture)
		{
			Sprite s = Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 1f), 1f);
			s.name = name;
			return s;
		}

		public Rect rect { get { return r; } }

		public Rect textureRect { get { return r; } }

		public Texture2D texture { get { return tex; } }

		/// <summary>In pixels from the rect's bottom-left corner, as Unity gives it.</summary>
		public Vector2 pivot { get { return pivotPixels; } }

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(r.width / ppu, r.height / ppu, 0.2f);
				Vector3 center = new Vector3((r.width / 2f - pivotPixels.x) / ppu, (r.height / 2f - pivotPixels.y) / ppu, 0f);
				return new Bounds(center, size);
			}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Material() { }

		public Material(Shader shader) { name = shader != null ? shader.name : ""; }

		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		Material mat;
		string layerName = "Default";

		public bool enabled { get; set; } = true;

		public Material material
		{
			get { return mat ?? (mat = new Material(Shader.Find("Sprites/Default"))); }
			set { mat = value; }
		}

		public string sortingLayerName { get { return layerName; } set { layerName = value ?? "Default"; } }

		public int sortingLayerID
		{
			get { return SortingLayer.NameToID(layerName); }
			set { layerName = SortingLayer.IDToName(value); }
		}

		public int sortingOrder { get; set; }

		public Bounds bounds { get { return LocalBounds(); } }

		internal virtual Bounds LocalBounds() { return new Bounds(transform.position, Vector3.zero); }
	}

	public sealed class SpriteRenderer : Renderer
	{
		Vector2? sizeSet;

		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		public bool flipX { get; set; }

		public Vector2 size
		{
			get { return sizeSet ?? (sprite == null ? Vector2.zero : (Vector2)sprite.bounds.size); }
			set { sizeSet = value; }
		}

		/// <summary>World bounds of the sprite: its local bounds scaled and moved by the transform (rotation ignored).</summary>
		internal override Bounds LocalBounds()
		{
			if (sprite == null) return new Bounds(transform.position, Vector3.zero);
			Bounds b = sprite.bounds;
			Vector3 s = transform.lossyScale, c = b.center, size = b.size;
			Vector3 center = transform.TransformPoint(new Vector3(flipX ? -c.x : c.x, c.y, c.z));
			return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
		}
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;
	}

	/// <summary>Sorting layers in drawing order; names not listed here come after them in the order first asked for.</summary>
	public struct SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default", "Background", "Level", "Walls", "Enemies1", "Player", "Enemies2", "Enemies3", "Effects", "GUI", "Menu" };

		public static int NameToID(string name)
		{
			int i = names.IndexOf(name ?? "Default");
			if (i < 0) { names.Add(name); i = names.Count - 1; }
			return i;
		}

		internal static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : "Default"; }
	}

	public static class Graphics
	{
		/// <summary>Nothing is rendered here, so there is no image to copy.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }

		/// <summary>Copies a block of pixels between readable textures (parts outside either texture are left out).</summary>
		public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight, Texture dst, int dstElement, int dstMip, int dstX, int dstY)
		{
			if (src is Texture2D s && dst is Texture2D d)
				d.SetPixels(dstX, dstY, srcWidth, srcHeight, s.GetPixels(srcX, srcY, srcWidth, srcHeight));
		}
	}
}
