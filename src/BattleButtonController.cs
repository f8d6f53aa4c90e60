/*
 * Builds one quest button per CPU opponent under a parent panel and sends clicks to the main
 * system. Init stores the MainSystem, creates the buttons from CPUDataBase and then subscribes
 * each one. Because of this order, a button's list index equals its CPU index. A click stores that
 * index as CPUDataBase.currentID and then asks MainSystem for crafting or battle, depending on
 * enemyCraftMode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class BattleButtonController : MonoBehaviour {
    MainSystem mainSystem;

    [SerializeField]
    GameObject BattleButtonParentPanel;
    /// <summary>
    /// Position i holds the button for CPU i, and SetImage depends on that.
    /// </summary>
    public List<Button> ButtleButtonList = new List<Button>();

    public void Init(MainSystem _mainSystem)
    {
        mainSystem = _mainSystem;
        SettingbattleButton();
        EventSetting();
    }
        

    void SettingbattleButton()
    {
        List<string> cpuList = CPUDataBase.GetInstance().cpuList;

        for(int i = 0 ; i < cpuList.Count ; ++i)
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Main/QuestPanel");
            GameObject g = GameObject.Instantiate (prefab);
            // cpuNameList must hold at least as many names as cpuList has entries.
            g.GetComponentInChildren<Text>().text = CPUDataBase.GetInstance().cpuNameList[i];
            g.transform.SetParent(BattleButtonParentPanel.transform, false);
            ButtleButtonList.Add(g.GetComponentInChildren<Button>());
            ButtleButtonList[i].gameObject.SetActive(true);
        }
    }


    void EventSetting()
    {

        for(int i = 0 ; i < ButtleButtonList.Count ;++i)
        {
            // Copying i gives each handler its own index; capturing the loop variable would give
            // every handler the final value.
            int n =i;
            ButtleButtonList[n].OnClickAsObservable().Subscribe(_=>{
                CPUDataBase.GetInstance().currentID = n;
                if(CPUDataBase.GetInstance().enemyCraftMode)
                {
                    mainSystem.PushCraftButton();                    
                }else{
                    mainSystem.PushBattleButton();                    
                }
           });
        }
    }

    public void ViewClearStageImage()
    {

    }

    public void SetImage(int _num,bool _bool)
    {
        ButtleButtonList[_num].GetComponent<BattleButtonScript>().Set(_bool);
    }

}
