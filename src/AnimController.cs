/*
 * Plays a timed intro: a coroutine reveals four dot and button pairs in turn, then starts the
 * animator and text, while a separate timer loads the main menu after eight seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimController : MonoBehaviour {
    public Animator anim;
    public GameObject txt;
    public GameObject[] dots;
    public GameObject[] buttons;
    // Use this for initialization
    void Start () {
        StartCoroutine(EnableObj());
        // Invoke finds the method by its string name, so renaming GotoMainMenu breaks this call.
        Invoke("GotoMainMenu", 8f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void GotoMainMenu()
    {
        SceneController sceneController = new SceneController();
        sceneController.GotoMainMenu();
    }

    /// <summary>
    /// Pairs appear at 1.5, 2.3, 3.1 and 3.9 seconds, so both arrays need at least four elements.
    /// </summary>
    IEnumerator EnableObj()
    {
        yield return new WaitForSeconds(1.5f);
        dots[0].SetActive(true);
        buttons[0].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        dots[1].SetActive(true);
        buttons[1].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        dots[2].SetActive(true);
        buttons[2].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        dots[3].SetActive(true);
        buttons[3].SetActive(true);
        anim.enabled = true;
        txt.SetActive(true);
    }
}
