/*
 * The target that a doober hands itself to, through ReceiveDoober, just before the doober's object
 * is destroyed.
 */
using UnityEngine;

public abstract class DooberReceiver : MonoBehaviour 
{
    public abstract void ReceiveDoober(DooberBehaviour doober);
}
