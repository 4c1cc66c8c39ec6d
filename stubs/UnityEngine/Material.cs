// Stand-in for Unity's Material and Shader (engine not rebuilt): nothing is drawn; a material is a bag of named
// properties that reads back what was set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

		// Shader assets are not loaded, so every name finds a shader of that name (the same one each time).
		public static Shader Find(string aName)
		{
			Shader shader;
			if (!shaders.TryGetValue(aName, out shader))
			{
				shader = new Shader();
				shader.name = aName;
				shaders[aName] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string aName)
		{
			int id;
			if (!propertyIds.TryGetValue(aName, out id))
			{
				id = propertyIds.Count + 1;
				propertyIds[aName] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		// Each dictionary is replaced, never changed in place, so a memberwise copy of a material never shares later
		// changes with its source.
		private Dictionary<int, Color> colors = new Dictionary<int, Color>();
		private Dictionary<int, float> floats = new Dictionary<int, float>();
		private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

		// The renderer that made this material its own instance (see Renderer.material).
		internal Renderer owner;

		// The blank material asset that Resources gives.
		private Material() : this((Shader)null)
		{
		}

		// The main colour starts white, as the shaders' default.
		public Material(Shader aShader)
		{
			shader = aShader;
			name = aShader != null ? aShader.name : string.Empty;
			SetColor("_Color", Color.white);
		}

		public Material(Material aSource)
		{
			shader = aSource.shader;
			name = aSource.name;
			renderQueue = aSource.renderQueue;
			colors = aSource.colors;
			floats = aSource.floats;
			textures = aSource.textures;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string aName, Color aColor) { SetColor(Shader.PropertyToID(aName), aColor); }
		public void SetColor(int anId, Color aColor) { colors = With(colors, anId, aColor); }
		public Color GetColor(string aName) { return GetColor(Shader.PropertyToID(aName)); }
		public Color GetColor(int anId) { Color value; colors.TryGetValue(anId, out value); return value; }

		public void SetFloat(string aName, float aValue) { SetFloat(Shader.PropertyToID(aName), aValue); }
		public void SetFloat(int anId, float aValue) { floats = With(floats, anId, aValue); }
		public float GetFloat(string aName) { return GetFloat(Shader.PropertyToID(aName)); }
		public float GetFloat(int anId) { float value; floats.TryGetValue(anId, out value); return value; }

		public void SetTexture(string aName, Texture aTexture) { SetTexture(Shader.PropertyToID(aName), aTexture); }
		public void SetTexture(int anId, Texture aTexture) { textures = With(textures, anId, aTexture); }
		public Texture GetTexture(string aName) { return GetTexture(Shader.PropertyToID(aName)); }
		public Texture GetTexture(int anId) { Texture value; textures.TryGetValue(anId, out value); return value; }

		private static Dictionary<int, T> With<T>(Dictionary<int, T> aSource, int anId, T aValue)
		{
			Dictionary<int, T> copy = new Dictionary<int, T>(aSource);
			copy[anId] = aValue;
			return copy;
		}
	}
}
