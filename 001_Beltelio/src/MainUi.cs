/*
 * Holds the main UI's parts, starts each of them and sets their starting visibility, then offers
 * show and hide calls for the game flow. ManualStart must run before SetDebugText, because it
 * stores the static instance that SetDebugText reads. On each frame ManualUpdate drives the
 * instruction and, while the black frame is visible, fades it toward opaque.
 */
using UnityEngine;
using Beltelio;
using Beltelio.HyperCasual;
using UnityEngine.UI;
using System;

public class MainUi : MonoBehaviour {
	private static MainUi instance;
	[SerializeField]
	private float blackFrameSpeed;
	[SerializeField]
	private GameObject viewRoot;
	[SerializeField]
	private LevelComplete levelComplete;
	public LevelComplete LevelComplete => levelComplete;
	[SerializeField]
	private Text debugText;
	[SerializeField]
	private Image blackFrame;
	[SerializeField]
	private DownButton swordSelectButton;
	[SerializeField]
	private LevelIndexView levelIndexView;
	[SerializeField]
	private Instruction instruction;
	[SerializeField]
	private VibrationButton vibrationButton;

	public static void SetDebugText( string str ) {
		instance.debugText.text = str;
	}
	public void ManualStart( Action< string > onSwordSelectButtonDown, IVibrator vibrator ) {
		instance = this;
		swordSelectButton.ManualStart( onSwordSelectButtonDown );

		levelComplete.ManualStart();

		instruction.ManualStart();

		vibrationButton.ManualStart( vibrator.VibrationEnabled, vibrator.HasVibrator, vibrator.SetEnableVibration );

		// After start only the view root is visible; the black frame, instruction, sword button
		// and level index are hidden.
		Show();
		HideBlackFrame();
		HideInstruction();
		
		HideSwordSelectButton();

		levelIndexView.gameObject.SetActive( true );
		levelIndexView.Hide();
	}
	public void ShowLevelIndex( int index ) {
		levelIndexView.Show( index );
	}
	public void ShowInstruction() {
		instruction.Show();
	}
	public void HideInstruction() {
		instruction.Hide();
	}
	public void Show() {
		viewRoot.SetActive( true );
	}
	public void Hide() {
		viewRoot.SetActive( false );
	}
	public void ShowBlackFrame() {
		blackFrame.gameObject.SetActive( true );
	}
	public void HideBlackFrame() {
		blackFrame.gameObject.SetActive( false );
	}
	public void ManualUpdate( float deltaTime ) {
		instruction.ManualUpdate( deltaTime );
		if( blackFrame.gameObject.activeSelf == false ) {
			return;
		}
		var blackFrameColor = blackFrame.color;
		// Alpha rises by blackFrameSpeed per second. At speed 2, starting from alpha 0, the frame
		// is opaque after 0.5 s and then stays clamped at 1. Hiding the frame does not reset
		// alpha, so showing it again resumes from the last value.
		blackFrameColor.a += deltaTime * blackFrameSpeed;
		if( blackFrameColor.a >= 1f ) {
			blackFrameColor.a = 1f;
		}
		blackFrame.color = blackFrameColor;
	}
	public void ShowSwordSelectButton() {
		swordSelectButton.gameObject.SetActive( true );
	}
	public void HideSwordSelectButton() {
		swordSelectButton.gameObject.SetActive( false );
	}
}
