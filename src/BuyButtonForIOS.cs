using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class BuyButtonForIOS : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
}
