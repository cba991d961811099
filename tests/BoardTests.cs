/*
 * Tests the board's card, feedback and intro components in the test engine, which EngineTest
 * resets for each test. Card builds one card by hand with two looks, used and unused children, one
 * clip per AnimationClip field, a use sound and two multipliers. EnterBoardScreen copies that card
 * as a prefab into a 3x3 board under a GameStateSwitch scene. Each test moves time with
 * Engine.Step, RunFor or RunUntil, then asserts that no exception reached the engine.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZenteNix.Unity.Animation;
using Kind = InGameFeedback.FeedbackType;

/// <summary>A feedback prefab's component: takes its data by message and completes when told.</summary>
public class HeldFeedback : MonoBehaviour, IFeedback
{
	/// <summary>
	/// Id tells which prefab entry was instantiated; Shown and Hidden count the calls to
	/// ShowFeedback and HideFeedback.
	/// </summary>
	public int Id, Shown, Hidden;
	public InGameFeedbackData Data;
	/// <summary>
	/// Settable so a test can finish the feedback by hand; the mapping test expects HideFeedback to
	/// be called only after this turns true.
	/// </summary>
	public bool Complete { get; set; }
	public bool BlocksSpin { get { return true; } }
	/// <summary>
	/// Private, so nothing can call it directly; the mapping test expects it to receive the data
	/// passed to InstantiateByType, so that data has to arrive by message.
	/// </summary>
	void SetFeedbackData(InGameFeedbackData data) { Data = data; }
	public void ShowFeedback() { Shown++; }
	public void HideFeedback(bool immediate = false) { Hidden++; }
	/// <summary>
	/// Returns this instance rather than a copy, so any clone still points at these counters.
	/// </summary>
	public IFeedback Clone() { return this; }
}

public class BoardTests : EngineTest
{
	/// <summary>
	/// Set by the GameStateSwitch's ScreenTransitionInFinished callback that EnterBoardScreen
	/// wires; it tells when the board screen has finished coming in.
	/// </summary>
	private bool entered;
	/// <summary>
	/// The pattern-name text that EnterBoardScreen builds, kept so the intro test can read what the
	/// intro wrote into it.
	/// </summary>
	private TextFormatter patternName;

	/// <summary>
	/// Returns the GameObject, not a component, already parented under parent's transform.
	/// </summary>
	private static GameObject Child(string name, Component parent, params System.Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	private static TextFormatter Text(Component parent, string format)
	{
		// The TextMesh is on the same child as the formatter, so Shown can read what the formatter
		// produced.
		TextFormatter text = Child("Text", parent, typeof(TextMesh)).AddComponent<TextFormatter>();
		text.format = format;
		return text;
	}

	private static string Shown(Component text)
	{
		return text.GetComponent<TextMesh>().text;
	}

	/// <summary>A card with both looks, each clip named after its field, and two multipliers.</summary>
	private static BoardCardManager Card()
	{
		var card = new GameObject("Card", typeof(BoxCollider2D), typeof(AudioSource), typeof(SpriteRenderer)).AddComponent<BoardCardManager>();
		foreach (string name in new[] { "Pattern", "Plain" })
		{
			BoardCardManagerSubState look = Child(name, card).AddComponent<BoardCardManagerSubState>();
			look.Face = Text(look, "{0} of {1}");
			look.UnusedState = Child("Unused", look);
			look.UsedState = Child("Used", look);
			// Each public AnimationClip field gets a 0.3 s clip named after the field with
			// "Animation" removed, so a field named HighlightAnimation would hold "Highlight"; the
			// tests look clips up by these short names.
			foreach (FieldInfo clip in typeof(BoardCardManagerSubState).GetFields().Where(field => field.FieldType == typeof(AnimationClip)))
			{
				clip.SetValue(look, new AnimationClip(clip.Name.Replace("Animation", ""), 0.3f));
			}
			// The ?? keeps the first look ("Pattern") as PatternState, while NoPatternState ends
			// on the last look ("Plain").
			card.PatternState = card.PatternState ?? look;
			card.NoPatternState = look;
		}
		card.UseSound = new AudioClip("UseSound", 0.2f);
		card.Multipliers = new[] { "A", "B" }.Select(name => Child(name, card).AddComponent<MultiplierBurstController>()).ToArray();
		foreach (MultiplierBurstController multiplier in card.Multipliers)
		{
			multiplier.Text = Text(multiplier, "x{0}");
			multiplier.BurstAnimation = new AnimationClip("Burst", 0.3f);
		}
		return card;
	}

	[Fact]
	public void BoardCardShowsItsFaceOnItsLookIsUsedWithSoundAndRaisesClicked()
	{
		// Tagged MainCamera so Camera.main finds it for the click at the end of the test.
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		BoardCardManager card = Card();
		BoardCardManager clicked = null;
		card.Clicked = c => clicked = c;

		card.SetIsPattern(true);
		card.SetCardType(CardRank.Queen, CardSuit.Hearts);
		card.SetUsedState(false);
		BoardCardManagerSubState look = card.PatternState, plain = card.NoPatternState;
		// Turning the pattern on shows only the pattern look, whose face fills rank and suit into
		// "{0} of {1}"; the hidden plain look's face stays empty.
		Assert.Equal((true, false, "Queen of Hearts", "", true),
			(look.gameObject.activeSelf, plain.gameObject.activeSelf, Shown(look.Face), Shown(plain.Face), look.UnusedState.activeSelf));

		// The use clip lasts 0.3 s. Right after start, Used is set and Use is playing, but
		// UsedState is still off; after 0.4 s the used child has replaced the unused one.
		card.StartCoroutine(card.UseCard());
		Assert.Equal((true, true, false), (card.Used, look.animation.IsPlaying("Use"), look.UsedState.activeSelf));
		Assert.Equal(new[] { card.UseSound }, card.audio.PlayedClips);
		Engine.RunFor(0.4f);
		Assert.Equal((true, false), (look.UsedState.activeSelf, look.UnusedState.activeSelf));

		// Pressing and releasing at the screen centre, with a step after each, is the click that
		// should reach Clicked with the card itself.
		Engine.MovePointer(Screen.width / 2f, Screen.height / 2f);
		Engine.PressPointer();
		Engine.Step();
		Engine.ReleasePointer();
		Engine.Step();
		Assert.Same(card, clicked);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BoardCardHighlightsGlowsDancesAndAnimatesActiveMultipliers()
	{
		BoardCardManager card = Card();
		card.SetIsPattern(false);
		Animation look = card.NoPatternState.animation;
		// Runs one effect and returns the name of the single enabled animation state, so each
		// effect must leave exactly one clip running.
		string Played(System.Action effect) { effect(); return look.Cast<AnimationState>().Single(state => state.enabled).name; }

		Assert.Equal(new[] { "Highlight", "UseHighlight" }, new[] { Played(card.OnHighlight), Played(card.OnUseHighlight) });
		card.Used = true;
		// Once Used is set, both highlights play UsedHighlight instead of their own clips, and
		// Dance plays Dance.
		Assert.Equal(new[] { "UsedHighlight", "UsedHighlight", "Dance" }, new[] { Played(card.OnHighlight), Played(card.OnUseHighlight), Played(card.Dance) });

		// Glow still plays after 1 s, although every clip lasts 0.3 s; after StopGlow and another
		// second, nothing plays.
		card.StartGlow();
		Engine.RunFor(1f);
		Assert.True(look.IsPlaying("Glow"));
		card.StopGlow();
		Engine.RunFor(1f);
		Assert.False(look.isPlaying);

		// Multiplier B is switched off before AnimateMultiplier(3), so only A takes the new value
		// and bursts, while B keeps the x2 from SetMultiplier.
		card.SetMultiplier(2);
		card.Multipliers[1].gameObject.SetActive(false);
		card.AnimateMultiplier(3);
		Assert.Equal(("x3", true, "x2"), (Shown(card.Multipliers[0].Text), card.Multipliers[0].animation.IsPlaying("Burst"), Shown(card.Multipliers[1].Text)));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CardPathNodeReversesACloneAndCardFadedIsRaised()
	{
		var node = new GameObject("Node").AddComponent<CardPathNode>();
		// The test expects a reversed copy: the result is counter-clockwise while FromPrevious
		// itself stays clockwise.
		node.FromPrevious = new CircularInterpolation { Clockwise = true };
		var back = (CircularInterpolation)node.GetToPreviousInterpolation();
		Assert.Equal((false, true), (back.Clockwise, node.FromPrevious.Clockwise));

		var card = new GameObject("Card", typeof(Animation), typeof(CardFadeListener));
		var fade = new AnimationClip("Fade", 0.5f);
		// An event at 0.4 s of the 0.5 s clip calls OnCardFaded, which the listener turns into
		// exactly one CardFaded over the second that follows.
		fade.AddEvent(new AnimationEvent { time = 0.4f, functionName = "OnCardFaded" });
		int faded = 0;
		card.GetComponent<CardFadeListener>().CardFaded = () => faded++;
		card.animation.PlayClip(fade);
		Engine.RunFor(1f);
		Assert.Equal(1, faded);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Tags each prefab with an id, so a test can tell from Id which entry InstantiateByType
	/// picked.
	/// </summary>
	private static FeedbackTypeEntry Entry(Kind type, int id)
	{
		HeldFeedback prefab = Engine.Prefab(new GameObject("Feedback")).AddComponent<HeldFeedback>();
		prefab.Id = id;
		return new FeedbackTypeEntry { type = type, feedbackPrefab = prefab };
	}

	[Fact]
	public void MappingJoinsTheSpinnerElseStandsAloneAndDisplayShowsEachUntilComplete()
	{
		var mapping = new GameObject("Board").AddComponent<BoardFeedbackMapping>();
		InGameFeedbackDisplay display = mapping.gameObject.AddComponent<InGameFeedbackDisplay>();
		mapping.Spinner = new GameObject("Spinner").AddComponent<SpinnerController>();
		mapping.Spinner.animation.clip = mapping.Spinner.FlipAnimation = new AnimationClip("Flip", 0.5f);
		var machine = new GameObject("Machine", typeof(Animation)).AddComponent<SpinMachine>();
		machine.Buttons = new Button[0];
		machine.animation.clip = new AnimationClip("Shake", 0.5f);
		// The first spinner entry has no prefab; the first HeldFeedback found under the mapping is
		// expected to come from entry 1. The standalone entries are 3 and 4.
		mapping.SpinnerFeedback = new[] { new FeedbackTypeEntry { type = Kind.LineClear }, Entry(Kind.LineClear, 1), Entry(Kind.LineClear, 2) };
		mapping.StandaloneFeedback = new[] { Entry(Kind.LineClear, 3), Entry(Kind.Pattern, 4) };
		var data = new LineClearInGameFeedbackData(100, 2f, null, new List<ClearedLine>());

		IFeedback feedback = mapping.InstantiateByType(Kind.LineClear, data);
		HeldFeedback made = mapping.GetComponentInChildren<HeldFeedback>();
		Assert.IsType<InGameFeedbackSet>(feedback);
		// The instance is named after its type, holds the same data object, and the returned set
		// reports BlocksSpin.
		Assert.Equal((1, "LineClear", data, true), (made.Id, made.name, made.Data, feedback.BlocksSpin));

		display.Show(feedback);
		// NeedCoins makes the machine wait on the display. After a second the spinner is complete
		// but the set is not, because its held feedback is not: nothing is hidden and Shake has
		// not started.
		machine.NeedCoins(display);
		Assert.Equal((1, true), (made.Shown, mapping.Spinner.animation.IsPlaying("Flip")));
		Engine.RunFor(1f);
		Assert.Equal((true, false, 0, false), (mapping.Spinner.Complete, feedback.Complete, made.Hidden, machine.animation.isPlaying));
		// Completing the held feedback lets the set finish; two steps later it has been hidden
		// once and the machine shakes.
		made.Complete = true;
		Engine.Step(2);
		Assert.Equal((1, true), (made.Hidden, machine.animation.IsPlaying("Shake")));

		// Pattern returns standalone entry 4 without a wrapping set. A type with no entry gives
		// null. Once the spinner is gone, LineClear falls back to standalone entry 3.
		Assert.Equal(4, ((HeldFeedback)mapping.InstantiateByType(Kind.Pattern, null)).Id);
		Assert.Null(mapping.InstantiateByType(Kind.Win, null));
		mapping.Spinner = null;
		Assert.Equal(3, ((HeldFeedback)mapping.InstantiateByType(Kind.LineClear, null)).Id);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FeedbackDataClonesAndRepeatsWithoutOneTimeEffects()
	{
		var line = new LineClearInGameFeedbackData(50, 1.5f, null, null);
		// UseAsRepeat takes away the one-time effects. The clone of a repeat keeps amount and
		// multiplier but shows no coin amount, awards no partial multipliers and highlights no
		// slots.
		line.UseAsRepeat();
		var lineCopy = (LineClearInGameFeedbackData)line.Clone();
		Assert.Equal((50, 1.5f, false, false, false), (lineCopy.amount, lineCopy.Multiplier, lineCopy.ShowCoinAmount, lineCopy.AwardPartialMultipliers, lineCopy.HighlightSlots));

		var single = new SingleMatchInGameFeedbackData(null, 10, 2f);
		// This clone is taken before UseAsRepeat and keeps all three flags true, so making the
		// original a repeat does not change the copy.
		var singleCopy = (SingleMatchInGameFeedbackData)single.Clone();
		single.UseAsRepeat();
		Assert.Equal((false, false, false, 10, 2f, true, true, true), (single.ShowCoinAmount, single.AwardPartialMultipliers, single.UseCard,
			singleCopy.Coins, singleCopy.Multiplier, singleCopy.ShowCoinAmount, singleCopy.AwardPartialMultipliers, singleCopy.UseCard));
	}

	/// <summary>A 3x3 board whose top row is the pattern, on a board screen that the GameStateSwitch brings in.</summary>
	private BoardManager EnterBoardScreen(bool firstMatchesDone, bool won)
	{
		var ftue = new GameObject("Player", typeof(PlayerSingleton)).AddComponent<FTUE>();
		// Whether FirstMatches is complete is one of the two conditions the theory test varies for
		// the intro.
		if (firstMatchesDone) ftue.MarkAsComplete(FTUEStep.FirstMatches, false);
		var stateSwitch = new GameObject("GameStateSwitch").AddComponent<GameStateSwitch>();
		stateSwitch.initialState = "BoardScene";
		stateSwitch.ScreenTransitionInFinished = screen => entered = true;

		var root = new GameObject("BoardScene", typeof(Animation));
		// Kept inactive while it is assembled; activating it at the end and stepping once lets the
		// switch enter it with the intro, board, cards and texts already set.
		root.SetActive(false);
		CardsIntro intro = root.AddComponent<CardsIntro>();
		intro.ScreenTransition = root.AddComponent<ScreenTransition>();
		BoardManager board = intro.Board = Child("Board", root.transform).AddComponent<BoardManager>();
		board.stateManager = new BoardStateManager { State = new GameState { Won = won } };
		bool[] top = { true, true, true }, rest = { false, false, false };
		// Only the top row is true, matching SetIsPattern(card.Row == 0) below.
		board.CurrentLevelConfig = new LevelConfigVO { Pattern = new PatternVO { DisplayName = "Top of the board", Cells = new[] { top, rest, rest } } };
		GameObject prefab = Engine.Prefab(Card().gameObject);
		// Cell index 0..8 gives row cell/3 and column cell%3; for example, cell 5 is row 1, column
		// 2, at local (2, -1, 0).
		for (int cell = 0; cell < 9; cell++)
		{
			var card = ((GameObject)Object.Instantiate(prefab)).GetComponent<BoardCardManager>();
			card.transform.parent = board.transform;
			card.Row = cell / 3;
			card.Column = cell % 3;
			card.transform.localPosition = new Vector3(card.Column, -card.Row, 0f);
			card.SetIsPattern(card.Row == 0);
		}
		intro.CardStartLocation = Child("Deck", root.transform).transform;
		// The deck is at world (0, -10, 0). AllAt compares local positions with this value, which
		// match because the root and the board sit at the origin.
		intro.CardStartLocation.position = new Vector3(0f, -10f, 0f);
		intro.PositionInterpolation = intro.RotationInterpolation = intro.ScaleInterpolation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		intro.PatternNameAnim = new AnimationClip("PatternName", 0.3f);
		intro.PatternNameTexts = new[] { patternName = Text(root.transform, "{0}") };
		intro.BreakIntoLines = true;
		// With a break every six characters, "Top of the board" is expected to show as "TOP
		// OF\nTHE BOARD".
		intro.CharactersPerLineBreak = 6;
		root.AddComponent<SceneRoot>();
		root.SetActive(true);
		Engine.Step();
		return board;
	}

	/// <summary>
	/// True when every listed card sits at the deck or at its grid slot (column, -row).
	/// </summary>
	private static bool AllAt(BoardManager board, IEnumerable<RowColumn> cells, bool atDeck)
	{
		return cells.All(cell => board.GetCardObjectAt(cell).transform.localPosition == (atDeck ? new Vector3(0f, -10f, 0f) : new Vector3(cell.Column, -cell.Row, 0f)));
	}

	[Fact]
	public void CardsIntroHoldsTheBoardScreenWhileDealingNamingAndHighlightingThePattern()
	{
		BoardManager board = EnterBoardScreen(true, false);
		// The first three coordinates are taken as the pattern, the top row.
		RowColumn[] pattern = board.AllCoords().Take(3).ToArray();
		Assert.True(AllAt(board, board.AllCoords(), true));

		BoardCardManagerSubState look = board.GetCardObjectAt(pattern[2]).GetComponent<BoardCardManager>().PatternState;
		// Waits until the last pattern card highlights. By then the pattern cards are dealt, the
		// rest still wait at the deck, the name is shown, and the screen has not yet reported
		// entered.
		Assert.True(Engine.RunUntil(() => look.animation.IsPlaying("Highlight"), 60));
		Assert.Equal((true, true, "TOP OF\nTHE BOARD", false),
			(AllAt(board, pattern, false), AllAt(board, board.AllCoords().Skip(3), true), Shown(patternName), entered));

		// The transition finishes only after the highlight; one more second deals the remaining
		// six cards.
		Assert.True(Engine.RunUntil(() => entered, 60));
		Engine.RunFor(1f);
		Assert.True(AllAt(board, board.AllCoords(), false));
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, true)]
	public void CardsIntroWaitsForFirstMatchesAndSkipsWonGames(bool firstMatchesDone, bool won)
	{
		BoardManager board = EnterBoardScreen(firstMatchesDone, won);
		// Covers FirstMatches not done, and a game already won: within three steps the screen is
		// entered and every card is in its slot, with no dealing.
		Engine.Step(3);
		Assert.Equal((true, true), (entered, AllAt(board, board.AllCoords(), false)));
		Assert.Empty(Engine.Exceptions);
	}
}
