/*
 * Plays a card-dealing intro that holds up a screen transition until it ends. When the screen
 * transitions in, each board card's transform is recorded, the card joins the pattern or
 * non-pattern group according to the level's pattern grid, and it is moved to CardStartLocation.
 * BeginBlocking then deals the pattern cards home, waits DanceDelay, shows the uppercased pattern
 * name, highlights the pattern cards and deals the rest, setting FinishedBlocking at the end. Both
 * steps are skipped while the FirstMatches tutorial step is incomplete or the board is already
 * won.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZenteNix.Unity.Animation;

public class CardsIntro : MonoBehaviour, ITransitionBlocker
{
	public ScreenTransition ScreenTransition;
	public BoardManager Board;
	
	public Transform CardStartLocation;
	public float DealInterval = 0.05f;
	public float DealDuration = 0.5f;
	public float DanceDelay = 0.2f;
	
	public AnimationCurve PositionInterpolation;
	public AnimationCurve RotationInterpolation;
	public AnimationCurve ScaleInterpolation;
	
	public AnimationClip PatternNameAnim;
	public TextFormatter[] PatternNameTexts;
	public bool BreakIntoLines;
	public int CharactersPerLineBreak;
	
	/// <summary>
	/// Added per deal index to every child sprite's sorting order, so a card dealt later draws
	/// above earlier ones; for example, index 3 adds 90.
	/// </summary>
	private static readonly int RENDER_ORDER_OFFSET = 30;
	
	private IList<CardEntry> patternCards = new List<CardEntry>();
	private IList<CardEntry> nonPatternCards = new List<CardEntry>();
	
	public bool FinishedBlocking { get; private set; }
	
	public string PatternNameOverride { get; set; }
	
	public void BeginBlocking()
	{
		// This is the same check as in OnScreenTransitionIn, so the intro is skipped, and the
		// transition released at once, in the same cases where the cards were left in place.
		if ( !PlayerSingleton.Get<FTUE>().StepIsComplete( FTUEStep.FirstMatches ) || Board.stateManager.State.Won )
		{
			FinishedBlocking = true;
			return;
		}
		else
		{
			FinishedBlocking = false;
		}
		
		StartCoroutine( PerformIntro() );
	}
	
	void Awake()
	{
		if ( ScreenTransition != null )
		{
			ScreenTransition.RegisterTransitionBlocker( this, ScreenTransition.BlockerPhase.Post | ScreenTransition.BlockerPhase.In, "Any" );
		}
	}
	
	void OnDestroy()
	{
		if ( ScreenTransition != null )
		{
			ScreenTransition.UnregisterTransitionBlocker( this, ScreenTransition.BlockerPhase.Post | ScreenTransition.BlockerPhase.In, "Any" );
		}
	}
	
	void OnScreenTransitionIn()
	{
		if ( !PlayerSingleton.Get<FTUE>().StepIsComplete( FTUEStep.FirstMatches ) || Board.stateManager.State.Won )
		{
			return;
		}
		
		patternCards.Clear();
		nonPatternCards.Clear();
		
		if ( ( CardStartLocation != null ) && ( Board != null ) )
		{
			var dealStart = new TransformSet( CardStartLocation, false );
			
			foreach ( var cardCoords in Board.AllCoords() )
			{
				GameObject cardObject = Board.GetCardObjectAt( cardCoords );
				
				IList<CardEntry> currentCardsBatch = Board.CurrentLevelConfig.Pattern.GetValue( cardCoords.Row, cardCoords.Column ) ? patternCards : nonPatternCards;
				
				// The transform is captured before the card is moved to the deal start, so it is
				// the spot the card returns to.
				currentCardsBatch.Add( new CardEntry() { CardObject = cardObject, OriginalLocation = new TransformSet( cardObject.transform, true ) } );
				
				dealStart.ApplyTo( cardObject.transform, false );
			}
		}
	}
	
	private IEnumerator PerformIntro()
	{
		yield return StartCoroutine( DealCards( patternCards ) );

		yield return new WaitForSeconds( DanceDelay );

		yield return StartCoroutine( PlayPatternNameAnim() );
		
		HighlightCards( patternCards );
		
		yield return StartCoroutine( DealCards( nonPatternCards ) );

		FinishedBlocking = true;
	}
	
	private IEnumerator DealCards( IEnumerable<CardEntry> cards )
	{
		int i = 0;
		
		foreach ( var card in cards )
		{
			// Cards are started without waiting on each one, so deals overlap. The loop ends after
			// the last DealInterval wait, not when the last card lands.
			StartCoroutine( DealSingleCard( card, i++ ) );
			
			yield return new WaitForSeconds( DealInterval );
		}
	}
	
	private IEnumerator DealSingleCard( CardEntry card, int index )
	{
		float startTime = Time.time;
		float endTime = startTime + DealDuration;
		
		var startLocation = new TransformSet( card.CardObject.transform, true );
		
		// move rendering layer up so that the card shows on top
		OffsetLayerOrder( card.CardObject, index * RENDER_ORDER_OFFSET );
		
		while ( Time.time < endTime )
		{
			// Runs from 0 toward 1 over DealDuration. Each curve maps it separately, so position,
			// rotation and scale can ease differently.
			float t = ( Time.time - startTime ) / ( endTime - startTime );
			
			float positionT = PositionInterpolation.Evaluate( t );
			float rotationT = RotationInterpolation.Evaluate( t );
			float scaleT = ScaleInterpolation.Evaluate( t );
			
			card.CardObject.transform.localPosition = Vector3.Lerp( startLocation.position, card.OriginalLocation.position, positionT );
			card.CardObject.transform.localRotation = Quaternion.Lerp( startLocation.rotation, card.OriginalLocation.rotation, rotationT );
			card.CardObject.transform.localScale = Vector3.Lerp( startLocation.scale, card.OriginalLocation.scale, scaleT );
			
			yield return 0;
		}
		
		// return rendering layer back down so that the card renders with the rest of the cards in the deck
		OffsetLayerOrder( card.CardObject, -index * RENDER_ORDER_OFFSET );
		
		// t never reaches exactly 1 inside the loop, so the recorded transform is applied here to
		// land the card exactly.
		card.OriginalLocation.ApplyTo( card.CardObject.transform, true );
		
		ZenteNix.Haptics.HapticsManager.Instance.PlayEffect( "card-deal", -1f );
	}
	
	private void HighlightCards( IEnumerable<CardEntry> cards )
	{
		foreach ( var card in cards )
		{
			card.CardObject.GetComponent<BoardCardManager>().OnHighlight();
		}
	}
	
	private IEnumerator PlayPatternNameAnim()
	{
		// A non-empty override replaces the level's pattern display name.
		string patternName = string.IsNullOrEmpty( PatternNameOverride ) ? Board.CurrentLevelConfig.Pattern.DisplayName : PatternNameOverride;
		
		if ( BreakIntoLines )
		{
			patternName = SplitIntoLines( patternName.ToUpper() );
		}
		else
		{
			patternName = patternName.ToUpper();
		}
		
		foreach ( var formatter in PatternNameTexts )
		{
			formatter.SetTextByParams( patternName );
		}
		
		// The clip only plays, and the coroutine only waits for it, when both the animation
		// component and the clip are set; otherwise the intro continues at once.
		if ( ( animation != null ) && ( PatternNameAnim != null ) )
		{
			animation.PlayClip( PatternNameAnim, PlayMode.StopSameLayer );
			
			yield return StartCoroutine( CustomYields.WaitForAnimation( animation, PatternNameAnim.name ) );
		}
	}
	
	private void OffsetLayerOrder( GameObject rootObj, int offset )
	{
		foreach ( var spriteRenderer in rootObj.GetComponentsInChildren<SpriteRenderer>() )
		{
			spriteRenderer.sortingOrder += offset;
		}
	}
	
	private string SplitIntoLines( string text )
	{
		string[] words = text.Split( new[] { ' ' } );

		var lines = new List<List<string>>();

		int currLetters = 0;

		int wordIndex = 0;

		while ( wordIndex < words.Length )
		{
			currLetters = 0;

			var line = new List<string>();

			// Greedy fill: words join the line until the running count reaches
			// CharactersPerLineBreak. The do-while puts at least one word on every line, even a
			// word longer than the limit.
			do
			{
				string currWord = words[ wordIndex++ ];
				// The first word counts its length plus one, the second its length alone, and
				// later ones their length plus one. With a limit of 5, "A BIG CROSS" gives 2 after
				// A and 5 after BIG, so the line closes; CROSS then goes alone, giving "A
				// BIG\nCROSS".
				currLetters += currWord.Length + ( line.Count == 1 ? 0 : 1 );

				line.Add( currWord );
			} while ( currLetters < CharactersPerLineBreak && wordIndex < words.Length );

			// next!
			lines.Add( line );
		}

		return string.Join( "\n", lines.Select( line => string.Join( " ", line.ToArray() ) ).ToArray() );
	}
	
	/// <summary>
	/// Pairs a board card with the transform recorded before it was moved to the deal start.
	/// </summary>
	public class CardEntry
	{
		public GameObject CardObject { get; set; }
		public TransformSet OriginalLocation { get; set; }
	}
}
