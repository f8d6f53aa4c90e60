/*
 * Shows a command name in upper case on the first Text found under this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommandButtonView : MonoBehaviour
{
	//コマンド名
	private Text label;

	private void Awake()
	{
		label = GetComponentsInChildren<Text>()[0];
	}

	public void SetText(string _text)
	{
		label.text = _text.ToUpper();//コマンド名を大文字に変換
	}
}
