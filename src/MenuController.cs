/*
 * Drives the main menu screen. Init starts looping menu music and reads the launch count. It then
 * scales Vetka_l and Vetka_r in, follows with the Name title, and only after that turns on the
 * title's Animator. The exit confirmation panel slides in or out over a fading overlay, and
 * ExitScreen changes only once the slide ends. Each exit button plays a random pooled poof effect
 * and saves prefs. After 0.3 s it either quits or hides the panel, and a busy flag ignores presses
 * made in between.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using DG.Tweening;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;

public class MenuController : BaseController {
     /// <summary>
     /// Awake sets this to the most recent instance, so other code can reach the menu. Nothing
     /// checks for duplicates.
     /// </summary>
     public static MenuController Instance;

     public GameObject Name;
     public GameObject Vetka_l;
     public GameObject Vetka_r;
     Animator NameAnim;

     public ButtonController ExitBtnYEs;
     public ButtonController ExitBtnNo;

     public GameObject ExitGame;
     public GameObject MenuFade;

     public AudioSource MenuSource;
     public AudioClip MenuSound;

     /// <summary>
     /// Changes only when the panel's slide tween completes, so it lags the request by 0.5 s.
     /// </summary>
     public bool ExitScreen;

     private void Awake() {
          Instance = this;
     }

     public override void Init() {

          // The animator stays off until the scale-in chain finishes, so the title animation
          // starts only after the title reaches its final size.
          NameAnim = Name.GetComponent<Animator>();
          NameAnim.enabled = false;

          ExitBtnYEs.Init();
          ExitBtnNo.Init();
          AudioController.PlayMusic(MenuSource, MenuSound, true);
          // A float pref that defaults to 0 when the key is absent.
          TrackCntr.Instance.LaunchCount = PlayerPrefs.GetFloat("LaunchCount", 0);

          // Both branches scale together, but only the right one's completion starts the title
          // tween. The title reaches 0.75 scale with InCubic easing about 1 s after Init.
          Vetka_l.transform.DOScale(Vector3.one, 0.5f);
          Vetka_r.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => {
               Name.transform.DOScale(Vector3.one * 0.75f, 0.5f).SetEase(Ease.InCubic).OnComplete(() => {
                    NameAnim.enabled = true;
               });
          });
     }

     public override void Release() {
          ManagerGoogle.Instance.ShowSmallBanner();
     }

     /// <summary>
     /// A pool of scene objects that Poof reuses. It must be non-empty, or the index in Poof
     /// throws.
     /// </summary>
     public List<GameObject> PrefabsPoof = new List<GameObject>();

     public void ShowExitGame(bool param) {

          MenuFade.SetActive(param);
          // With true, alpha is 0.5 and dir is -1, so the panel anchor moves to (0, -350). With
          // false, alpha is 0 and the anchor moves to (0, 350).
          float alpha = param ? 0.5f : 0;
          int dir = param ? -1 : 1;

          if (param) {
               MenuFade.SetActive(param);
          }

          MenuFade.GetComponent<SpriteRenderer>().DOFade(alpha, 0.5f);
          if (!param) {

               MenuFade.SetActive(param);
          }

          ExitGame.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * (dir * 350), 0.5f).OnComplete(() => {
               ExitScreen = param;
          });
     }

     /// <summary>
     /// Set on the first press and cleared only inside the delayed call, so further presses in that
     /// 0.3 s window do nothing.
     /// </summary>
     bool worcking = false;

     public void ExitingGame(bool param) {
          if (!worcking) {
               worcking = true;

               if (param == true) {
                    Poof(ExitBtnYEs.gameObject.transform.position);

                    PlayerPrefs.Save();

                    DOVirtual.DelayedCall(0.3f, () => {
                         worcking = false;
                         GameManager.Instance.ExitGame();
                    });
               }
               else {
                    Poof(ExitBtnNo.gameObject.transform.position);
                    PlayerPrefs.Save();
                    DOVirtual.DelayedCall(0.3f, () => {
                         worcking = false;
                         ShowExitGame(false);
                    });
               }
          }
     }


     public void Poof(Vector3 pos) {
          // The integer overload excludes the upper bound, so this picks an index from 0 to
          // Count-1.
          int t = UnityEngine.Random.Range(0, PrefabsPoof.Count);
          GameObject poof = PrefabsPoof[t];
          // The pooled object itself is moved and replayed. Picking the same index twice restarts
          // an effect that is still running.
          poof.transform.position = pos;
          poof.SetActive(true);
          poof.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Interface";
          poof.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 114;
          poof.GetComponent<ParticleSystem>().Play();
     }
}
