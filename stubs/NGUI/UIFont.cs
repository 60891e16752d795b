// Replacement for NGUI 2.x UIFont (the NGUI package is not shipped here): the bitmap font a UILabel prints with.
// The font art is blank: the component is only held and handed to labels.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
