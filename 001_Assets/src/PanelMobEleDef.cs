/*
 * Shows a monster's six element resistances. SetData attaches the panel to an anchor and sets
 * every label to zero. LoadData fills each label from the monster's attribute GetElementResist, or
 * sets them all back to zero when given null. The wind, aqua and land labels read the Air, Water
 * and Earth elements.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;


public class PanelMobEleDef : MonoBehaviour
{
    public UILabel m_DEF_light = null;
    public UILabel m_DEF_dark = null;
    public UILabel m_DEF_fire = null;
    public UILabel m_DEF_aqua = null;
    public UILabel m_DEF_wind = null;
    public UILabel m_DEF_land = null;

    // ===== Public Inferface Function

    public void SetData(GameObject ar)
    {
        transform.parent = ar.transform;
        transform.position = ar.transform.position;

        ClearData();
    }

    public void LoadData(_MONSTER_ md = null)
    {
        // Passing null is how the album shows its empty state.
        if (null == md)
        {
            ClearData();
            return;
        }

        _ATTRIB_ MobAttrib = md.Attr;
        m_DEF_dark.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Dark).ToString();
        m_DEF_light.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Light).ToString();
        m_DEF_wind.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Air).ToString();
        m_DEF_fire.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Fire).ToString();
        m_DEF_aqua.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Water).ToString();
        m_DEF_land.text = MobAttrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Earth).ToString();
    }

    public void ClearData()
    {
        m_DEF_light.text = "0";
        m_DEF_dark.text = "0";
        m_DEF_fire.text = "0";
        m_DEF_aqua.text = "0";
        m_DEF_wind.text = "0";
        m_DEF_land.text = "0";
    }
    
}
