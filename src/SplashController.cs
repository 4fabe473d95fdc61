/*
 * Waits two seconds after Init, then asks GameManager to switch to the Menu scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SplashController : BaseController
{
    public static BaseController Instance;
    private void Awake()
    {
        Instance = this;
    }

    IEnumerator NextScene()
    {
        yield return new WaitForSeconds(2);
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
    }

    public override void Init()
    {
        StartCoroutine(NextScene());
    }
      
}
