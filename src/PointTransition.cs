/*
 * Holds a target Transform and a BezierSpline reference; Start and Update have empty bodies.
 */
using UnityEngine;

public class PointTransition : MonoBehaviour
{
    
    public Transform target;
    public BezierSpline curve;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
}
