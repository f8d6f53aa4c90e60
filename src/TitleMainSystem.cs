/*
 * Title screen: on Start it turns off Unity logging, fetches the User instance, resets the global
 * time scale to 1 and wires the two buttons. Start goes to Main if the user finished the tutorial,
 * otherwise to Tutorial; skip marks it complete and goes to Main.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.SceneManagement;

public class TitleMainSystem : MonoBehaviour
{
	[SerializeField]Button StartButton;
	[SerializeField]Button SkipTutorialButton;
	User user;

	void Start()
	{
        Debug.unityLogger.logEnabled = false;
        user = User.GetInstance();
        Time.timeScale = 1;
		EventSetting();
	}

    void EventSetting()
    {
        StartButton.OnClickAsObservable().Subscribe(_ => {
            PushStartButton();
        });

        SkipTutorialButton.OnClickAsObservable().Subscribe(_ => {
            PushSkipTutorialButton();
        });
    }

    void PushStartButton()
    {
        if(user.IsCompleteTutorial()) {
            User.IsTutorialFinished = true;
            SceneManager.LoadScene("Main");
        }
        else
        {
            SceneManager.LoadScene("Tutorial");
        }
    }

    void PushSkipTutorialButton()
    {
        User.GetInstance().SetCompleteTutorial(true);
        SceneManager.LoadScene("Main");
    }
}
