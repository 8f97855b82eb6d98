/*
 * Plays out the logo: when the animation calls ShowLogo, a coroutine waits until layer 0 has
 * finished one full pass, freezes the animator and loads the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Logo显示动画的逻辑，挂在该动画上
/// </summary>
public class LogoScene : MonoBehaviour
{
    public Animator logoAni;

    /// <summary>
    /// 由Logo动画回调,方便起见回调中把动画也停止了
    /// </summary>
    public void ShowLogo()
    {
        StartCoroutine(ShowLogoCoroutine());
    }

    private IEnumerator ShowLogoCoroutine()
    {
        //logo陀螺仪转动动画
        yield return new WaitUntil(() => logoAni.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        logoAni.speed = 0;

        // mainScence
        SceneManager.LoadScene("MainScence");
    }
}
