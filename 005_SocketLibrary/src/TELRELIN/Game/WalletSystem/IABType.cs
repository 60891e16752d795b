/*
 * Int-backed payment store kinds numbered from 1; MyCard is marked Obsolete.
 */
using System.Xml.Serialization;

namespace TELRELIN.Game.WalletSystem
{
    public enum IabType
    {
        [XmlEnum] GooglePlay = 1,
        [System.Obsolete] MyCard = 2,
        [XmlEnum] AppStore = 3,
    }
}
