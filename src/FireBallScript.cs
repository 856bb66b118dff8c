/*
 * Moves a fireball along world x for a fixed lifetime, then destroys it, and kills any player1 it
 * touches.
 */
using UnityEngine;

public class FireBallScript : MonoBehaviour {

	float startTime;
	public int dir = -1;
	public float speed = 6.0f;
	public float life = 4.0f;
	
	void Start () {
		startTime = Time.time;
		
		if(dir == 1) {
			// dir is read in Start, so InitFireball must run before the first frame for the flip
			// to match the travel direction.
			transform.rotation = Quaternion.Euler(new Vector3(0,0,-180));
		}
	}
	
	public void InitFireball(int _dir, float _speed, float _life) {
		dir = _dir;
		speed = _speed;
		life = _life;
	}
	
	void Update () {
		// Age counts from Start, so life 4 removes the fireball four seconds after it appears.
		if(Time.time - startTime < life) {
			transform.Translate (Vector3.right * speed * dir * Time.deltaTime, Space.World);
		}else{
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider otherObject) {
		//lose when player hits fire
		if(otherObject.gameObject.tag == "player1") {
			PlayerMouseScript player = otherObject.GetComponent<PlayerMouseScript>();
			player.KillPlayer(0);
		}
	}
	
}
