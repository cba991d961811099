/*
 * Drives the input components through simulated pointer frames and checks what they report. Each
 * test builds objects with 2D box colliders under a main camera made in the constructor. It then
 * moves, presses and releases the pointer through Point, Press and Release, which convert world
 * points to screen space and play engine frames. Events from drags, swipes and buttons are
 * appended as strings to the shared got list, so every assertion checks both which events fired
 * and their order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests : EngineTest
{
	/// <summary>
	/// Holds event names and values in firing order; xUnit makes a new instance per test, so the
	/// list starts empty in each one.
	/// </summary>
	private readonly List<string> got = new List<string>();

	public InputTests()
	{
		// Point converts through Camera.main, which finds the camera by this tag, so the camera
		// must exist before any helper runs.
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
	}

	/// <summary>
	/// Builds a pointer target: a collider of size by size world units centred at (x, y), with T
	/// added after the collider. With the default size of 1, hits land from -0.5 to 0.5 around the
	/// centre.
	/// </summary>
	private static T Touchable<T>(string name, float x, float y, float size = 1f) where T : Component
	{
		GameObject go = new GameObject(name, typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
		go.transform.position = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	/// <summary>Moves the pointer to a world point and plays one frame.</summary>
	private static void Point(float x, float y)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
		Engine.MovePointer(screen.x, screen.y);
		Engine.Step();
	}

	private static void Press(float x, float y)
	{
		// The press is set before Point, so the pressed state and the new position arrive in the
		// same frame.
		Engine.PressPointer();
		Point(x, y);
	}

	private static void Release()
	{
		// The release plays its own frame without moving the pointer, so it is seen wherever the
		// last Point left the pointer.
		Engine.ReleasePointer();
		Engine.Step();
	}

	/// <summary>
	/// Records the button's events as down, up and clicked in the order the button raises them.
	/// </summary>
	private void Watch(Button button)
	{
		button.ButtonDown += () => got.Add("down");
		button.ButtonUp += () => got.Add("up");
		button.ButtonClicked += () => got.Add("clicked");
	}

	[Fact]
	public void DragReportsDeltasWithDisabledSidesZeroedAndStopsOnlyAfterMoving()
	{
		Drag drag = Touchable<Drag>("Drag", 0f, 0f);
		drag.disableNegativeX = true;
		// Deltas are formatted to one decimal place, so float rounding cannot change the
		// comparison.
		drag.OnDrag = (go, delta) => got.Add(delta.x.ToString("0.0") + "," + delta.y.ToString("0.0"));
		drag.OnDragStop = go => got.Add("stop");

		Press(0f, 0f);
		// From (0, 0) to (1, 0.5): both parts are allowed, giving 1.0,0.5.
		Point(1f, 0.5f);
		// The delta is -1.5, 0; negative x is disabled and reported as 0, giving 0.0,0.0, yet the
		// event still fires.
		Point(-0.5f, 0.5f);
		// The delta is 0, 0.5, giving 0.0,0.5.
		Point(-0.5f, 1f);
		Release();
		// A press and release with no movement adds no stop, so the only stop in the list comes
		// from the first gesture.
		Press(0f, 0f);
		Release();

		Assert.Equal(new[] { "1.0,0.5", "0.0,0.0", "0.0,0.5", "stop" }, got);
	}

	[Fact]
	public void SwipeFiresPerThresholdHorizontalFirstAndOncePerDirectionUnlessAllowed()
	{
		Swipe swipe = Touchable<Swipe>("Swipe", 0f, 0f);
		swipe.horizontalThreshold = swipe.verticalThreshold = 0.5f;
		swipe.OnSwipeRight = go => got.Add("right");
		swipe.OnSwipeUp = go => got.Add("up");
		swipe.OnSwipeLeft = go => got.Add("left");

		// Three rightward and two upward steps of 0.75 each pass the 0.5 threshold, yet with
		// allowMultiple off the list expects only right, up, right.
		Press(0f, 0f);
		Point(0.75f, 0.75f);
		Point(1.5f, 0.75f);
		Point(1.5f, 1.5f);
		Point(2.25f, 1.5f);
		Release();
		// With allowMultiple on, two 0.75 steps to the left both report left.
		swipe.allowMultiple = true;
		Press(0f, 0f);
		Point(-0.75f, 0f);
		Point(-1.5f, 0f);
		Release();

		Assert.Equal(new[] { "right", "up", "right", "left", "left" }, got);
	}

	[Fact]
	public void SwipeGridLocksTheOtherAxisAndSwipesPastTheDeadZone()
	{
		// The 6-unit collider keeps every point used below inside the grid.
		SwipeGrid grid = Touchable<SwipeGrid>("Grid", 0f, 0f, 6f);
		SwipeList major = new SwipeList { Offsets = new List<float> { 0f, 1f, 2f } };
		SwipeList[] minors = { new SwipeList { Offsets = new List<float> { 0f, 1f, 2f } }, new SwipeList { Offsets = new List<float> { 0f, 1f, 2f } } };
		// One major list and two minor lists, each with items at offsets 0, 1 and 2.
		grid.SetMajor(major);
		grid.InsertMinor(minors[0]);
		grid.InsertMinor(minors[1]);

		// Up 0.1 stays in the major dead zone; the next 0.7 moves the major list, which locks the minor one.
		Press(0f, 0f);
		Point(0f, 0.1f);
		Assert.Equal(0f, major.CurrentOffset);
		Point(0f, 0.8f);
		Point(-1f, 0.8f);
		Release();
		// The major offset is the 0.8 moved minus the 0.1 dead zone, 0.7, and the later leftward
		// move of 1 leaves every minor list at 0.
		Assert.Equal(0.7f, major.CurrentOffset, 3);
		Assert.Equal(0f, minors[0].CurrentOffset);
		// The current minor becomes 1, the major index that the 0.7 offset is nearest to; major
		// index 1 is asserted below.
		Assert.Equal(1, grid.CurrentMinorIndex);

		// A fast flick left on minor list 1, after holding still for a second, moves it one item though it stays
		// nearer the first; the major list is locked.
		Press(0f, 0f);
		Engine.RunFor(1f);
		Point(-0.3f, 0f);
		// The 2-unit downward move comes after the minor list took the gesture, so the major list
		// stays at index 1.
		Point(-0.3f, -2f);
		Release();
		Assert.Equal(1, minors[1].CurrentIndex);
		Assert.Equal(0.3f, minors[1].CurrentOffset, 3);
		Assert.Equal(1, major.CurrentIndex);
		Assert.Equal(1, grid.CurrentMinorIndex);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Exposes the inherited swipe list and fills the collection, so the test can hand that list to
	/// a SwipeGrid.
	/// </summary>
	private class Carousel : SwipableObjectCollection
	{
		public SwipeList List { get { return _swipeList; } }

		public void Lay(params Transform[] cards)
		{
			foreach (Transform card in cards)
			{
				AddToSwipeList(card);
			}
			// Runs after every card is added, so the list is built from all of them.
			InitializeSwipeList();
		}
	}

	[Fact]
	public void CollectionFollowsTheDragAndSnapsToTheReleasedIndex()
	{
		Carousel carousel = new GameObject("Carousel").AddComponent<Carousel>();
		carousel.transform.position = new Vector3(5f, 0f, 0f);
		carousel.DistanceBetweenCards = 2f;
		carousel.SwitchEase = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		Transform[] cards = { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform };
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].parent = carousel.transform;
			cards[i].position = new Vector3(5f + i * 2f, 0f, 0f);
		}
		SwipeGrid grid = Touchable<SwipeGrid>("Touch", 0f, 0f, 6f);
		grid.MajorIsHorizontal = true;
		// With a velocity threshold of 100, the slow drag below settles by position: the release
		// snaps to the nearest card.
		grid.MajorSwipeVelocityThreshold = 100f;
		// A frame is played before Lay, so the collection and the grid have run their start-up
		// before the list is built.
		Engine.Step();
		carousel.Lay(cards);
		grid.SetMajor(carousel.List);

		Press(0f, 0f);
		Point(-0.5f, 0f);
		Point(-1f, 0f);
		Point(-1.5f, 0f);
		// The carousel follows the pointer while pressed: 5 minus the 1.5 dragged gives 3.5.
		Assert.Equal(3.5f, carousel.transform.position.x, 3);
		Release();
		Engine.RunFor(0.5f);

		// 1.5 of a 2-unit spacing is 0.75 of a card, so index 1 is nearest; the carousel settles
		// at 5 - 2 = 3 within the half second.
		Assert.Equal(3f, carousel.transform.position.x, 3);
		Assert.Equal(1, carousel.List.CurrentIndex);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClickProxyForwardsThePointerAndClicksOnlyWhenReleasedOverIt()
	{
		Button button = new GameObject("Button").AddComponent<Button>();
		Watch(button);
		// The button has no collider of its own; touches reach it only through the proxy's 1-unit
		// collider.
		Touchable<ClickProxy>("Proxy", 0f, 0f).ProxiedObject = button.gameObject;

		// Hover first; then a press and release over the proxy give down, up and clicked.
		Point(0f, 0f);
		Press(0f, 0f);
		Release();
		Press(0f, 0f);
		// (2, 2) is outside the proxy, so this release gives up but no click.
		Point(2f, 2f);
		Release();

		Assert.Equal(new[] { "down", "up", "clicked", "down", "up" }, got);
	}

	/// <summary>
	/// Animates the TransformInterpolator interpolation field from 0 to 1 over 0.1 s; the 0.2 s
	/// waits below outlast it.
	/// </summary>
	private static AnimationClip Clip(string name)
	{
		AnimationClip clip = new AnimationClip { name = name };
		clip.SetCurve("", typeof(TransformInterpolator), "interpolation", AnimationCurve.Linear(0f, 0f, 0.1f, 1f));
		return clip;
	}

	[Fact]
	public void ButtonShrinksWhilePressedAndGrowsBackOnClick()
	{
		GameObject go = new GameObject("Play", typeof(Animation), typeof(TransformInterpolator), typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		ButtonInteractionListener listener = go.AddComponent<ButtonInteractionListener>();
		listener.downAnimation = Clip("down");
		listener.upAnimation = Clip("up");
		listener.clickAnimation = Clip("click");
		listener.shrinkFactor = 0.5f;
		Watch(go.AddComponent<Button>());

		Press(0f, 0f);
		// Pressed, the collider grows to 4 = 2 / 0.5, so once the scale has shrunk to 0.5 it still
		// covers 2 world units.
		Assert.Equal(4f, go.GetComponent<BoxCollider2D>().size.x, 3);
		Engine.RunFor(0.2f);
		Assert.Equal(0.5f, go.transform.localScale.x, 3);
		// The shrink leaves z at 1.
		Assert.Equal(1f, go.transform.localScale.z, 3);
		Release();
		// The release restores the collider to 2 at once, before the scale has grown back.
		Assert.Equal(2f, go.GetComponent<BoxCollider2D>().size.x, 3);
		Engine.RunFor(0.2f);

		Assert.Equal(1f, go.transform.localScale.y, 3);
		Assert.Equal(new[] { "down", "up", "clicked" }, got);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Its methods match the redispatcher messages Hit and Clicked by name and record into the
	/// test's list.
	/// </summary>
	private class Receiver : MonoBehaviour
	{
		public List<string> Got;

		void Hit() { Got.Add("hit"); }
		void Clicked() { Got.Add("clicked"); }
	}

	[Fact]
	public void RespondersOnTheButtonsObjectActOnceOnTheirEvent()
	{
		Button button = Touchable<Button>("Button", 0f, 0f);
		// The object stays inactive while the responders are added and their fields set, and is
		// activated only afterwards.
		button.gameObject.SetActive(false);
		button.gameObject.AddComponent<Receiver>().Got = got;
		ButtonRedispatcher onDown = button.gameObject.AddComponent<ButtonRedispatcher>();
		onDown.button = button;
		onDown.message = "Hit";
		// This redispatcher answers button down; the other one, without UseButtonDown, answers the
		// click.
		onDown.UseButtonDown = true;
		ButtonRedispatcher onClick = button.gameObject.AddComponent<ButtonRedispatcher>();
		onClick.button = button;
		onClick.message = "Clicked";
		GameObject target = new GameObject("Target");
		SetActiveOnButton hide = button.gameObject.AddComponent<SetActiveOnButton>();
		hide.button = button;
		hide.Target = target;
		hide.ActiveState = false;
		button.gameObject.SetActive(true);
		// The closer sits on its own object, and a click on the button disables that object.
		DisableOnButton closer = new GameObject("Popup").AddComponent<DisableOnButton>();
		closer.button = button;
		Engine.Step();

		Press(0f, 0f);
		// Moving off before the release gives a down but no click: only hit is recorded, and
		// nothing is hidden.
		Point(2f, 2f);
		Release();
		Assert.Equal(new[] { "hit" }, got);
		Assert.True(target.activeSelf && closer.gameObject.activeSelf);
		Press(0f, 0f);
		Release();

		Assert.Equal(new[] { "hit", "hit", "clicked" }, got);
		// The click both hides the target and disables the popup, and each press adds one hit.
		Assert.False(target.activeSelf || closer.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InteractivityControllerSwitchesEveryButtonUnderIt()
	{
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		ButtonInteractivityController controller = panel.AddComponent<ButtonInteractivityController>();
		// With SetOnStart, the controller applies its interactivity when it starts; the empty list
		// after the first tap shows that was off.
		controller.SetOnStart = true;
		Button button = Touchable<Button>("Button", 0f, 0f);
		button.transform.parent = panel.transform;
		button.gameObject.SetActive(false);
		Watch(button);
		panel.SetActive(true);
		// The controller starts in this frame while the button is still inactive, yet the button
		// is still switched off.
		Engine.Step();
		button.gameObject.SetActive(true);

		Press(0f, 0f);
		Release();
		Assert.Empty(got);
		controller.HasInteractivity = true;
		Engine.Step();
		Press(0f, 0f);
		Release();

		Assert.Equal(new[] { "down", "up", "clicked" }, got);
	}

	[Fact]
	public void TabsOpenThePanelsUpToTheirOwnAndOnlyTheChosenTakesTouches()
	{
		GameObject screen = new GameObject("CardSelector");
		// With the screen at y 0.5, the world heights asserted below equal OpenY only if panels
		// are placed in world terms.
		screen.transform.position = new Vector3(0f, 0.5f, 0f);
		screen.SetActive(false);
		CardSelectorSectionsController sections = screen.AddComponent<CardSelectorSectionsController>();
		sections.SwitchEase = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		sections.Panels = new CardSelectorPanel[3];
		sections.SectionButtons = new CardSelectorTabButton[3];
		for (int i = 0; i < 3; i++)
		{
			CardSelectorPanel panel = i == 2 ? new GameObject("Coins").AddComponent<FreeCoinsPanelController>() : new GameObject("Panel" + i).AddComponent<CardSelectorPanel>();
			panel.transform.parent = screen.transform;
			// Open heights are 2, 1 and 0; every panel starts closed at -6.
			panel.OpenY = 2f - i;
			panel.ClosedY = -6f;
			panel.transform.position = new Vector3(0f, -6f, 0f);
			BoxCollider2D card = new GameObject("Card", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			card.transform.parent = panel.transform;
			card.transform.localPosition = Vector3.zero;
			// Each panel's card collider starts disabled; the test reads it to see which panel
			// takes touches.
			card.enabled = false;
			sections.Panels[i] = panel;
			// Tabs sit at x -1, 0 and 1 along y 4.5.
			CardSelectorTabButton tab = Touchable<CardSelectorTabButton>("Tab" + i, i - 1f, 4.5f);
			tab.transform.parent = screen.transform;
			tab.SelectedState = new GameObject("On");
			sections.SectionButtons[i] = tab;
		}
		screen.SetActive(true);
		Engine.Step();

		// The end of the screen's opening transition opens the first panel.
		screen.SendMessage("OnScreenTransitionInFinished");
		Engine.RunFor(0.5f);
		Assert.Equal(2f, sections.Panels[0].transform.position.y, 3);
		Assert.True(sections.Panels[0].IsActive && sections.Panels[0].GetComponentInChildren<BoxCollider2D>().enabled);

		// Taps tab 2, at x 1.
		Press(1f, 4.5f);
		Release();
		Engine.RunFor(0.15f);
		float sliding = sections.Panels[2].transform.position.y;
		// At 0.15 s panel 2 is mid-slide between closed and open, and panel 0 has already lost
		// touches.
		Assert.True(sliding > -6f && sliding < 0f);
		Assert.False(sections.Panels[0].GetComponentInChildren<BoxCollider2D>().enabled);
		Engine.RunFor(0.3f);

		// Tab 2 leaves panels 0 to 2 all at their open heights, but only panel 2 is active,
		// touchable and shown as selected.
		float[] ys = { 2f, 1f, 0f };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(ys[i], sections.Panels[i].transform.position.y, 3);
			Assert.Equal(i == 2, sections.Panels[i].IsActive);
			Assert.Equal(i == 2, sections.Panels[i].GetComponentInChildren<BoxCollider2D>().enabled);
			Assert.Equal(i == 2, sections.SectionButtons[i].SelectedState.activeSelf);
		}
		Assert.Empty(Engine.Exceptions);
	}
}
