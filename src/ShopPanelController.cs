/*
 * Shop panel that MainSystem opens through ViewThisPanel. Its close button, subscribed in Start,
 * hides the panel's GameObject again.
 */
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopPanelController : MonoBehaviour
{
    [SerializeField]
    private Button CloseButton;
    void Start()
    {
        EventSetting();
    }

    void EventSetting()
    {
        CloseButton.OnClickAsObservable().Subscribe(_ => { PushCloseButton(); });
    }

    void PushCloseButton()
    {
        this.gameObject.SetActive(false);
    }

    public void ViewThisPanel()
    {
        this.gameObject.SetActive(true);
    }
}
