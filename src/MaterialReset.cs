/*
 * On application quit, sets fixed cutoff and light values on the assigned materials and clears the
 * light texture.
 */
using UnityEngine;

public class MaterialReset : MonoBehaviour
{
    public Material[] CutoffMaterials;
    public Material LightMaterial;
    public void OnApplicationQuit()
    {
        // restore
        foreach (Material m in CutoffMaterials)
        {
            m.SetFloat("_Cutoff", 1f);
        }
        LightMaterial.SetVector("_Point", new Vector4(25f, 0f, 0f, 20f));
        LightMaterial.SetInt("_LightsSize", 0);
        LightMaterial.SetTexture("_Lights", null);
    }
}
