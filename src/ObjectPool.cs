/*
 * Keeps reusable GameObjects per template in two static lists kept index-aligned, so templates[i]
 * owns the free list available[i]. Get hands back the last freed instance or instantiates a new
 * one, Return deactivates and shelves an instance, and Destroy drops it from the shelf before
 * destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    private static List<GameObject> templates = new List<GameObject>();
    private static List<List<GameObject>> available = new List<List<GameObject>>();
    private static GameObject root;

    public static GameObject Get(GameObject template)
    {
        // A fresh free list is appended whenever a template is newly added, keeping both lists the
        // same length.
        if (templates.AddAbsent(template, false)){
            available.Add(new List<GameObject>());
        }

        int id = templates.GetId(template);

        if (id >= 0) {
            if (available[id].Count > 0) {
                // Reused objects come back still inactive, as Return left them.
                GameObject result = available[id][available[id].Count-1];
                available[id].RemoveLast();
                return result;
            }
            else {
                var tempInstantiated = Object.Instantiate(template);

                // New instances are grouped under one root object, created lazily and only in play
                // mode.
                if(Application.isPlaying)
                {
                    if(root == null)
                    root = new GameObject("GameObjectPool");

                    if (root != null)
                        tempInstantiated.transform.SetParent(root.transform);
                }

                return tempInstantiated;
            }
        }
        return null;

    }

    public static void Return(GameObject usedObj, GameObject template)
    {
        int id = templates.GetId(template);

        // An unknown template leaves the object untouched and still active.
        if (id >= 0)
        {
            available[id].Add(usedObj);
            usedObj.SetActive(false);
        }
    }

    public static void Destroy(GameObject usedObj, GameObject template)
    {
        int id = templates.GetId(template);

        if (id >= 0)
        {
            available[id].Remove(usedObj);
        }

        Object.Destroy(usedObj);
    }

}
