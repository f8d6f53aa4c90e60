/*
 * Action menu for one cell of the block grid. ViewButton shows the panel beside the cell recorded
 * by SetCurrentBlockNumber and enables the buttons that fit the block type. Each button then opens
 * the command, parameter or arrow panel, deletes the cell's block through the container
 * controller, or closes the menu, and every choice hides this menu. The sub-panels' ViewThisPanel
 * takes no cell argument.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class SettingPanelController : MonoBehaviour {

    [SerializeField]
    Button CommandSettingButton;


    [SerializeField]
    Button ParamSettingButton;

    [SerializeField]
    Button ArrowSettingButton;

    [SerializeField]
    Button DeleteButton;

    [SerializeField]
    Button CloseButton;

    [SerializeField]
    CommandSettingController commandSettingPanel;


    [SerializeField]
    ParamSettingController paramSettingController;  

    [SerializeField]
    ArrowSettingController arrowSettingController;


    AIContainerController aIContainerController;
    
    /// <summary>
    /// Index 0 is the row and index 1 the column, both set by SetCurrentBlockNumber.
    /// </summary>
    int[] currentBlock = new int[2];

    public void Init(AIContainerController _aIContainerController)
    {
        aIContainerController = _aIContainerController;
        EventSetting();
    }

    void EventSetting()
    {
        CommandSettingButton.OnClickAsObservable().Subscribe(_=>{
            PushCommandSettingButton();
        });

        ParamSettingButton.OnClickAsObservable().Subscribe(_=>{
            PushParamSettingButton();
        });

        ArrowSettingButton.OnClickAsObservable().Subscribe(_=>{
            PushArrowSettingButton();
        });

        DeleteButton.OnClickAsObservable().Subscribe(_=>{
            PushDeleteButton();
        });

        CloseButton.OnClickAsObservable().Subscribe(_=>{
            PushCloseButton();
        });
    }
    void PushCloseButton()
    {
        aIContainerController.SetButtonListColor(currentBlock);
        this.gameObject.SetActive(false);
    }

    void PushCommandSettingButton()
    {
        commandSettingPanel.ViewThisPanel();
        this.gameObject.SetActive(false);
    }


    void PushParamSettingButton()
    {
        paramSettingController.ViewThisPanel();
        this.gameObject.SetActive(false);
    }

    void PushArrowSettingButton()
    {
        arrowSettingController.ViewThisPanel();
        this.gameObject.SetActive(false);
    }

    void PushDeleteButton()
    {

        // Row first, then column, matching the order in currentBlock.
        aIContainerController.DeleteBlock(currentBlock[0],currentBlock[1]);
        this.gameObject.SetActive(false);      
    }

    /// <summary>
    /// Columns 0 and 1 place the menu on the right and columns 2 and up on the left, the same rule
    /// ParamSettingController uses.
    /// </summary>
    void ViewThisPanel()
    {
        if(currentBlock[1] < 2)
        {
            this.transform.localPosition = new Vector3(363.2f,0,0);
        }else
        {
            this.transform.localPosition = new Vector3(-363.2f,0,0);
        }
    }

    public void SetCurrentBlockNumber(int _y,int _x)
    {
        currentBlock[0] = _y;
        currentBlock[1] = _x;
    }

    /// <summary>
    /// Command setting is always offered. A BlockBase gets nothing else, an ActionBlock adds
    /// delete, an IfBlock adds arrow setting and delete, and an IfBlockParam also adds parameter
    /// setting. Any other type string leaves the three optional buttons as the previous call left
    /// them.
    /// </summary>
    public void ViewButton(string _type)
    {
        this.gameObject.SetActive(true);
        ViewThisPanel();
        CommandSettingButton.gameObject.SetActive(true);

        if(_type == "BlockBase")
        {
            ParamSettingButton.gameObject.SetActive(false);
            ArrowSettingButton.gameObject.SetActive(false);
            DeleteButton.gameObject.SetActive(false);

        }

        if(_type == "ActionBlock")
        {          
            ParamSettingButton.gameObject.SetActive(false);
            ArrowSettingButton.gameObject.SetActive(false);
            DeleteButton.gameObject.SetActive(true);

        }

        if(_type == "IfBlockParam")
        {          
            ParamSettingButton.gameObject.SetActive(true);
            ArrowSettingButton.gameObject.SetActive(true);
            DeleteButton.gameObject.SetActive(true);

        }


        if(_type == "IfBlock")
        {
            ParamSettingButton.gameObject.SetActive(false);
            ArrowSettingButton.gameObject.SetActive(true);
            DeleteButton.gameObject.SetActive(true);

        }
    }
}
