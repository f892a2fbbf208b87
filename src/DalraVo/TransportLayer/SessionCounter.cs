using UnityEngine;

namespace DalraVo.TransportLayer
{
    /// <summary>
    /// Counts the app's launches (sessions) in PlayerPrefs; TransportLayer counts one at each launch.
    /// </summary>
    public static class SessionCounter
    {
        private const string SessionCountKey = "SessionCount";

        public static int SessionCount
        {
            get { return PlayerPrefs.GetInt(SessionCountKey, 0); }
        }

        public static void CountSession()
        {
            PlayerPrefs.SetInt(SessionCountKey, SessionCount + 1);
        }
    }
}
