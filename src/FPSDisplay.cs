/*
 * Shows a smoothed frame rate in a text field and refreshes it every 0.1 seconds of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用以调试游戏帧数,把空物体放到场景中并挂载该脚本即可。
///参考自 https://wiki.unity3d.com/index.php?title=FramesPerSecond。
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    public Text fpsDisplay;

    //两次调用update的间隔，和此间隔内既往的时间
    private float timeLeft, deltaTime;

    //刷新fps的间隔
    private float updateInterval = 0.1F;

    private void Start()
    {
        timeLeft = updateInterval;
    }

    private void Update()
    {
        // Exponential moving average: each frame moves the estimate 10% toward the latest unscaled
        // frame time, so 0.020 becomes 0.0198 after a 0.018-second frame.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float fps = 1 / deltaTime;

        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0.0)
        {
            fpsDisplay.text = "FPS: " + fps;
            timeLeft = updateInterval;
        }
    }
}
