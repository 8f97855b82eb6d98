/*
 * Applies the ambient lighting set in the inspector to the scene's render settings once at start.
 * Mode 1 switches to flat ambient and sets only the intensity. Mode 2 switches to trilight and
 * also applies the sky, equator and ground colors.
 */
using UnityEngine;
using UnityEngine.Rendering;
using EvriDor;
using EvriDor.Managers;

/// <summary>
/// 开局设置背景色数据
/// </summary>
public class BgColorSetter : MonoBehaviour
{
    #region 场景环境光设置

    /// <summary>
    /// Only 1 and 2 are handled; any other value leaves the scene's ambient settings as they were.
    /// </summary>
    public int ambientMode = 1;

    public float ambientIntensity = 1.0f;

    public Color ambientSkyColor = new Color32(255, 255, 255, 255);

    public Color ambientEquatorColor = new Color32(181, 181, 181, 255);

    public Color ambientGroundColor = new Color32(127, 127, 127, 255);

    #endregion 场景环境光设置

    private void Start()
    {
        SetAmbient();
        Debug.Log("5 % 11 = " + (5 % 11));
    }

    /// <summary>
    /// 设置环境光色度值
    /// </summary>
    private void SetAmbient()
    {
        if (ambientMode == 1)
        {
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientIntensity = ambientIntensity;
        }
        else if (ambientMode == 2)
        {
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientIntensity = ambientIntensity;
            RenderSettings.ambientSkyColor = ambientSkyColor;
            RenderSettings.ambientEquatorColor = ambientEquatorColor;
            RenderSettings.ambientGroundColor = ambientGroundColor;
        }
    }
}
