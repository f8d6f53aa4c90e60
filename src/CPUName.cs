/*
 * Puts the current CPU opponent's name into this object's Text, or leaves it empty while the
 * tutorial is unfinished.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPUName : MonoBehaviour {

	void Start () {
        if (User.IsTutorialFinished)
        {
            GetComponent<Text>().text = CPUDataBase.GetInstance().GetName();
        }
        else
        {
            GetComponent<Text>().text = string.Empty;
        }
	}
}
