/*
 * Panel that lists opponent battles, revealing buttons according to the stored clear count and
 * starting a battle against the chosen opponent. A battle button sets the opponent index and the
 * static help-battle flag before loading the Battle scene. Closing the panel hands control back to
 * MainSystem, which shows its battle buttons again.
 */
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpBattleController : MonoBehaviour
{
    [SerializeField]
    private MainSystem mainSystem;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Button[] BattleButton;

    private User user = User.GetInstance();
    void Start()
    {
        EventSetting();
    }

    void EventSetting()
    {
        CloseButton.OnClickAsObservable().Subscribe(_ => { PushCloseButton(); });

        for (int i = 0; i < BattleButton.Length; i++)
        {
            // Copies the loop index so that each lambda captures its own button number; the
            // for-loop variable is shared across iterations.
            int n = i;
            BattleButton[i].OnClickAsObservable().Subscribe(_=> { PushBattleButton(n); });
        }
    }

    void PushCloseButton()
    {
        mainSystem.CloseHelpBattlePanel();
        this.gameObject.SetActive(false);
    }

    void PushBattleButton(int _n)
    {
        // The button's position is used directly as the cpuList index.
        CPUDataBase.GetInstance().currentID = _n;
        User.HelpBattleMode = true;
        SceneManager.LoadScene("Battle");
    }

    public void ViewThisPanel()
    {
        this.gameObject.SetActive(true);
        ViewHelpList();
    }

    public void ViewHelpList()
    {
        for (int i = 0; i < BattleButton.Length; i++)
        {
            BattleButton[i].gameObject.SetActive(false);
        }
        // Buttons unlock cumulatively. 0 shows button 0; 1 adds button 1; 2 adds buttons 2 and 3
        // together; 3 or more adds button 4. A negative count shows none. At least five buttons
        // must be assigned.
        int clearCount = user.GetOneAIClearCount();
        Debug.Log("clearCount:" + clearCount);
        if (clearCount >= 0)
        {
            BattleButton[0].gameObject.SetActive(true);
        }
        if (clearCount >= 1)
        {
            BattleButton[1].gameObject.SetActive(true);
        }
        if(clearCount >= 2)
        {
            BattleButton[2].gameObject.SetActive(true);
            BattleButton[3].gameObject.SetActive(true);
        }
        if (clearCount >= 3)
        {
            BattleButton[4].gameObject.SetActive(true);
        }
    }
}
