using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Project/Asset/Phone Button On Click Handler")]
public class PhoneButtonOnClickHandler : MonoBehaviour
{

    public void OnClick()
    {
        // The last 8 characters are "(Unlock)", so the label must end with that marker; "Key
        // (Unlock)" becomes "Key ".
        if (GetComponentInChildren<Text>().text.Contains("(Unlock)"))
        {

            // Subtract the length of the substring from the end of the string
            GetComponentInChildren<Text>().text = GetComponentInChildren<Text>().text.Remove(GetComponentInChildren<Text>().text.Length - 8);
        }
    }
}
