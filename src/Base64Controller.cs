/*
 * Converts text to Base64 through its UTF-8 bytes and back, so Decoder(Encoder(s)) returns s; for
 * example "A" encodes to "QQ==". Decoder throws FormatException on input that isn't valid Base64.
 */
using UnityEngine;

public class Base64Controller
{
    public Base64Controller()
    {

    }

    //******************* Encode To Base64 for C#  *****************************
    public string Encoder(string _inputText)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(_inputText);
        string base64Text = System.Convert.ToBase64String(bytes);
        return base64Text;
    }

    //******************* Decode Base64 for C#  *****************************
    public string Decoder(string _encodedText)
    {
        byte[] bytes = System.Convert.FromBase64String(_encodedText);
        string originalText = System.Text.Encoding.UTF8.GetString(bytes);
        return originalText;
    }
}
