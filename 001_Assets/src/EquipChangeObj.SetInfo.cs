/*
 * Clears the attribute indices, then fills rows in index order from max HP to critical rate,
 * passing indices from max HP rate onward as rates. It stops when SetText returns false.
 */
using TELRELIN.GameData;

public partial class EquipChangeObj
{
    /// <summary>
    /// 按属性枚举顺序显示装备属性（倍率属性以%显示），返回已填的行数
    /// </summary>
    int SetInfo()
    {
        AttrIndex.Clear();
        int counter = 0;
        for (var index = _ATTRIB_.Index.MAX_HP; index <= _ATTRIB_.Index.CRITICAL_RATE; index++)
        {
            if (!SetText(index, index >= _ATTRIB_.Index.MAX_HP_RATE, ref counter))
            {
                break;
            }
        }
        return counter;
    }
}
