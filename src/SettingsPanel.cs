/*
 * Opens and closes a settings panel by scaling it, toggles a click blocker, and raises
 * OnSettingsShown with the new state. Enabling the panel hides it instantly, and a CanvasBlocker
 * click then closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SettingsPanel : MonoBehaviour {
	public delegate void Callback(bool is_shown);
	public static event Callback OnSettingsShown;

	bool pannel_shown;
	public RectTransform pannel;
	public GameObject blocker;

	public float anim_duration = 0.2f;
	public Ease easing = Ease.InCubic;

	public void OnEnable() {
		ShowPannel(false, false);
		CanvasBlocker.OnClick += OnBlockerClick;
	}

	public void OnDisable() {
		CanvasBlocker.OnClick -= OnBlockerClick;
	}

	void OnBlockerClick() {
		ShowPannel(false);
	}

	void ShowPannel (bool param, bool use_tween = true) {
		pannel_shown = param;

		if (use_tween)
		{
			if (pannel_shown)
				pannel.gameObject.SetActive(true);

			// The panel is activated before it grows. On shrink, OnComplete rereads pannel_shown,
			// so if the panel is reopened mid-tween it stays active.
			pannel.DOScale(pannel_shown?1:0, anim_duration).SetEase(easing).OnComplete(() => {
				if (!pannel_shown)
					pannel.gameObject.SetActive(false);
			});
		} else
		{
			pannel.localScale = pannel_shown? Vector3.one: Vector3.zero;
			pannel.gameObject.SetActive(pannel_shown);
		}

		// The blocker switches immediately without tweening.
		blocker.SetActive(pannel_shown);

		if (OnSettingsShown != null)
			OnSettingsShown(param);
	}
		
	public void OpenSettingsPannel() {
		ShowPannel(!pannel_shown);
	}
}
