/*
 * Counts down the shared GameConstantLocal.timer each frame while the game has not ended, showing
 * it as mm:ss and switching to red with an animation at 10 seconds or less. When the timer reaches
 * zero it sets timesUp once, but only after checkerWaiter has enabled that after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text timeText;
    float timer;
    bool GoChecker = false;
    bool countdownChwcker;

    // Start is called before the first frame update
    void Start()
    {
        countdownChwcker = true;
        timeText.GetComponent<Animator>().enabled = false;
        timeText.color = Color.white;
        StartCoroutine(checkerWaiter(5f));
    }

    // Update is called once per frame
    void Update()
    {
            if (!GameConstantLocal.isEnd)
            {
            if (GameConstantLocal.timer > 0)
            {
                GameConstantLocal.timer -= Time.deltaTime;
                if (GameConstantLocal.timer < 0) GameConstantLocal.timer = 0;
                if (GameConstantLocal.timer <= 10)
                {
                    timeText.GetComponent<Animator>().enabled = true;
                    timeText.color = Color.red;
                }
                // For example, 125.7 seconds shows as "02:05".
                timeText.text = Mathf.Floor(GameConstantLocal.timer / 60).ToString("00") + ":" + Mathf.Floor(GameConstantLocal.timer % 60).ToString("00");
            }
            else if (GameConstantLocal.timer <= 0 && GoChecker)
            {
                GoChecker = false;
                GameConstantLocal.timesUp=true;
            }
        }
        else
        {
            timeText.GetComponent<Animator>().enabled = false; 
        }
    }

    IEnumerator checkerWaiter(float w)
    {
        yield return new WaitForSeconds(w);
        GoChecker = true;
    }
}
