/*
 * Spawns copies of the bot prefab near this object when GameController.CanMakeBot allows it.
 * Without makeNewBots it spawns once at Start; with it, every botTimeDelay seconds, starting one
 * delay after Start.
 */
using UnityEngine;
	
public class BotAdder : MonoBehaviour {
	public float radius;
	public float botTimeDelay;
	public GameObject bot;
	public bool makeNewBots = false;

	
	float _t;

    GameController gm;
	void Start(){
        gm = GameObject.Find("GameController").GetComponent<GameController>();
		if (makeNewBots){
			_t = botTimeDelay;	
		}else{
			MakeBot();
		}
	}
	
	void Update(){
		if (makeNewBots){
			_t -= Time.deltaTime;
			
			if (_t <= 0){
				_t = botTimeDelay;	
				MakeBot();
			}
		}
	}
	
	void MakeBot(){
        if (gm.CanMakeBot())
        {
            // The offsets fall in a square of side 2×radius, and each bot gets a random yaw.
            Instantiate(bot, transform.position + new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius)), Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
        }
	}
	
}
