/*
 * Tints the meshes of a tower shown on a button. Changes are made on renderer 0's material
 * instance, which is then shared by all listed renderers. SetEnabled sets a white or dark grey
 * base colour and reapplies the stored emission colour, or clear emission when disabled.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class VisualTowerForButtons : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] meshes;

    private Color emissionColor;

    private Material mat;

    public void CombineMeshes()
    {
    }

    public void SetEmmisionColor(Color emissionColor, bool overrideColor = true)
    {
        if (overrideColor)
        {
            this.emissionColor = emissionColor;
        }

        // Reading material gives renderer 0 its own copy, so the original asset stays unchanged.
        mat = meshes[0].material;
        mat.SetColor("_EmissionColor", emissionColor);
        mat.EnableKeyword("_EMISSION");

        foreach (var item in meshes)
        {
            item.sharedMaterial = mat;
        }
    }

    public void SetEnabled(bool enable)
    {
        mat = meshes[0].material;
        mat.color = enable ? Color.white : new Color(0.2f, 0.2f, 0.2f, 1f);

        foreach (var item in meshes)
        {
            item.sharedMaterial = mat;
            // overrideColor false keeps the stored colour, so disabling and then enabling restores
            // it.
            SetEmmisionColor(enable ? emissionColor : Color.clear, false);
        }
    }
}
