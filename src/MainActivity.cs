/*
 * The drawing surface of a fight. InputManager sets playedEffectsGoFromEvent when a drawn gesture
 * was good enough for the fight to act on it.
 */
using UnityEngine;

public class MainActivity : MonoBehaviour
{
    public bool playedEffectsGoFromEvent;
}
