/*
 * Static quest state; QuestManagerBase reads g_SelectQuestDemandIdx for non-sequential main
 * quests.
 */
using System.Collections.Generic;

namespace TELRELIN.Game
{
    public static class QuestStatic
    {
        public static HashSet<uint> QuestItems = new HashSet<uint>();

        public static int g_SelectQuestDemandIdx = 0;
    }
}
