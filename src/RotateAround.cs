using UnityEngine;

public class RotateAround : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 0.25 degrees per frame around world up, 15 per second at 60 fps.
        transform.RotateAround(rot_center.position, Vector3.up, 15/60f);
	}

    public Transform rot_center;
}
