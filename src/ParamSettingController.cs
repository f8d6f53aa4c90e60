/*
 * Edits the lower and upper bounds of the selected condition block. The caller stores the grid
 * cell with SetCurrentBlockNumber. ViewThisPanel then reads the IfBlock at that cell, picks a
 * range and step from its type and loads its stored bounds. The step buttons move the bounds, and
 * HideButton hides any button that would push a bound past the range or past the other bound. The
 * decide button writes both bounds back into the block, refreshes the grid button's label and
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UniRx;
public class ParamSettingController : MonoBehaviour {

    [SerializeField]
    Button DecideButton,
    MaxUpButton, MaxDownButton,
    MinUpButton, MinDownButton;
    public int initMax = 100,initMin = 0, diff = 10;    
    public Text tConter, tMaxValue, tMinValue;
    public  int maxValue,minValue;
    string type = string.Empty;
    AI AIObject;

    /// <summary>
    /// Index 0 is the row (_y) and index 1 the column (_x).
    /// </summary>
    int[] currentBlock = new int[2];
    AIContainerController aIContainerController;
    public void Init(AI _ai,AIContainerController _aIContainerController)
    {
        AIObject = _ai;
        aIContainerController = _aIContainerController;
        ButtonEventSetting();

    }

    public void Reset(AI _ai)
    {
        AIObject = _ai;
    }

    void ButtonEventSetting()
    {
        MaxUpButton.OnClickAsObservable().Subscribe(_=>{
            maxValue += diff;
            SetMaxValue(maxValue);
        });

        MaxDownButton.OnClickAsObservable().Subscribe(_=>{
            maxValue -= diff;
            SetMaxValue(maxValue);
        });

        MinUpButton.OnClickAsObservable().Subscribe(_=>{
            minValue += diff;
            SetMinValue(minValue);
        });

        MinDownButton.OnClickAsObservable().Subscribe(_=>{
            minValue -= diff;
            SetMinValue(minValue);
        });

        DecideButton.OnClickAsObservable().Subscribe(_=>{
            PushDecideButton();
        });
    }

    public void ViewThisPanel()
    {
        // Columns 0 and 1 put the panel on the right, later columns on the left.
        if(currentBlock[1] < 2)
        {
            this.transform.localPosition = new Vector3(363.2f,0,0);
        }else
        {
            this.transform.localPosition = new Vector3(-363.2f,0,0);
        }



        IfBlock ifBlock = AIObject.blockList[AIObject.Getlinear(currentBlock[0],currentBlock[1])] as IfBlock;
        string conterText = ifBlock.GetObjectNames(ifBlock.target) + ifBlock.conditions[0];
        // These locals give SettingInit a 0 to 100 range in steps of 10; a life condition narrows
        // it to 0 to 3 in steps of 1.
        int min = 0, max = 100,diff = 10 ;

        // Timer conditions show only the object name, without the condition text.
        if(ifBlock.target == "timer")
        {
            conterText = ifBlock.GetObjectNames(ifBlock.target);
        }

        if(ifBlock.conditions[0] == "life")
        {   
            // With no object name the caption is just the condition; otherwise the name and the
            // condition go on two lines.
            if(ifBlock.GetObjectNames(ifBlock.target) == string.Empty)
            {
                conterText = ifBlock.conditions[0];
            }else
            {
                conterText = ifBlock.GetObjectNames(ifBlock.target) + "\n" + ifBlock.conditions[0];
            }

            min = 0;max = 3;diff = 1;
       }

        SettingInit(conterText,min,max,diff, ifBlock.conditions[0],ifBlock.conditions[2],ifBlock.conditions[3]); 
        this.gameObject.SetActive(true);
    }
    void PushDecideButton()
    {
        aIContainerController.SetButtonListColor(currentBlock);
        IfBlock ifBlock = AIObject.blockList[AIObject.Getlinear(currentBlock[0],currentBlock[1])] as IfBlock;
        // conditions[2] and conditions[3] hold the lower and upper bounds as strings; the block is
        // then replaced by a copy that keeps its arrows.
        ifBlock.conditions[2] = minValue.ToString();
        ifBlock.conditions[3] = maxValue.ToString();
        AIObject.blockList[AIObject.Getlinear(currentBlock[0],currentBlock[1])] = ifBlock.GetCopy(ifBlock.trueArrow,ifBlock.falseArrow);
        string str = ifBlock.GetLabel();

        aIContainerController.ButtonList[currentBlock[0],currentBlock[1]].GetComponent<CommandButtonView>().SetText(str);
        this.gameObject.SetActive(false);

        // A cell whose true or false arrow is still negative gets its arrows set up through
        // InitSet.
        if(aIContainerController.ButtonListContainer[currentBlock[0],currentBlock[1]].currentTrueArrow < 0 ||
            aIContainerController.ButtonListContainer[currentBlock[0],currentBlock[1]].currentFalseArrow < 0)
        {
            aIContainerController.ButtonListContainer[currentBlock[0],currentBlock[1]].InitSet(aIContainerController.ButtonListContainer);
        }


    }

    /// <summary>
    /// The type is stored before the bounds so SetMaxValue and SetMinValue pick the right suffix;
    /// int.Parse throws if a stored bound is not a number.
    /// </summary>
    void SettingInit(string _conterText, int _intMin,int _initMax,int _diff,string _type,string _min,string _max)
    {
        tConter.text = _conterText.ToUpper();
        this.initMax = _initMax;
        this.initMin = _intMin;
        this.diff = _diff;
        this.type = _type;
        SetMaxValue(int.Parse(_max));
        SetMinValue(int.Parse(_min));
        HideButton();
    }

    public void SetMaxValue(int _value)
    {
        maxValue =  _value;

        // Life bounds show as a plain count, and other types as a percentage, for example "≤50%".
        if(type == "life")
        {
            tMaxValue.text = "≤" +  _value;
        }else
        {
            tMaxValue.text = "≤" +  _value+"%";
        }

        HideButton();
    }

    public void SetMinValue(int _value)
    {     
        minValue =  _value;
        if(type == "life")
        {
            tMinValue.text = _value+ "≤" ;
        }else
        {
            tMinValue.text = _value+ "%≤" ;
        }
        HideButton();
    }

    /// <summary>
    /// Example: with min 40 and max 40, the max-down and min-up buttons hide so the bounds cannot
    /// cross; with max at 100 in a 0 to 100 range, max-up hides as well.
    /// </summary>
    void HideButton()
    {
        if(minValue >= maxValue)
        {
            MaxDownButton.gameObject.SetActive(false);
            MinUpButton.gameObject.SetActive(false);
        }else
        {
            MaxDownButton.gameObject.SetActive(true);
            MinUpButton.gameObject.SetActive(true);
        }

        if(maxValue >= initMax)
        {
            MaxUpButton.gameObject.SetActive(false);
        }else
        {
            MaxUpButton.gameObject.SetActive(true);
        }

        if(minValue <= initMin)
        {
            MinDownButton.gameObject.SetActive(false);
        }else
        {
            MinDownButton.gameObject.SetActive(true);
        }

    }

    public void SetCurrentBlockNumber(int _y,int _x)
    {
        currentBlock[0] = _y;
        currentBlock[1] = _x;
    }



}
