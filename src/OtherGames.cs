/*
 * Cycles through a list of other games: each button press opens the current entry's store page,
 * advances a saved index wrapping to zero, then shows the next entry's icon on the first child
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GamesData {
    public string name;
    public string link;
    public Sprite icon;
}
public class OtherGames : MonoBehaviour
{
    public AudioSource buttonClick;
    public GamesData[] otherGamesData;

    void Awake()
    {
        IconActivation();        
    }
    public void otherGames()
    {
        buttonClick.Play();
        // The index persists in PlayerPrefs and reads 0 until first set.
        Application.OpenURL("market://details?id=" + otherGamesData[PlayerPrefs.GetInt("OtherGames")].link);
        updatePlayerPrefs();
    }
    void updatePlayerPrefs() {
        // With three entries, index 2 wraps to 0.
        if(PlayerPrefs.GetInt("OtherGames") == otherGamesData.Length - 1)
        {
            PlayerPrefs.SetInt("OtherGames", 0);            
        }
        else
        {
            PlayerPrefs.SetInt("OtherGames", PlayerPrefs.GetInt("OtherGames") + 1);
        }
        IconActivation();
    }
    void IconActivation()
    {
        this.transform.GetChild(0).GetComponent<Image>().sprite = otherGamesData[PlayerPrefs.GetInt("OtherGames")].icon;
    }
}
