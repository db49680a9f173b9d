using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	public float multiplier = 1;					//Used to tweak the scalar.

	public bool xParallax = true;					//Does it move on the X axes?
	public bool yParallax = true;					//Does it move on the Y axes?

	public float loopAtX;							//Steps backwards when it reaches a local X position

	public float lengthX;							//Move the X position by this amount when looping
	public int randomised;

	Vector3 lastCameraPosition;						//The camera's position last frame.

	void Start()
	{
		lastCameraPosition = Camera.main.transform.position;
	}

	void Update()
	{
		//Calculate the camera's position's delta

		Vector3 _delta = Camera.main.transform.position - lastCameraPosition;

		//Apply

		if(xParallax) transform.position = new Vector2(
			transform.position.x - (_delta.x * multiplier),
			transform.position.y);
		
		if(yParallax) transform.position = new Vector2(
			transform.position.x,
			transform.position.y - (_delta.y * multiplier));

		
		//Looping

		if(transform.localPosition.x < loopAtX)
		{
			int _randomOffset = Random.Range(-randomised, randomised);
			transform.localPosition = new Vector2(transform.localPosition.x + (lengthX + _randomOffset), transform.localPosition.y);
			foreach(MovingObject _t in transform.GetComponentsInChildren<MovingObject>())
				_t.transform.localPosition = new Vector2(_t.transform.localPosition.x - (lengthX + _randomOffset), _t.transform.localPosition.y);
		}

		//Buffer

		lastCameraPosition = Camera.main.transform.position;
	}
}
