/*
 * Plays a timed intro: it fills a seven-entry text array, then the StartStory coroutine shows each
 * line on one Text by fading its alpha in and out. Between lines it reveals the logo, six map
 * children and their first children, six race children and two buttons, then hides itself and
 * shows the hand object. Each fade runs as its own coroutine, and fadeSpeed should be high enough
 * that a fade ends within the 2–3 second gaps so that no two fades write alpha at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryController : MonoBehaviour
{
    public AudioSource buttonClick;
    public Text textLine;
    public float fadeSpeed;

    public GameObject map;
    public GameObject races;
    public GameObject challengeRivalBtn;
    public GameObject startGameBtn;
    public GameObject logo;
    public GameObject hand;

    /// <summary>
    /// StartStory reads indexes 0 to 6 directly, so the length must stay at seven unless those
    /// reads change too.
    /// </summary>
    string[] stringArray = new string[7];

    // Use this for initialization
    void Start ()
    {
        // Forces alpha to 1 and fades it down, hiding the text during StartStory's first
        // one-second wait.
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));
        SetTextInArray();
        // Reset to 0 here; StartStory switches it to 1 just before setting the logo Animator's
        // "End" bool.
        logo.GetComponent<Image>().fillOrigin = 0;
        StartCoroutine(StartStory());
    }

    /// <summary>
    /// Must run before StartStory's first wait ends, because that is when index 0 is read.
    /// </summary>
    void SetTextInArray()
    {
        //Hello Values
        stringArray[0] = "Welcome " + PlayerPrefs.GetString("PlayerName") + "! to the world of Racing. ";
        
        //City Description
        stringArray[1] = "Fasten your seat belt racer you are about to enter Himalayan city.";
        stringArray[2] = "The city is divided in to six towns.";
        stringArray[3] = "Each town is in control of one of your Rivals.";

        //Challenging Rival Description
        stringArray[4] = "Win Races!\nCreate some Noise!";
        stringArray[5] = "Get noticed by your Rivals!";
        stringArray[6] = "Challenge them to Claim Ultimate Victory";
    }

    public void OnClickFadeIn()
    {
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));
    }

    /// <summary>
    /// Ends the intro as StartStory's own ending does; deactivating this object also stops its
    /// running coroutines, so the sequence cannot later reactivate anything.
    /// </summary>
    public void OnClickStartRace()
    {
        buttonClick.Play();
        gameObject.SetActive(false);
        hand.SetActive(true);       
    }

    public void OnClickFadeOut()
    {
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));
    }

    /// <summary>
    /// Resets alpha to 0, then adds deltaTime*speed once per frame until it reaches 1, so a fade
    /// lasts about 1/speed seconds. At speed 2 and 60 fps each step is about 0.033, giving about 30
    /// frames or 0.5 s. A speed of zero or below never ends the loop.
    /// </summary>
    public IEnumerator ScreenFadeIn(float speed, Text text)
    {
        var col = text.color;
        col.a = 0;
        text.color = col;

        while (col.a < 1)
        {
            col.a += Time.deltaTime * speed;
            text.color = col;
            yield return null;
        }
    }

    /// <summary>
    /// Mirror of ScreenFadeIn: it starts from alpha 1 and subtracts per frame until alpha reaches 0
    /// or below.
    /// </summary>
    public IEnumerator ScreenFadeOut(float speed, Text text)
    {
        var col = text.color;
        col.a = 1;
        text.color = col;

        while (col.a > 0)
        {
            col.a -= Time.deltaTime * speed;
            text.color = col;
            yield return null;
        }
    }

    /// <summary>
    /// About 33 seconds run from Start to the automatic hand-off if nothing is clicked.
    /// </summary>
    IEnumerator StartStory()
    {
        yield return new WaitForSeconds(1f);

        //Changing Text
        textLine.text = stringArray[0];

        //Start Intro

        //text1 -Fade in
        logo.SetActive(true);
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));
        
        //text1 -Fade Out
        yield return new WaitForSeconds(3f);
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));
        
        //text2 - Fade In
        yield return new WaitForSeconds(2f);
        textLine.text = stringArray[1];
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));


        //text2 -Fade Out
        yield return new WaitForSeconds(3f);
        // Switches the fill side before the logo's closing animation is triggered.
        logo.GetComponent<Image>().fillOrigin = 1;              
        logo.GetComponent<Animator>().SetBool("End", true);
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));

        //text3
        yield return new WaitForSeconds(2f);
        textLine.text = stringArray[2];
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));

        // Six towns appear 0.3 s apart, 1.8 s in all; map needs at least six children or GetChild
        // throws.
        map.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(5).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));

        //text4
        yield return new WaitForSeconds(2f);
        textLine.text = stringArray[3];
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));

        // Reveals the first child inside each town, in the same order and timing as the towns.
        map.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(3).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(4).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        map.transform.GetChild(5).transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));



        //text5
        yield return new WaitForSeconds(2f);
        textLine.text = stringArray[4];
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));       

        // Same staggered reveal for the six race entries.
        races.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        races.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        races.transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        races.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        races.transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        races.transform.GetChild(5).gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));

        //text6
        yield return new WaitForSeconds(2f);
        textLine.text = stringArray[5];
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));
        yield return new WaitForSeconds(3f);
        StartCoroutine(ScreenFadeOut(fadeSpeed, textLine));
        yield return new WaitForSeconds(2f);

        //text7
        textLine.text = stringArray[6];
        // The challenge button appears together with the last line; the start button follows 3 s
        // later.
        challengeRivalBtn.SetActive(true);
        StartCoroutine(ScreenFadeIn(fadeSpeed, textLine));

        yield return new WaitForSeconds(3f);
        startGameBtn.SetActive(true);
        
        // If OnClickStartRace has not run within 8 s, the same hand-off happens without the click
        // sound.
        yield return new WaitForSeconds(8f);
        gameObject.SetActive(false);     
        hand.SetActive(true);
    }
    
}
