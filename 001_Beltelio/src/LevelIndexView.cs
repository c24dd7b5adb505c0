/*
 * Shows a level number with one sprite per digit image, hides leading zeros, and places itself
 * last among its siblings so it draws on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelIndexView : MonoBehaviour {
	[SerializeField]
	private Sprite[] digitSprites;
	[SerializeField]
	private Image[] digits;
	[SerializeField]
	private Image label;
	private int index;

	public void Show( int index ) {
		this.index = index;

		gameObject.SetActive( true );

		// Digits are pushed least significant first and popped left to right. With three images,
		// 42 pushes 2, 4, 0, hides the first image and shows 4 2. Digits beyond the image count
		// are dropped.
		var s = new Stack<Sprite>();
		for( int d = 0; d < digits.Length; d++ ) {
			int digit = index % 10;
			s.Push( digitSprites[ digit ] );
			digits[ digits.Length - 1 - d ].gameObject.SetActive( index != 0 );
			index /= 10;
		}
		foreach( var digit in digits ) {
			digit.sprite = s.Pop();
		}

		GetComponent< RectTransform >().SetAsLastSibling();
	}
	public void Hide() {
		gameObject.SetActive( false );
	}
}
