/*
 * Swaps the sharedMaterial of an object's MeshRenderer and of its child renderers for one override
 * material. It remembers each renderer's original so that clearing the override, or destroying the
 * component, puts the original back. The static helpers add or remove the component on a
 * GameObject, and removal relies on OnDestroy to restore the materials.
 */
using DORBEDEX.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A child carrying this component keeps its own material; the object's own renderer is not checked
/// for it.
/// </summary>
public class KeepMaterialFlag : MonoBehaviour
{

}

[ExecuteInEditMode]
public class MaterialOverrideComponent : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {

    }

    /// <summary>
    /// Clearing the material restores every recorded original before the component goes away.
    /// </summary>
    public void OnDestroy()
    {
        SetMaterial(null);
    }

    /// <summary>
    /// Holds each renderer's original material, recorded the first time that renderer is touched,
    /// so switching between override materials never records an override as an original.
    /// </summary>
    Dictionary<MeshRenderer, Material> m_meshRendererMaterials = new Dictionary<MeshRenderer, Material>();
    Material m_material;

    public Material Material
    {
        get
        {
            return m_material;
        }

        set
        {
            SetMaterial(value);
        }
    }

    void SetMaterial(Material material)
    {
        // Setting the current value again, including null twice in a row, does nothing.
        if (m_material == material)
        {
            return;
        }
        m_material = material;

        // Reset Meshes
        if(m_meshRendererMaterials == null)
        {
            m_meshRendererMaterials = new Dictionary<MeshRenderer, Material>();
        }

        List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

        // Get self material
        var meshRen = GetComponent<MeshRenderer>();
        if(meshRen != null)
        {
            meshRenderers.Add(meshRen);
        }


        // Get children material mesh renderers
        foreach (GameObject child in transform.GetChildrenRecursive())
        {
            // Ignore if this item has been marked to not have the material applied
            if (child.GetComponent<KeepMaterialFlag>() != null)
            {
                continue;
            }

            var childMeshRen = child.GetComponent<MeshRenderer>();
            if (childMeshRen != null)
            {
                meshRenderers.Add(childMeshRen);
            }
        }

        // Apply Material
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            // Save mat
            if(!m_meshRendererMaterials.ContainsKey(meshRenderer))
            {
                m_meshRendererMaterials.Add(meshRenderer, meshRenderer.sharedMaterial);
            }
            // Set Mat
            if (material != null)
            {
                meshRenderer.sharedMaterial = material;
            }
            else
            {
                // For a renderer first seen during a null call, the stored value is its current
                // material, so that renderer is left as it is.
                meshRenderer.sharedMaterial = m_meshRendererMaterials[meshRenderer];
            }

           

        }


    }

    public static void ApplyToObject(GameObject gameObject, Material material)
    {
        // A null material means the override is removed.
        if (material == null)
        {
            UnapplyFromObject(gameObject);
            return;
        }

        // Add
        var comp = gameObject.GetComponent<MaterialOverrideComponent>();
        if (comp == null)
        {
            comp = gameObject.AddComponent<MaterialOverrideComponent>();
        }

        // Set
        comp.Material = material;

    }

    public static void UnapplyFromObject(GameObject gameObject)
    {
        var comp = gameObject.GetComponent<MaterialOverrideComponent>();
        if (comp != null)
        {
            // Destroy takes effect at the end of the frame and runs OnDestroy, which restores the
            // original materials.
            GameObject.Destroy(comp);
        }
    }
}
