using UnityEngine;
using UnityEngine.UI;

public class ImageBlink : MonoBehaviour
{

    Image blinkText;

    // Use this for initialization
    void Start()
    {
        blinkText = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha swings between 50/255 and 250/255; PingPong rises at one unit per second, so each
        // swing lasts about 0.78 seconds.
        blinkText.color = new Color(1.0f, 1.0f, 1.0f, 50.0f / 255.0f + Mathf.PingPong(Time.time, 200.0f / 255.0f));
    }
}
