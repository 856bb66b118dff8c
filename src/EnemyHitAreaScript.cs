/*
 * Lets player1 defeat the parent enemy by entering this trigger: if the enemy is alive, the player
 * bounces and scores, and the enemy is killed.
 */
using UnityEngine;

public class EnemyHitAreaScript : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag=="player1") {
			GeneralEnemyScript enemyParent = transform.parent.GetComponent<GeneralEnemyScript>();
			if(enemyParent.alive == true) {
					PlayerMouseScript player = other.GetComponent<PlayerMouseScript>();
					player.EnemyBounce();
					player.mainScript.EnemyScore();
					if(enemyParent.alive==true) {
						enemyParent.KillEnemy();
					}
			}
		}
	}
}
