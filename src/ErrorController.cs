using UnityEngine;

/// <summary>
/// Scene controller for the error scene; it holds no behaviour of its own.
/// </summary>
public class ErrorController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
