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
		}
	
		 public void Hide()
		{
		}
	
		 private void Update()
		{
		}
	}
}
