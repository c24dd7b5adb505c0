/*
 * Shows a smoothed FPS, a spike-weighted FPS and the screen size every frame while active. Show
 * must supply systemService before Update runs.
 */
using Beltelio.HyperCasual;
using UnityEngine;
using UnityEngine.UI;



namespace Beltelio
{
	public class FpsView : MonoBehaviour
	{
		 [SerializeField] private Text text;
		 [SerializeField] private float spikePower;
		 [SerializeField] private float interpolation;
		 private SystemService systemService;
		 private float frameTime;
		 private float frameTimePowered;
	
		 public void Show(SystemService systemService)
		{
			this.systemService = systemService;
			gameObject.SetActive(true);
		}
	
		 public void Hide()
		{
			gameObject.SetActive(false);
		}
	
		 private void Update()
		{
			// スパイクを強調した平均フレーム時間
			frameTime = Mathf.Lerp(frameTime, Time.unscaledDeltaTime, interpolation);
			// Averaging frame time raised to spikePower and then taking the root weighs long
			// frames more. With spikePower 2, frames of 0.01 s and 0.03 s average plainly to 0.02
			// s (50 FPS) but to about 0.0224 s (about 44.7 FPS) here.
			frameTimePowered = Mathf.Lerp(frameTimePowered, Mathf.Pow(Time.unscaledDeltaTime, spikePower), interpolation);
			var spikeFrameTime = Mathf.Pow(frameTimePowered, 1f / spikePower);
			text.text = $"FPS {1f / frameTime:F1} ({1f / spikeFrameTime:F1}) {systemService.ScreenWidth}x{systemService.ScreenHeight}";
		}
	}
}
