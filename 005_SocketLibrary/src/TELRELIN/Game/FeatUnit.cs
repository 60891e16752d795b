/*
 * Pairs one feat with its current step and with the FeatRecord that holds its group's progress and
 * time window. Unless a step is given, it is looked up from the record's progress on construction
 * and refreshed by UpdateStep. The time properties read straight through to the record.
 */
using System;
using TELRELIN.GameData;
using TELRELIN.Utilities;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
    public class FeatUnit
    {
        public _FEAT_ Feat { get; private set; }
        public _FEAT_STEP_ Step { get; private set; }
        public FeatRecord Record { get; private set; }

        public _FEAT_ FeatSymbol
        {
            get
            {
                // A feat with group 0 is its own symbol; otherwise the group's entry is looked up.
                if (Feat.uGroup == 0) return Feat;
                return _FEAT_.GetSymbol(Feat.uGroup);
            }
        }
        public FeatUnit(_FEAT_ feat, FeatRecord fr)
        {
            Feat = feat;
            Step = fr.GetFeatStep(feat.id);
            Record = fr;
        }
        public FeatUnit(_FEAT_ feat, _FEAT_STEP_ step, FeatRecord fr)
        {
            Feat = feat;
            Step = step;
            Record = fr;
        }
        public bool UpdateStep()
        {
            Step = Record.GetFeatStep(Feat.id);
            return Step != null;
        }

        public bool IsNull
        {
            // Short-circuits so FeatSymbol is not evaluated on a null Feat.
            get { return Feat == null || Step == null || FeatSymbol == null; }
        }

        public bool IsInTime
        {
            get
            {
                return StartTime < System.DateTime.Now && System.DateTime.Now < EndTime;
            }
        }
        public DateTime StartTime { get { return Record.StartTime; } }
        public DateTime EndTime { get { return Record.EndTime; } }
    }
}
