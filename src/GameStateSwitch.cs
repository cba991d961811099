/*
 * Switches between screens kept as child objects of this one, where a child's name is its state
 * name. A call to TransitionToScreen brings the named child in, animates the current one out and
 * deactivates the rest. Screens are told by SendMessage and listeners by the four Action events.
 * When a screen has a ScreenTransition component, the finished events wait for that component's
 * callbacks, which are subscribed for one use and removed when they fire. Reselecting the current
 * screen runs out and then in on the same object through ReTransitioner.
 */
using UnityEngine;
using System.Collections;

public class GameStateSwitch : MonoBehaviour
{
    public string initialState;
    public GoogleAnalytics SceneViewAnalytics;
    public CoinPurse coinPurse;

    private string currentState;
    private string previousState;

    // Events
    public System.Action<GameObject> ScreenTransitionIn { get; set; }
    public System.Action<GameObject> ScreenTransitionInFinished { get; set; }
    public System.Action<GameObject> ScreenTransitionOut { get; set; }
    public System.Action<GameObject> ScreenTransitionOutFinished { get; set; }

    public string CurrentState
    {
        get { return currentState; }
        // Every assignment, even of the same value, shifts the old state into PreviousState.
        set { previousState = currentState; currentState = value; }
    }
    public string PreviousState { get { return previousState; } }    

    private void SetInitialScreen(string initialScreen)
    {
        this.initialState = initialScreen;
    }

    /// <summary>
    /// Handles one loaded screen root. The screen is first deactivated, because isCurrentState is
    /// false. Only the one named initialState is then made current and brought in one frame later,
    /// with "None" as the previous state.
    /// </summary>
    private IEnumerator OnSceneRootLoaded(GameObject scene)
    {        
        if (scene.activeInHierarchy)
        {
            scene.SendMessage("OnScreenLoaded", SendMessageOptions.DontRequireReceiver);
        }
        TransitionScreenOut(scene, false, initialState);

        if (scene.name == initialState)
        {
            CurrentState = initialState;
            yield return new WaitForEndOfFrame(); // wait for out transition to complete before transitioning in                                        
            TransitionScreenIn(scene, "None");
        }
    }

    private void OnTransitionToScreen(string screenName)
    {
        TransitionToScreen(screenName);
    }

    private void TransitionToScreen(string screenName)
    {
        coinPurse.SynchronizeModelAndView();

        // Every child is visited. The target comes in, the current screen animates out, and all
        // others are just deactivated. When the target equals the current state, only the
        // ReTransitioner branch handles it.
        for (int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);

            if (child.name == screenName && screenName == CurrentState)
            {
                // This is a special case in which we are going to transition a screen to itself. This might happen
                // if a game board is changing one of its components while it's still running, for example.
                var retransition = new ReTransitioner(child.gameObject, CurrentState);

                retransition.ScreenTransitionOut += OnReTransitionerTransitionOut;
                retransition.ScreenTransitionOutFinished += OnReTransitionerTransitionOutFinished;
                retransition.ScreenTransitionIn += OnReTransitionerTransitionIn;
                retransition.ScreenTransitionInFinished += OnReTransitionerTransitionInFinished;

                retransition.Start();
            }
            else if (child.name == screenName)
            {                
                // CurrentState still holds the old state here, because it is updated only after
                // the loop, so the incoming screen learns which state it came from.
                TransitionScreenIn(child.gameObject, CurrentState);
            }
            else
            {                
                TransitionScreenOut(child.gameObject, child.name == CurrentState, screenName);
            }
        }

        SceneViewAnalytics.ReportSceneView(screenName);

