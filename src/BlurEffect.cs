/*
 * Blurs the camera image by downsampling it to a quarter of its size, running several four-tap
 * passes whose offsets widen each time, and drawing the result to the destination. One material is
 * shared by every instance and is built on demand from blurShader. An optional second BlurEffect
 * is switched off while this one is on. It is switched back on when this one turns off, but only
 * if an open window carries BlurBG.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Blur/Blur")]
public class BlurEffect : MonoBehaviour
{
    #region Variables

    public Shader blurShader;
    /// <summary>
    /// Static, so all instances share it; OnDisable destroys it and the material getter builds a
    /// new one on next use.
    /// </summary>
    private static Material m_Material = null;

    public BlurEffect disableBlur;

    public int iterations = 3;
    public float blurSpread = 0.6f;

    #region Properties

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(blurShader);
                m_Material.hideFlags = HideFlags.DontSave;
            }

            return m_Material;
        }
    }

    #endregion

    #endregion

    #region Monobehaviour Functions

    protected void Start()
    {
        // Turns itself off where image effects or the shader are not supported.
        if (!SystemInfo.supportsImageEffects)
        {
            this.enabled = false;
            return;
        }

        if (!blurShader || !material.shader.isSupported)
        {
            this.enabled = false;
            return;
        }
    }

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        // The tap distance grows with each pass: with blurSpread 0.6 the passes sample at 0.5, 1.1
        // and 1.7.
        float off = 0.5f + iteration * blurSpread;
        Graphics.BlitMultiTap(source, dest, material,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
            );
    }

    void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        float off = 1.0f;
        Graphics.BlitMultiTap(source, dest, material,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
            );
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The blur runs at quarter size; for example, 1920x1080 becomes 480x270.
        int rtW = source.width/4;
        int rtH = source.height/4;
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);

        // Copy source to the 4x4 smaller texture.
        DownSample4x(source, buffer);

        // Blur the small texture
        for (int i = 0; i < iterations; i++)
        {
            // Each pass reads the previous buffer and writes to a fresh temporary one. The old
            // buffer is released at once, so only one is held after the loop. With zero iterations
            // the downsampled image is drawn unblurred.
            RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
            FourTapCone(buffer, buffer2, i);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }
        Graphics.Blit(buffer, destination);

        RenderTexture.ReleaseTemporary(buffer);
    }

    void OnEnable()
    {
        if(disableBlur != null)
        {
            disableBlur.enabled = false;
        }
    }
    protected void OnDisable()
    {
        if(m_Material)
        {
            DestroyImmediate(m_Material);
        }

        if( disableBlur != null)
        {
            var window = InterfaceController.instance.GetAnyWindowOpen();
            if(window == null)
                return;

            bool havebluredwindow = window.GetComponent<BlurBG>();
            if(havebluredwindow == false)
                return;

            disableBlur.enabled = true;
        }
    }

    #endregion
}
