/*
 * Editor-created asset holding an API key and three integer timeout settings with their defaults.
 */
using UnityEngine;

namespace DalraVo.GDPRService
{
    [CreateAssetMenu(fileName = "CGGDPRConfigConfig", menuName = "DalraVo/TransportLayer/Create GDPRConfig", order = 8)]
    public class GDPRConfig : ScriptableObject
    {
        public string apiKey;
        public int compliancyTimeout = 3;
        public int updateTimeout = 5;
        public int minimumTimeout = 1;
    }
}
