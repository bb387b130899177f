using UnityEngine;
using UnityEngine.UI;

public class UIPreviewImage : MonoBehaviour
{

    public int myId;

    public Image myImage;

    // Start is called before the first frame update
    void Start()
    {
        // Start overwrites any image set in the inspector with the one on this object.
        myImage = gameObject.GetComponent<Image>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Both branches set the same colour, so isFilled does not change the result.
    /// </summary>
    public void FillColor(bool isFilled, int colBinary) {

        if (isFilled)
        {
            myImage.color = FillColors.GetColor32FromBinary(colBinary);
        }
        else {
            myImage.color = FillColors.GetColor32FromBinary(colBinary);
        }

    }
}
