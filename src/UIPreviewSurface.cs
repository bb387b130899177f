using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class UIPreviewSurface : Singleton<UIPreviewSurface>
{
    public List<UIPreviewImage> listPrevImages;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Every image whose myId matches is updated; an id that nothing matches changes nothing.
    /// </summary>
    public void FillColor(int surfaceId, bool isFilled, int colBinary) {
        foreach (UIPreviewImage img in listPrevImages)
        {
            if (surfaceId == img.myId)
            {
                img.FillColor(isFilled, colBinary);

            }
        }
    }

}
