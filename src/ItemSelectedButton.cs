/*
 * The hero screen's marker of the selected item; the screen hides it when it opens.
 */
using UnityEngine;

public class ItemSelectedButton : MonoBehaviour
{
}
