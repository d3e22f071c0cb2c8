/*
 * Serializable pair of a value and a type tag, with a chest variant.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectAndType<T0, T1>
{
	public T0 Object;
	public T1 Type;
}

[Serializable]
public class GameObjectAndChestType : ObjectAndType<GameObject, ChestType> {}
