/*
 * Spins the first child at x, y, z degrees per second; a PlayerCar-tagged collider entering adds
 * one shared coin, spawns particles removed after three seconds, then destroys the coin.
 */
using UnityEngine;

public class CoinHandler : MonoBehaviour {

	public GameObject particals;
	public float x, y, z;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.GetChild(0).transform.Rotate(new Vector3(x, y, z) * Time.deltaTime * 1);
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "PlayerCar")
		{
			GameConstantLocal.CoinsCount++;
			GameObject _particals = Instantiate(particals, transform.position, Quaternion.identity); 
			Destroy(_particals, 3);
			Destroy(gameObject);
		}
	}
}
