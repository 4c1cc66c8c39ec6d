/*
 * Lazily creates one material per shader name, returns the cached one on later requests, and
 * destroys them all in Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
	public sealed class MaterialFactory : IDisposable
	{
		Dictionary<string, Material> m_Materials;

		public MaterialFactory()
		{
			m_Materials = new Dictionary<string, Material>();
		}

		public Material Get(string shaderName)
		{
			Material material;

			if (!m_Materials.TryGetValue(shaderName, out material))
			{
				var shader = Shader.Find(shaderName);

				// A missing shader throws without caching anything, so a later call retries the
				// lookup.
				if (shader == null)
					throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

				// The name keeps the text after the last slash, so "Hidden/Post FX/Bloom" gives
				// "PostFX - Bloom", and a name with no slash is kept whole because LastIndexOf
				// returns -1; DontSave keeps the material out of saved scenes.
				material = new Material(shader)
				{
					name        = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
					hideFlags   = HideFlags.DontSave
				};

				m_Materials.Add(shaderName, material);
			}

			return material;
		}

		public void Dispose()
		{
			var enm = m_Materials.GetEnumerator();

			while(enm.MoveNext())
			{
				var mat = enm.Current.Value;
				GraphicsUtils.Destroy(mat);
			}

			// Clearing stops Get from returning destroyed materials, so later calls build new
			// ones.
			m_Materials.Clear();
		}
	}
}
