using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenteNix.Unity.Animation;

/// <summary>A feedback prefab's component: takes its data by message and completes when told.</summary>
public class HeldFeedback : MonoBehaviour, IFeedback
{
	public int Id;
	public InGameFeedbackData Data;
	public int Shown, Hidden;
	public bool Complete { get; set; }
	public bool BlocksSpin { get { return true; } }
	void SetFeedbackData(InGameFeedbackData data) { Data = data; }
	public void ShowFeedback() { Shown++; }
	public void HideFeedback(bool immediate = false) { Hidden++; }
	public IFeedback Clone() { return this; }
}

public class BoardTests : EngineTest
{
	private static GameObject Child(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent;
		return go;
	}

	private static TextFormatter Text(Transform parent, string format)
	{
		TextFormatter text = Child("Text", parent, typeof(TextMesh)).AddComponent<TextFormatter>();
		text.format = format;
		return text;
	}

	private static string Shown(Component text)
	{
		return text.GetComponent<TextMesh>().text;
	}

	private static BoardCardManagerSubState Look(string name, Transform card)
	{
		BoardCardManagerSubState look = Child(name, card).AddComponent<BoardCardManagerSubState>();
		look.Face = Text(look.transform, "{0} of {1}");
		look.UnusedState = Child("Unused", look.transform);
		look.UsedState = Child("Used", look.transform);
		look.UseAnimation = new AnimationClip("Use", 0.3f);
		look.HighlightAnimation = new AnimationClip("Highlight", 0.3f);
		look.UseHighlightAnimation = new AnimationClip("UseHighlight", 0.3f);
		look.UsedHighlightAnimation = new AnimationClip("UsedHighlight", 0.3f);
		look.GlowAnimation = new AnimationClip("Glow", 0.3f);
		look.DanceAnimation = new AnimationClip("Dance", 0.3f);
		return look;
	}

	private static MultiplierBurstController Multiplier(Transform card)
	{
		MultiplierBurstController multiplier = Child("Multiplier", card).AddComponent<MultiplierBurstController>();
		multiplier.Text = Text(multiplier.transform, "x{0}");
		multiplier.BurstAnimation = new AnimationClip("Burst", 0.3f);
		return multiplier;
	}

	private static BoardCardManager Card()
	{
		GameObject go = new GameObject("Card", typeof(BoxCollider2D), typeof(AudioSource), typeof(SpriteRenderer));
		BoardCardManager card = go.AddComponent<BoardCardManager>();
		card.PatternState = Look("Pattern", go.transform);
		card.NoPatternState = Look("Plain", go.transform);
		card.UseSound = new AudioClip("UseSound", 0.2f);
		card.Multipliers = new[] { Multiplier(go.transform), Multiplier(go.transform) };
		return card;
	}

