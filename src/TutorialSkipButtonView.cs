/*
 * Shows the skip button only when the tutorial was completed before, according to the saved key,
 * but this run's static flag is unset.
 */
using UnityEngine;

public class TutorialSkipButtonView : MonoBehaviour
{
    void Start()
    {
        // チュートリアルをクリアしているかつ
        if (User.GetInstance().IsCompleteTutorial() && !User.IsTutorialFinished)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
