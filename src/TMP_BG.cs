using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TMP_BG : MonoBehaviour
{
    public TMP_Text tmpText;
    public Image bg;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The background shows only while the text is non-empty, so clearing the value text also
        // hides its panel.
        if(tmpText.text != "")
        {
            bg.enabled = true;
        }
        else
        {
            bg.enabled = false;
        }
    }
}
