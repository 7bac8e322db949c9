/*
 * Button handler that switches between rotate and move gestures. Each press flips the static
 * isRotateX, swaps the button sprite from r, and enables either RotateChan or LeanTranslateSmooth
 * on DownLoad.instance.currentObject, whichever the new state selects.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateChange : MonoBehaviour
{
    public static bool isRotateX;
    public GameObject Rtx;
    public GameObject Mtx;
    /// <summary>
    /// Index 0 is shown while isRotateX is true, index 1 while it is false.
    /// </summary>
    public Sprite[] r = new Sprite[2];
    void Start()
    {
        GetComponent<Image>().sprite = r[0];                 //Button sprite
        
        isRotateX = true;

    }
    public void SwitchGesture()
    {
        Debug.Log("已经按下了");
        Debug.Log("bool值是" + isRotateX);
        // A true flag means translation is active, so this branch turns rotation on.
        if (isRotateX == true)                                //Change the RotateChan script
        {             
             
            isRotateX = false;

            GetComponent<Image>().sprite = r[1];
            

            // The current object must carry both RotateChan and LeanTranslateSmooth; with none
            // loaded, only the flag and sprite change.
            if (DownLoad.instance.currentObject != null)
            {
                DownLoad.instance.currentObject.GetComponent<RotateChan>().enabled = true;
                

                DownLoad.instance.currentObject.GetComponent<Lean.Touch.LeanTranslateSmooth>().enabled = false;
            }

            Debug.Log("该换移动了");

        }
        else
        { Debug.Log("bool值是" + isRotateX);
            isRotateX = true;

            GetComponent<Image>().sprite = r[0];

            

            if (DownLoad.instance.currentObject != null)
            {
                DownLoad.instance.currentObject.GetComponent<RotateChan>().enabled = false;

                DownLoad.instance.currentObject.GetComponent<Lean.Touch.LeanTranslateSmooth>().enabled = true;
            }

            Debug.Log("该换旋转了");
        }

        // Activates Rtx after enabling rotation, Mtx after enabling translation.
        if(isRotateX==false)
        { Rtx.SetActive(true);
        }
        else
            Mtx.SetActive(true);
    }
}
