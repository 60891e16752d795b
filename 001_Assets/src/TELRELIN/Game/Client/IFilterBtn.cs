/*
 * A filter button only needs to expose its label text, read-only.
 */
using UnityEngine;

namespace TELRELIN.Game.Client
{
    public interface IFilterBtn 
    {
        string LabelText { get; }
    }
}
