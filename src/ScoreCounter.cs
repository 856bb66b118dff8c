/*
 * Shows the hero's floored x position plus one as the score once above 10, and stops updating
 * after GameOver.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {
	
	public GUIText guitext;
	public GameObject hero;
	
	private bool isGameOver = false;
	
	void Start () {
		guitext.text = "Score: " + 0;
	}
	
	void Update () { 
	    
	    // For example x 10.3 gives 11 and is shown; lower positions leave the previous text.
	    if(Mathf.FloorToInt(hero.transform.position.x) + 1 > 10 && !isGameOver)
	    guitext.text = "Score: " + (Mathf.FloorToInt(hero.transform.position.x) + 1);
	}
	
	public void GameOver(){	    
	    isGameOver = true;
	    guitext.material.SetColor("_Color", new Color(0.0f,0.75f,0.0f));
	}
}
