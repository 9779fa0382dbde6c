using UnityEngine;

/// <summary>
/// Carries no behaviour; its Start and Update bodies are empty.
/// </summary>
public class Extra : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
