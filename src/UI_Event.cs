/*
 * On Start, the object stays active only if the daily event of dayType is running, and then writes
 * the event factor to the text label and its shadow in the same format.
 */
using UnityEngine;

public class UI_Event : MonoBehaviour
{
    public DaliyEventManager.eDaliyEventType dayType;
    public UILabel text;
    public UILabel textShadow;

    void Awake()
    {
        
        
    }
    // Use this for initialization
    void Start()
    {
        if (DaliyEventManager.Instance.IsDaliyEventActive(dayType))
        {
            gameObject.SetActive(true);
            if (text != null)
            {
                float fac = DaliyEventManager.Instance.GetFactor();

                // Factors below 1 print as a percentage, e.g. 0.5 gives "50%"; 1 or more print as
                // a multiplier, e.g. 2 gives "x 2".
                if (fac < 1f)
                {
                    text.text = string.Format("{0}%", fac * 100);
                }
                else
                {
                    text.text = string.Format("x {0}", fac);
                }
            }

            if (textShadow != null)
            {
                float fac = DaliyEventManager.Instance.GetFactor();

                if (fac < 1f)
                {
                    textShadow.text = string.Format("{0}%", fac * 100);
                }
                else
                {
                    textShadow.text = string.Format("x {0}", fac);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    

    }
}
