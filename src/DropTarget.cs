/*
 * A slot of the hero screen that an item is placed into (the hero and each equipment slot); the
 * slot's transform is the parent of the item shown in it.
 */
using UnityEngine;

public class DropTarget : MonoBehaviour
{
}
