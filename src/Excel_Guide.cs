/*
 * Start and Update are empty, so attaching this component does nothing.
 */
using UnityEngine;

public class Excel_Guide : MonoBehaviour
{

    // Use this for initialization
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
