/*
 * Calls the enchant panel's result handler whenever this waiting panel is deactivated.
 */
using UnityEngine;

public class UI_ShopItem_EnchantWait : MonoBehaviour
{
    public UI_ShopItem_Enchant m_UI_ShopItem_Enchant;

    void	Start () 
    {
    }

    void	Update () 
    {
    }

    void OnDisable()
    {
        m_UI_ShopItem_Enchant.EnchantUIResult();
    }
}
