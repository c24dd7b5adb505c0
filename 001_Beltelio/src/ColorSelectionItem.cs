/*
 * Sets up one selectable blade color: a button press passes this item to the owner's callback. In
 * the crystal preview, each material not unlocked in the save data is shown as the locked
 * material.
 */
using UnityEngine;
using System;

public class ColorSelectionItem : MonoBehaviour {
	[SerializeField]
	private DownButton button;
	[SerializeField]
	private string bladeMaterialName;
	[SerializeField]
	private Crystal crystal;
	private SwordSelection parent;
	private Action<ColorSelectionItem> onSelect;
	public string BladeMaterialName => bladeMaterialName;

	public void ManualStart( SwordSelection parent, Action<ColorSelectionItem> onSelect, SaveData saveData, Material lockedMaterial ) {
		this.parent = parent;
		this.onSelect = onSelect;
		button.ManualStart( OnSelect );
		crystal.ManualStart( bladeMaterialName, null );

		// The array is rebuilt and assigned back as a whole, because editing the array that
		// materials returns does not change the renderer.
		var materials = new Material[ crystal.Renderer.materials.Length ];
		for( int i = 0; i < materials.Length; i++ ) {
			var m = crystal.Renderer.materials[ i ];
			materials[ i ] = ( saveData.CheckedUnlocked( m.name ) ) ? m : lockedMaterial;
		}
		crystal.Renderer.materials = materials;
	}
	public void ManualUpdate( float deltaTime ) {
		crystal.ManualUpdate( deltaTime );
	}
	/// <summary>
	/// The string parameter is there only to match DownButton's callback type.
	/// </summary>
	public void OnSelect( string messageUnused ) {
		onSelect( this );
	}
}
