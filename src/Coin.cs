/*
 * A pickup that bobs and spins. When the collider named FPSController enters its trigger, it pays
 * addMoney to the player, plays sndCoin and destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	float _a, _y;
	public int addMoney;
	void Start () {
		_y = transform.position.y;
		transform.Rotate(90, 0, 0);	
	}
	void OnTriggerEnter(Collider coll){
		if (coll.name == "FPSController"){
			coll.gameObject.GetComponent<PlayerController>().money += addMoney;
			coll.GetComponent<PlayerController>().UpdateScore();

			GameObject.Find("sndCoin").GetComponent<AudioSource>().Play();

			Destroy(gameObject);
		}
	}


	void Update () {
		_a += Time.deltaTime*2f;


		// The bob is ±0.125 units around the start height, and one cycle takes about 3.14 seconds.
		transform.position = new Vector3(transform.position.x, _y+Mathf.Sin(_a)*0.125f, transform.position.z);
		
		transform.Rotate(new Vector3(0,0,150)*Time.deltaTime);
	}
}
