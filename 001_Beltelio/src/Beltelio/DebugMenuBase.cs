/*
 * Drives a debug panel. ManualStart wires the controls to a HyperCasual.SystemService and fills in
 * the version and test-group text. After that, Update refreshes the resolution line every frame,
 * and Show/Hide toggle visibleRoot. ManualStart must run before the first Update, because
 * UpdateResolutionText reads systemService.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Beltelio
{
	public class DebugMenuBase : MonoBehaviour
	{
		 [SerializeField] private GameObject visibleRoot;
		 [SerializeField] private Text versionsText;
		 [SerializeField] private Text resolutionText;
		 [SerializeField] private Text testGroupText;
		 [SerializeField] private Toggle fpsToggle;
		 [SerializeField] private Button mediationDebuggerButton;
		 [SerializeField] private Button closeButton;
	
		 private HyperCasual.SystemService systemService;
	
		 public void ManualStart(HyperCasual.SystemService systemService)
		{
			this.systemService = systemService;
			versionsText.text = $"App {Application.version} Unity {Application.unityVersion}";
			var groups = new System.Text.StringBuilder();
			// Walks the test groups from index 1 until the service returns null, so groups "A" and
			// "B" give "1:A 2:B " with a trailing space. Each value is requested twice per step.
			for (int i = 1; systemService.GetTestGroupRawValue(i) != null; i++)
			{
				groups.Append($"{i}:{systemService.GetTestGroupRawValue(i)} ");
			}
			testGroupText.text = groups.ToString();
			fpsToggle.onValueChanged.AddListener(OnToggleFpsView);
			mediationDebuggerButton.onClick.AddListener(OnClickMediationDebugger);
			closeButton.onClick.AddListener(OnClickClose);
			UpdateResolutionText();
		}
	
		 public void OnClickMediationDebugger()
		{
			systemService.ShowMediationDebugger();
		}
	
		 public void OnClickClose()
		{
			Hide();
		}
	
		 public void OnToggleFpsView(bool on)
		{
			systemService.SetEnableFpsView(on);
		}
	
		 public void Show()
		{
			visibleRoot.SetActive(true);
		}
	
		 public void Hide()
		{
			visibleRoot.SetActive(false);
		}
	
		 private void Update()
		{
			UpdateResolutionText();
		}
	
		 private void UpdateResolutionText()
		{
			resolutionText.text = $"{systemService.ScreenWidth}x{systemService.ScreenHeight} {systemService.ScreenDpi}dpi";
		}
	}
}