        // Assigned last so that PreviousState becomes the screen being left. Example: on "Menu",
        // TransitionToScreen("Shop") sends "Menu" to Shop and leaves CurrentState "Shop" and
        // PreviousState "Menu".
        CurrentState = screenName;
    }

    /// <summary>
    /// Runs an out-then-in cycle on a single screen. With a ScreenTransition it advances on that
    /// component's finished callbacks; without one, Start runs the whole cycle synchronously.
    /// </summary>
    private class ReTransitioner
    {
        public GameObject Screen { get; private set; }
        public string ScreenName { get; private set; }

        public System.Action<ReTransitioner> ScreenTransitionOut { get; set; }
        public System.Action<ReTransitioner> ScreenTransitionOutFinished { get; set; }
        public System.Action<ReTransitioner> ScreenTransitionIn { get; set; }
        public System.Action<ReTransitioner> ScreenTransitionInFinished { get; set; }

        public ReTransitioner(GameObject screen, string screenName)
        {
            this.Screen = screen;
            this.ScreenName = screenName;
        }

        public void Start()
        {
            ScreenTransition transition = Screen.GetComponent<ScreenTransition>();

            if (transition != null)
            {
                // Subscribed before OnScreenTransitionOut is sent, so the callback is in place by
                // the time the component can finish.
                transition.TransitionOutFinished += OnReTransitionOutFinished;
            }

            Screen.SendMessage("OnScreenTransitionOut", ScreenName, SendMessageOptions.DontRequireReceiver);

            if (ScreenTransitionOut != null)
            {
                ScreenTransitionOut(this);
            }

            // With no component no callback will come, so the in half is started directly.
            if (transition == null)
            {
                OnReTransitionOutFinished(null);
            }
        }

        private void OnReTransitionOutFinished(ScreenTransition transition)
        {
            if (transition != null)
            {
                transition.TransitionOutFinished -= OnReTransitionOutFinished;
                // Swaps to the in-finished callback so that the same component drives the second
                // half.
                transition.TransitionInFinished += OnReTransitionInFinished;
            }

            if (ScreenTransitionOutFinished != null)
            {
                ScreenTransitionOutFinished(this);
            }

            Screen.SendMessage("OnScreenTransitionIn", ScreenName, SendMessageOptions.DontRequireReceiver);

            if (ScreenTransitionIn != null)
            {
                ScreenTransitionIn(this);
            }

            if (transition == null)
            {
                OnReTransitionInFinished(null);
            }
        }

        private void OnReTransitionInFinished(ScreenTransition transition)
        {
            if (transition != null)
            {
                transition.TransitionInFinished -= OnReTransitionInFinished;
            }

            Screen.SendMessage("OnScreenTransitionInFinished");

            if (ScreenTransitionInFinished != null)
            {
                ScreenTransitionInFinished(this);
            }
        }
    }

    /// <summary>
    /// Each relay unsubscribes itself, so a ReTransitioner raises each GameObject event once and
    /// keeps no handler afterwards. The helper's Screen is passed on in place of the helper.
    /// </summary>
    private void OnReTransitionerTransitionOut(ReTransitioner reTransitioner)
    {
        reTransitioner.ScreenTransitionOut -= OnReTransitionerTransitionOut;
        
        if (ScreenTransitionOut != null)
        {
            ScreenTransitionOut(reTransitioner.Screen);
        }
    }

    private void OnReTransitionerTransitionOutFinished(ReTransitioner reTransitioner)
    {
        reTransitioner.ScreenTransitionOutFinished -= OnReTransitionerTransitionOutFinished;
        
        if (ScreenTransitionOutFinished != null)
        {
            ScreenTransitionOutFinished(reTransitioner.Screen);
        }
    }

    private void OnReTransitionerTransitionIn(ReTransitioner reTransitioner)
    {
        reTransitioner.ScreenTransitionIn -= OnReTransitionerTransitionIn;
        
        if (ScreenTransitionIn != null)
        {
            ScreenTransitionIn(reTransitioner.Screen);
        }
    }

    private void OnReTransitionerTransitionInFinished(ReTransitioner reTransitioner)
    {
        reTransitioner.ScreenTransitionInFinished -= OnReTransitionerTransitionInFinished;
        
        if (ScreenTransitionInFinished != null)
        {
            ScreenTransitionInFinished(reTransitioner.Screen);
        }
    }

    /// <summary>
    /// Activates the screen and hooks OnTransitionInFinished, which is what later raises
    /// ScreenTransitionInFinished for it.
    /// </summary>
    private void TransitionScreenIn(GameObject screen, string oldStateName)
    {
        // make sure screen is active
        screen.SetActive(true);
                
        ScreenTransition transition = screen.GetComponent<ScreenTransition>();

        if (transition != null)
        {
            transition.TransitionInFinished += OnTransitionInFinished;
        }
        
        screen.SendMessage("OnScreenTransitionIn", oldStateName, SendMessageOptions.DontRequireReceiver);
        
        if (ScreenTransitionIn != null)
        {
            ScreenTransitionIn(screen);
        }
    }

    /// <summary>
    /// Only the screen being left gets the out message and animation. With a ScreenTransition it
    /// stays active until OnTransitionOutFinished deactivates it; otherwise it is deactivated here
    /// at once.
    /// </summary>
    private void TransitionScreenOut(GameObject screen, bool isCurrentState, string newState)
    {
        if (isCurrentState)
        {
            ScreenTransition transition = screen.GetComponent<ScreenTransition>();

            if (transition != null)
            {
                transition.TransitionOutFinished += OnTransitionOutFinished;
            }

            screen.SendMessage("OnScreenTransitionOut", newState, SendMessageOptions.DontRequireReceiver);

            if (ScreenTransitionOut != null)
            {
                ScreenTransitionOut(screen);
            }

            if (transition == null)
            {
                screen.SetActive(false);
            }

            // Asks Unity to free assets that are no longer referenced; this runs only when the
            // current screen is left.
            Resources.UnloadUnusedAssets();
        }
        else
        {
            screen.SetActive(false);
        }                        
    }

    /// <summary>
    /// One-shot handler: it unsubscribes before notifying, so a later transition on the same
    /// component is not reported twice.
    /// </summary>
    private void OnTransitionInFinished(ScreenTransition transition)
    {
        transition.TransitionInFinished -= OnTransitionInFinished;

        transition.Screen.SendMessage("OnScreenTransitionInFinished");
        
        if (ScreenTransitionInFinished != null)
        {
            ScreenTransitionInFinished(transition.Screen);
        }
    }

    private void OnTransitionOutFinished(ScreenTransition transition)
    {
        transition.TransitionOutFinished -= OnTransitionOutFinished;

        if (ScreenTransitionOutFinished != null)
        {
            ScreenTransitionOutFinished(transition.Screen);
        }

        // Deactivation comes after listeners are told, so they still see the screen active.
        transition.Screen.SetActive(false);        
    }
}
