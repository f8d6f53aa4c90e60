/*
 * Popup showing a count message: ViewThisPanel writes the given number into the text and activates
 * the panel, and the close button, subscribed in Start, deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class CommandgetController : MonoBehaviour {

    [SerializeField]
    Button CloseButton;

    [SerializeField]
    Text clearCount;

    [SerializeField]
    MainSystem mainSystem;

    void Start()    
    {
        EventSetting();
    }

    void EventSetting()
    {
        CloseButton.OnClickAsObservable().Subscribe(_=>{
            PushCloseButton();
        });
    }

    void PushCloseButton()
    {
        this.gameObject.SetActive(false);
    }

    public void ViewThisPanel(int _number)
    {
        clearCount.text = "一度に" + _number + "体倒す";
        this.gameObject.SetActive(true);
    }

	
}
