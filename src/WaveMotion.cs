using UnityEngine;
using System.Linq;


[System.Serializable]
public class WaveMotion : MonoBehaviour{
	
	
	public float xRange = 2f; 
	public float yRange = 0.5f;
	public float zRange = 1f;
	
	public float xRotRange;
	public float yRotRange;
	public float zRotRange;
	
	public float speed = 0.5f;
	public float timingOffset;
	
	private float initialPosX;
	private float initialPosY;
	private float initialPosZ;
	
	private float initialRotX;
	private float initialRotY;
	private float initialRotZ;
	
	private float amount_lateral;
	private float amount_vertical;
	
	
	private float timer;
	public void Awake () {

		initialPosX = transform.position.x;
		initialPosY = transform.position.y;
		initialPosZ = transform.position.z;
		
		initialRotX = transform.localEulerAngles.x;
		initialRotY = transform.localEulerAngles.y;
		initialRotZ = transform.localEulerAngles.z;

		
		// The timer starts at the offset's fraction, for example 2.3 becomes 0.3, so copies can be
		// out of phase. A negative offset gives a negative start.
		timer = timingOffset % 1f; //Never > 1
		
	}
	
	public void Update(){
		
		// One cycle takes 1/speed seconds; at 0.5 that is 2 seconds.
		timer = timer + (Time.deltaTime * speed);
        if (timer > 1){
            
            timer = timer - 1;
        }
		
		
		//Calculate amount of movement we should do lateral or vertical on a scale of 0 to say 10
		
		//sin function gets a value from -1 to 1 according to the current time (understand how 2pi relates to cycles)
		amount_lateral = Mathf.Sin((timer * Mathf.PI * 2));
		// Vertical motion runs a quarter cycle ahead of lateral. At timer 0, lateral is 0 and
		// vertical is 1, so the path is an ellipse rather than a line.
		amount_vertical = Mathf.Sin(((timer + 0.25f) * Mathf.PI * 2));
		
		
		
		Vector3 pos = transform.position;
		// x and z share the lateral value, so they move together along a diagonal sized by xRange
		// and zRange.
		pos.x = initialPosX + (amount_lateral * xRange);
		transform.position = pos;
		
		pos = transform.position;
		pos.y = initialPosY + (amount_vertical * yRange);
		transform.position = pos;
		
		pos = transform.position;
		pos.z = initialPosZ + (amount_lateral * zRange);
		transform.position = pos;
		
		transform.localEulerAngles = new Vector3(initialRotX + (amount_lateral * xRotRange),initialRotY + (amount_vertical * yRotRange),initialRotZ + (amount_lateral * zRotRange));
		
	}
	
}
