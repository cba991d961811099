/*
 * Runs a set of stacked panels with tab buttons: clicking a tab shows the panel at its index.
 * Panels up to and including that index slide to OpenY and later ones slide to ClosedY, over
 * SwitchTime along the SwitchEase curve.
 */
using UnityEngine;
using System.Collections;

public class CardSelectorSectionsController : MonoBehaviour
{
	public float SwitchTime = 0.3f;
	public CardSelectorPanel[] Panels;
	public AnimationCurve SwitchEase;
	public CardSelectorTabButton[] SectionButtons;
	
	// Use this for initialization
	void Start ()
	{
		for ( var i = 0; i < SectionButtons.Length; ++i )
		{
			CardSelectorTabButton btn = SectionButtons[ i ];
			// Each handler holds its own copy of i, because a lambda capturing the shared for-loop
			// variable would see its final value on every click.
			btn.ButtonClicked += new SectionButtonHandler { Parent = this, Index = i }.OnButtonClicked;
		}
	}

	private void OnScreenTransitionInFinished()
	{
		ShowPanel( 0 );
	}
	
	public void ShowPanel( int index )
	{
		// Stops any slides still running from an earlier click, so two coroutines never drive the
		// same panel.
		StopAllCoroutines();
		
		for ( int i = 0; i < Panels.Length; ++i )
		{
			Panels[ i ].IsActive = false;
			
			// SectionButtons is indexed by panel position, so there must be at least as many
			// buttons as panels.
			SectionButtons[ i ].Selected = ( i == index );
			
			StartCoroutine( MovePanel( i, ( i <= index ) ? Panels[ i ].OpenY : Panels[ i ].ClosedY, ( i == index ) ) );
		}
	}
	
	private IEnumerator MovePanel( int index, float finalY, bool activeOnFinish )
	{
		float startY = Panels[ index ].transform.position.y;
		
		if ( finalY == startY )
		{
			Panels[ index ].IsActive = activeOnFinish;
			
			yield break;
		}
		
		float seconds = 0.0f;
		
		while ( seconds < SwitchTime )
		{
			Panels[ index ].transform.SetY( Mathf.Lerp( startY, finalY, SwitchEase.Evaluate( seconds / SwitchTime ) ), false );
			
			yield return 0;
			
			seconds += Time.deltaTime;
		}
		
		Panels[ index ].transform.SetY( finalY, false );
		Panels[ index ].IsActive = activeOnFinish;
	}
	
	private class SectionButtonHandler
	{
		public CardSelectorSectionsController Parent { get; set; }
		public int Index { get; set; }
		
		public void OnButtonClicked()
		{
			Parent.ShowPanel( Index );
		}
	}
}