	[Fact]
	public void BoardCardShowsItsFaceOnTheChosenLookIsUsedWithSoundAndClipAndRaisesClicked()
	{
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		BoardCardManager card = Card();
		BoardCardManager clicked = null;
		card.Clicked = c => clicked = c;

		card.SetIsPattern(true);
		card.SetCardType(CardRank.Queen, CardSuit.Hearts);
		card.SetUsedState(false);
		Assert.True(card.PatternState.gameObject.activeSelf);
		Assert.False(card.NoPatternState.gameObject.activeSelf);
		Assert.Equal("Queen of Hearts", Shown(card.PatternState.Face));
		Assert.Equal("", Shown(card.NoPatternState.Face));
		Assert.True(card.PatternState.UnusedState.activeSelf);

		card.StartCoroutine(card.UseCard());
		Assert.True(card.Used);
		Assert.Equal(new[] { card.UseSound }, card.audio.PlayedClips);
		Assert.True(card.PatternState.animation.IsPlaying("Use"));
		Assert.False(card.PatternState.UsedState.activeSelf);
		Engine.RunFor(0.4f);
		Assert.True(card.PatternState.UsedState.activeSelf);
		Assert.False(card.PatternState.UnusedState.activeSelf);

		Engine.MovePointer(Screen.width / 2f, Screen.height / 2f);
		Engine.PressPointer();
		Engine.Step();
		Engine.ReleasePointer();
		Engine.Step();
		Assert.Same(card, clicked);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BoardCardHighlightsByUseGlowsUntilStoppedDancesAndAnimatesOnlyActiveMultipliers()
	{
		BoardCardManager card = Card();
		card.SetIsPattern(false);
		Animation look = card.NoPatternState.animation;

		card.OnHighlight();
		Assert.True(look.IsPlaying("Highlight"));
		card.OnUseHighlight();
		Assert.True(look.IsPlaying("UseHighlight"));
		card.Used = true;
		card.OnHighlight();
		Assert.True(look.IsPlaying("UsedHighlight"));
		card.OnUseHighlight();
		Assert.True(look.IsPlaying("UsedHighlight"));
		card.Dance();
		Assert.True(look.IsPlaying("Dance"));

		card.StartGlow();
		Engine.RunFor(1f);
		Assert.True(look.IsPlaying("Glow"));
		card.StopGlow();
		Engine.RunFor(1f);
		Assert.False(look.isPlaying);

		card.SetMultiplier(2);
		card.Multipliers[1].gameObject.SetActive(false);
		card.AnimateMultiplier(3);
		Assert.Equal("x3", Shown(card.Multipliers[0].Text));
		Assert.True(card.Multipliers[0].animation.IsPlaying("Burst"));
		Assert.Equal("x2", Shown(card.Multipliers[1].Text));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CardPathNodeReversesACloneAndCardFadeListenerRaisesCardFadedFromItsClip()
	{
		CardPathNode node = new GameObject("Node").AddComponent<CardPathNode>();
		node.FromPrevious = new CircularInterpolation { Clockwise = true };
		CircularInterpolation back = (CircularInterpolation)node.GetToPreviousInterpolation();
		Assert.NotSame(node.FromPrevious, back);
		Assert.False(back.Clockwise);
		Assert.True(node.FromPrevious.Clockwise);

		GameObject card = new GameObject("Card", typeof(Animation), typeof(CardFadeListener));
		AnimationClip fade = new AnimationClip("Fade", 0.5f);
		fade.AddEvent(new AnimationEvent { time = 0.4f, functionName = "OnCardFaded" });
		int faded = 0;
		card.GetComponent<CardFadeListener>().CardFaded = () => faded++;
		card.animation.PlayClip(fade);
		Engine.RunFor(1f);
		Assert.Equal(1, faded);
		Assert.Empty(Engine.Exceptions);
	}

	private static FeedbackTypeEntry Entry(InGameFeedback.FeedbackType type, int id)
	{
		HeldFeedback prefab = Engine.Prefab(new GameObject("Feedback" + id)).AddComponent<HeldFeedback>();
		prefab.Id = id;
		return new FeedbackTypeEntry { type = type, feedbackPrefab = prefab };
	}

	private static SpinnerController Spinner(float flipLength)
	{
		SpinnerController spinner = new GameObject("Spinner").AddComponent<SpinnerController>();
		if (flipLength > 0f)
		{
			spinner.FlipAnimation = new AnimationClip("Flip", flipLength);
			spinner.animation.AddClip(spinner.FlipAnimation, "Flip");
		}
		return spinner;
	}

	[Fact]
	public void MappingJoinsTheSpinnerWithItsEntrysFeedbackAndTheDisplayShowsItUntilComplete()
	{
		const InGameFeedback.FeedbackType lineClear = InGameFeedback.FeedbackType.LineClear;
		BoardFeedbackMapping mapping = new GameObject("Board").AddComponent<BoardFeedbackMapping>();
		InGameFeedbackDisplay display = mapping.gameObject.AddComponent<InGameFeedbackDisplay>();
		mapping.Spinner = Spinner(0.5f);
		mapping.SpinnerFeedback = new[] { new FeedbackTypeEntry { type = lineClear }, Entry(lineClear, 1), Entry(lineClear, 2) };
		mapping.StandaloneFeedback = new[] { Entry(lineClear, 3) };
		LineClearInGameFeedbackData data = new LineClearInGameFeedbackData(100, 2f, null, new List<ClearedLine>());

		IFeedback feedback = mapping.InstantiateByType(lineClear, data);
		HeldFeedback made = mapping.GetComponentInChildren<HeldFeedback>();
		Assert.IsType<InGameFeedbackSet>(feedback);
		Assert.Equal(1, made.Id);
		Assert.Equal("LineClear", made.name);
		Assert.Same(data, made.Data);
		Assert.True(feedback.BlocksSpin);

		display.Show(feedback);
		Assert.Equal(1, made.Shown);
		Assert.True(mapping.Spinner.animation.IsPlaying("Flip"));
		Engine.RunFor(1f);
		Assert.True(mapping.Spinner.Complete);
		Assert.False(feedback.Complete);
		Assert.Equal(0, made.Hidden);
		made.Complete = true;
		Engine.Step(2);
		Assert.Equal(1, made.Hidden);
		Assert.Empty(Engine.Exceptions);
	}
	[Fact]
	public void MappingFallsBackToStandaloneWithoutSpinnerOrItsEntryAndGivesNullWhenUnmapped()
	{
		BoardFeedbackMapping mapping = new GameObject("Board").AddComponent<BoardFeedbackMapping>();
		mapping.SpinnerFeedback = new[] { Entry(InGameFeedback.FeedbackType.Pattern, 1) };
		mapping.StandaloneFeedback = new[] { Entry(InGameFeedback.FeedbackType.Pattern, 2), Entry(InGameFeedback.FeedbackType.LineClear, 3) };

		Assert.Equal(2, ((HeldFeedback)mapping.InstantiateByType(InGameFeedback.FeedbackType.Pattern, null)).Id);
		mapping.Spinner = Spinner(0f);
		Assert.Equal(3, ((HeldFeedback)mapping.InstantiateByType(InGameFeedback.FeedbackType.LineClear, null)).Id);
		Assert.Null(mapping.InstantiateByType(InGameFeedback.FeedbackType.Win, null));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DisplayShowsInTurnAndNeedCoinsPlaysTheMachinesOwnClipOrNothingWithoutOne()
	{
		InGameFeedbackDisplay display = new GameObject("Display").AddComponent<InGameFeedbackDisplay>();
		SpinMachine machine = new GameObject("Machine", typeof(Animation)).AddComponent<SpinMachine>();
		machine.Buttons = new Button[0];
		machine.animation.clip = new AnimationClip("Shake", 0.5f);
		SpinnerController spinner = Spinner(0f);
		HeldFeedback last = new GameObject("Last").AddComponent<HeldFeedback>();

		display.Show(spinner);
		machine.NeedCoins(display);
		SpinMachine bare = new GameObject("Bare").AddComponent<SpinMachine>();
		bare.Buttons = machine.Buttons;
		bare.NeedCoins(display);
		display.Show(last);
		Assert.False(machine.animation.isPlaying);
		Engine.RunFor(0.2f);
		Assert.True(spinner.Complete);
		Assert.True(machine.animation.IsPlaying("Shake"));
		Assert.Equal(0, last.Shown);
		Engine.RunFor(0.5f);
		Assert.False(machine.animation.isPlaying);
		Assert.Equal(1, last.Shown);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FeedbackDataClonesKeepTheirValuesAndRepeatsSwitchOffOneTimeEffects()
	{
		GameObject cleared = new GameObject("Card");
		List<ClearedLine> lines = new List<ClearedLine>();
		LineClearInGameFeedbackData line = new LineClearInGameFeedbackData(50, 1.5f, cleared, lines);
		line.UseAsRepeat();
		LineClearInGameFeedbackData lineCopy = (LineClearInGameFeedbackData)line.Clone();
		Assert.Equal(new object[] { 50, 1.5f, cleared, lines, false, false, false },
			new object[] { lineCopy.amount, lineCopy.Multiplier, lineCopy.clearedCard, lineCopy.clearedLines, lineCopy.ShowCoinAmount, lineCopy.AwardPartialMultipliers, lineCopy.HighlightSlots });

		BoardCardManager card = new GameObject("Card").AddComponent<BoardCardManager>();
		SingleMatchInGameFeedbackData single = new SingleMatchInGameFeedbackData(card, 10, 2f);
		SingleMatchInGameFeedbackData singleCopy = (SingleMatchInGameFeedbackData)single.Clone();
		single.UseAsRepeat();
		Assert.Equal(new object[] { false, false, false }, new object[] { single.ShowCoinAmount, single.AwardPartialMultipliers, single.UseCard });
		Assert.Equal(new object[] { card, 10, 2f, true, true, true },
			new object[] { singleCopy.Card, singleCopy.Coins, singleCopy.Multiplier, singleCopy.ShowCoinAmount, singleCopy.AwardPartialMultipliers, singleCopy.UseCard });
	}
}
