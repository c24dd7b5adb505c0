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
		}
	
		 public void OnClickMediationDebugger()
		{
		}
	
		 public void OnClickClose()
		{
		}
	
		 public void OnToggleFpsView(bool on)
		{
		}
	
		 public void Show()
		{
		}
	
		 public void Hide()
		{
		}
	
		 private void Update()
		{
		}
	
		 private void UpdateResolutionText()
		{
		}
	}
}
