/*
 * Colours an item by writing its owner's spec material into chosen renderer slots. With
 * ExecuteInEditMode, Start also runs in the editor, where an empty list is filled from every child
 * renderer and all of its slots. Materials change only in play mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ItemVisual : MonoBehaviour
{
    public ItemOwnerId ownerId;
    
    [System.Serializable]
    public class RendererSpec
    {
        public Renderer renderer;

        public List<int> materialIndices;
    }

    public List<RendererSpec> rendererSpecs;

    // Start is called before the first frame update
    void Start()
    {
        ownerId = GetComponent<ItemOwnerId>();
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
            var materials = spec.renderer.sharedMaterials;
            foreach (var materialIndex in spec.materialIndices)
            {
                // The material comes from ItemOwnerId, whose ownerSpec follows its ownerId.
                materials[materialIndex] = ownerId.ownerSpec.material;
            }
            spec.renderer.sharedMaterials = materials;
        }
    }

    /// <summary>
    /// Draws a small wire sphere at the item's pivot in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, 0.03f);
    }
}
