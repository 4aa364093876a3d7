// Stand-in for the client of the game's community server (leaderboards), which is not here: it contacts nothing.
using System.Collections.Generic;

namespace Community
{
    public static class CommunityDataHelper
    {
        /// <summary>The level's leaderboard cells; with no server there are none.</summary>
        public static List<object> GetLeaderBoardCellInfos(int realLevelId)
        {
            return new List<object>();
        }
    }
}
