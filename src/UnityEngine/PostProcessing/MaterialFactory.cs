/*
 * Caches one Material per shader name, so repeated Get calls share the same instance. Get finds
 * the shader by name and throws ArgumentException when it is missing. Dispose destroys every
 * cached material and empties the cache, and later Get calls then build fresh ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    // Material that lives for the duration of the scene - must be destroyed manually
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            // Create the shader resource if it doesn't exist
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps only the text after the last slash, so "Hidden/Foo/Bar" gives
                // "PostFX - Bar". A name with no slash is used whole, because LastIndexOf returns
                // -1.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var cached in m_Materials)
                GraphicsUtils.Destroy(cached.Value);

            m_Materials.Clear();
        }
    }
}
