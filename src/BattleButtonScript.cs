/*
 * Hides both clear-state markers at start; Set then shows the clear marker for true or the
 * not-clear marker for false.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class BattleButtonScript : MonoBehaviour {



    [SerializeField]
    GameObject clearText;

    [SerializeField]
    GameObject notClearText;


    void Start()
    {
        clearText.SetActive(false);
        notClearText.SetActive(false);
    }

    public void Set(bool _bool)
    {
        clearText.SetActive(_bool);
        notClearText.SetActive(!_bool);
    }
}
