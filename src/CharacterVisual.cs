/*
 * Tints a character when it starts by writing its spec's material into chosen renderer slots. If
 * no slots are configured, every child renderer is listed with all of its material slots.
 * SetMaterials does nothing outside play mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterVisual : MonoBehaviour
{
    [System.Serializable]
    public class RendererSpec
    {
        public Renderer renderer;

        public List<int> materialIndices;
    }
    
    public CharacterId id;
    public List<RendererSpec> rendererSpecs;

    // Start is called before the first frame update
    void Start()
    {
        id = GetComponent<CharacterId>();
        ComputeRenderers();
        SetMaterials();
    }

    void ComputeRenderers()
    {
        if (rendererSpecs == null || rendererSpecs.Count <= 0)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {
                var spec = new RendererSpec();
                spec.renderer = r;
                spec.materialIndices = new List<int>();
                for (var i = 0; i < r.sharedMaterials.Length; ++i)
                {
                    spec.materialIndices.Add(i);
                }
                rendererSpecs.Add(spec);
            }
        }
    }

    void SetMaterials()
    {
        if (!Application.isPlaying) return;
        foreach (var spec in rendererSpecs)
        {
            // The sharedMaterials array is a copy, so the replaced slots take effect only when the
            // array is assigned back below.
            var materials = spec.renderer.sharedMaterials;
            foreach (var materialIndex in spec.materialIndices)
            {
                // Every listed slot index receives the same material.
                materials[materialIndex] = id.spec.material;
            }
            spec.renderer.sharedMaterials = materials;
        }
    }
}
